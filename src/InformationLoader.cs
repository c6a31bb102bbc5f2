/*
 * Fills a Text component with server-provided information text and stores a matching link, using
 * Japanese or English keys by system language.
 */
using UnityEngine;
using UnityEngine.UI;

public class InformationLoader : MonoBehaviour
{
	public string RecentInformationLink = string.Empty;
	public enum InformationType
	{
		RECENT_INFORMATION,
		FULL_INFORMATION,
	}
	public InformationType type;
	public bool Initialized;
	private void ShowText(string baseKey)
	{
		string key = baseKey;
		string linkKey = baseKey;
		// For example, "RecentInformation" requests "RecentInformationJapanese" and
		// "RecentInformationJapaneseLink".
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			key += "Japanese";
			linkKey += "JapaneseLink";
		}
		else
		{
			key += "English";
			linkKey += "EnglishLink";
		}
		// The two requests are independent, so the text and the link may arrive in either order.
		Compo.ApiClient.API_KeyValue(key, text =>
		{
			GetComponent<Text>().text = text;
		});
		Compo.ApiClient.API_KeyValue(linkKey, link =>
		{
			RecentInformationLink = link;
		});
	}

	// Use this for initialization
	void Start()
	{
		// Guards against loading the information a second time.
		if (Initialized)
		{
			return;
		}
		Initialized = true;

		switch (type)
		{
		case InformationType.RECENT_INFORMATION:
			ShowText("RecentInformation");
			break;
		case InformationType.FULL_INFORMATION:
			ShowText("Information");
			break;
		}
	}

	public void OnClickInfomtion()
	{
		// Only the recent-information variant opens a link, and only once the link has been
		// received.
		if (type == InformationType.RECENT_INFORMATION && RecentInformationLink != string.Empty)
		{
			Application.OpenURL(RecentInformationLink);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
