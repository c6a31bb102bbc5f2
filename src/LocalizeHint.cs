using UnityEngine;
using UnityEngine.UI;

public class LocalizeHint : MonoBehaviour {

	public Text uiText;
	public string enStr;
	public string jpStr;
	
	void Awake () {

	}
	
	// Use this for initialization
	void Start () {
		string lang = Application.systemLanguage.ToString();
		Debug.Log(lang);
        if (lang == "Japanese")
        {
            uiText.text = jpStr;
        }
        else
        {
            uiText.text = enStr;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
