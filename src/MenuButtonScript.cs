/*
 * Handles the editor's back button: plays the click sound, saves the stage through MapDataScript,
 * records history through ToolBarScript, then loads the Menu scene.
 */
using UnityEngine;

public class MenuButtonScript : MonoBehaviour {

    [SerializeField]
    private GameObject mapDataObj;
    [SerializeField]
    private GameObject toolBarObject;

    //効果音
    [SerializeField]
    public AudioClip buttonClickSE;
    private GameObject soundController;

    // Use this for initialization
    void Start () {
        //SE取得
        soundController = GameObject.Find("SoundController");
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    //メニューボタンで実行
    public void pushBackButton() {        
        //編集時のSE
        soundController.GetComponent<SoundController>().playSE(buttonClickSE);

        //一時データを保存して戻る
        mapDataObj.GetComponent<MapDataScript>().saveMapDataToFile();
        toolBarObject.GetComponent<ToolBarScript>().saveHistory();

        // Scene loading comes last, after saving, because it leaves the editor scene.
        Application.LoadLevel("Menu");
    }
}
