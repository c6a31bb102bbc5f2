using UnityEngine;
using UnityEngine.UI;

public class FreewordPanel : MonoBehaviour {
    // フリーワード検索用テキストボックス
    public InputField FreewordInputField;
    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
