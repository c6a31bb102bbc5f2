using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour
{
	static LocalizeMaster LocalizeMaster;

    // Use this for initialization
    void Start () {
		if(LocalizeMaster == null)
		{
			LocalizeMaster = FindObjectOfType<LocalizeMaster>();
		}

		if (LocalizeMaster != null)
		{
			Text text = GetComponent<Text>();
			if (text != null)
			{
				text.text = LocalizeMaster.Check(text.text);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
