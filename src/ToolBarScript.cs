/*
 * Runs the editor toolbar: a slide-out tool box, menu, zoom and scroll-mode buttons, and three
 * history buttons holding recently used part numbers. Start hides the tool box and restores the
 * history from PlayerPrefs, where -1 marks an empty slot; saveHistory writes it back. ClickMenu
 * slides the tool box in or out and moves the map view to match, docking the mini-map first on
 * close. Button images come from PartsContentScript's sprite table, so Start must set pcs before
 * any GetSprite call.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class ToolBarScript : MonoBehaviour {

	// 定数宣言
	private enum MENUBUTTONSPRITE{
		OPEN=0,
		CLOSE=1,
		MAX=2,
	};

	//定数宣言
	private const int HISTORYBUTTON_MAX = 3;
	private const float TOOLBOX_X = 180f;
	private const float MENUOPEN_TIME = 0.2F;
	private const string HISTORYBUTTON_NAME="ButtonHistory{0:D2}";
	const float HISTORYBUTTON_X = 0f;



	[SerializeField] GameObject toolBarGameObject;
	[SerializeField] GameObject maskToolBoxGameObject;
	[SerializeField] GameObject toolBoxGameObject;
	[SerializeField] GameObject menuButtonObject;
	[SerializeField] GameObject deleteButtonObject;
	[SerializeField] GameObject scaleButtonObject;
	[SerializeField] GameObject scrollButtonObject;
	[SerializeField] GameObject partsContentObject;
	[SerializeField] GameObject radarViewObject;
	[SerializeField] GameObject partsBlockPrefab;
	[SerializeField] GameObject mapContentObject;
	[SerializeField] public AudioClip buttonClickSE;
	GameObject soundController;


	/// <summary>
	/// Anchored x that moves a history button or the tool box mask out of view; HISTORYBUTTON_X
	/// brings a button back.
	/// </summary>
	float HISTORYBUTTON_X_DISABLE = -512f;

	/// <summary>
	/// Starts hidden; ClickMenu flips it after either branch.
	/// </summary>
	private bool isHidden=true;
	/// <summary>
	/// Cleared on the first open, when the saved history is pushed into PartsContentScript.
	/// </summary>
	private bool is1stOpen=true;
	private bool isScroll=false;
	/// <summary>
	/// Mask x from the scene, saved before Start moves the mask off to -999 and restored on each
	/// open.
	/// </summary>
	float TOOLMASK_X;

	PartsContentScript pcs;
	RadarViewScript rvs;

	GameObject[] historyButton= new GameObject[HISTORYBUTTON_MAX];

	private string[] menuButtonSpriteName={
		"toolbar_close",
		"toolbar_open",
	};

	private string[] scaleButtonSpriteName={
		"toolbar_scaleto2",
		"toolbar_scaleto1",
		"toolbar_scaleto3",
	};

	private string[] menuScrollSpriteName={
		"toolbar_scroll2put",
		"toolbar_put2scroll",
	};
	// 関数宣言



	public bool IsScroll(){
		return isScroll;
	}
	public bool IsMenuOpen(){
		return ! isHidden;
	}


	//メソッド
	// Use this for initialization
	void Start () {

		RectTransform rt;

		rt=(RectTransform)maskToolBoxGameObject.transform;
		TOOLMASK_X=rt.anchoredPosition.x;
		rt.anchoredPosition=new Vector2(-999f,rt.anchoredPosition.y);
		rt=(RectTransform)toolBoxGameObject.transform;
		rt.anchoredPosition=new Vector2(-TOOLBOX_X,rt.anchoredPosition.y);

		pcs=partsContentObject.GetComponent<PartsContentScript>();
		rvs=radarViewObject.GetComponent<RadarViewScript>();

		PartsBlockScript pcb;

		pcb=deleteButtonObject.GetComponent<PartsBlockScript>();
		pcb.setPcs (pcs);
		deleteButtonObject.SetActive (true);

		//ヒストリーボタンの設定
		for(int i=0;i<HISTORYBUTTON_MAX;i++){
			historyButton[i]=Instantiate(partsBlockPrefab) as GameObject;

			historyButton[i].name="toolbarhistory_"+i;

			pcb=historyButton[i].GetComponent<PartsBlockScript> ();

			// A slot with no saved entry reads -1 and stays at the hidden x.
			pcb.partsNo = PlayerPrefs.GetInt ("ToolBarScript_historydataNo_"+i, -1);
			pcb.x = -1;
			pcb.y = -1;
			pcb.setPcs (pcs);

			pcb.transform.SetParent (gameObject.transform, false);
			pcb.transform.localScale = new Vector3 (0.75f, 0.75f, 1f);

			rt=(RectTransform)pcb.transform;
			// Slots stack 69 apart starting at y -70: slot 0 at -70, slot 1 at -139, slot 2 at
			// -208.
			rt.anchoredPosition=new Vector2(HISTORYBUTTON_X_DISABLE,i*(-69)-70);
			pcb.toolbar=true;


			historyButton[i].SetActive(true);

			if (pcb.partsNo != -1) {
				rt.anchoredPosition = new Vector2 (HISTORYBUTTON_X, rt.anchoredPosition.y);
			}
		}

		soundController = GameObject.Find ("SoundController");
	}

	// Update is called once per frame
	void Update () {
	}

	public void ClickScroll(){
		soundController.GetComponent<SoundController> ().playSE (buttonClickSE);
		isScroll=!isScroll;

		MapContentScript mcs;
		mcs=mapContentObject.GetComponent<MapContentScript>();
		mcs.changeScrollMode (isScroll);
		// Convert.ToInt32 maps false to 0 and true to 1, so put mode shows toolbar_scroll2put.
		scrollButtonObject.GetComponent<Image>().sprite=GetSprite(PartsContentScript.SPRITE_PALETTE,menuScrollSpriteName[Convert.ToInt32(isScroll)]);
	}

	/// <summary>
	/// Same as ClickScroll without the sound, and it always switches to put mode.
	/// </summary>
	public void forceScroll2Putmode(){
		isScroll=false;
		MapContentScript mcs;
		mcs=mapContentObject.GetComponent<MapContentScript>();
		mcs.changeScrollMode (isScroll);
		scrollButtonObject.GetComponent<Image>().sprite=GetSprite(PartsContentScript.SPRITE_PALETTE,menuScrollSpriteName[Convert.ToInt32(isScroll)]);
	}

	public void ClickScale(){
		soundController.GetComponent<SoundController> ().playSE (buttonClickSE);
		MapContentScript mcs;
		mcs=mapContentObject.GetComponent<MapContentScript>();
		mcs.changeScale ();
	}

	/// <summary>
	/// nowScale runs from 1 to 3; scale 1 shows toolbar_scaleto2.
	/// </summary>
	public void scaleIconChange(int nowScale){
		scaleButtonObject.GetComponent<Image>().sprite=GetSprite(PartsContentScript.SPRITE_PALETTE,scaleButtonSpriteName[nowScale-1]);
	}

	public void ClickMenu(){
		soundController.GetComponent<SoundController> ().playSE(buttonClickSE);

		if(isHidden){
			// The saved history reaches PartsContentScript only on the first open: entries are
			// added one by one with true, then the grid for tab 0 is built.
			if(is1stOpen){
				is1stOpen=false;
				for (int i = 0; i < HISTORYBUTTON_MAX; i++) {
					PartsBlockScript pcb = historyButton[i].GetComponent<PartsBlockScript>();
					if (pcb.partsNo != -1) {
						pcs.addHistory(
								(short)pcb.partsNo,
								true
								);
					}
				}
				pcs.makePartsGrid (0);
			}

			RectTransform rt;
			rt=(RectTransform)maskToolBoxGameObject.transform;
			rt.anchoredPosition=new Vector2(TOOLMASK_X,rt.anchoredPosition.y);

			// The OPEN index holds toolbar_close, so an open menu shows the close image.
			menuButtonObject.GetComponent<Image>().sprite=GetSprite(PartsContentScript.SPRITE_PALETTE,menuButtonSpriteName[(int)MENUBUTTONSPRITE.OPEN]);
			iTween.MoveTo(toolBoxGameObject, iTween.Hash("islocal", true, "x", TOOLBOX_X, "y", 0f, "time", MENUOPEN_TIME, "easetype", iTween.EaseType.linear));

			// The tool box and the map view move over the same MENUOPEN_TIME so they stay in step.
			mapContentObject.GetComponent<MapContentScript>().moveViewOut(MENUOPEN_TIME);

		}else{
			// Dock an enlarged mini-map before the menu closes.
			if(rvs.mapIsUp){
				rvs.switchRadarArea();
			}

			menuButtonObject.GetComponent<Image>().sprite=GetSprite(PartsContentScript.SPRITE_PALETTE,menuButtonSpriteName[(int)MENUBUTTONSPRITE.CLOSE]);

			// The mask is moved away only when this tween completes, so the tool box stays visible
			// while it slides out.
			iTween.MoveTo(toolBoxGameObject, iTween.Hash("islocal", true, "x", -TOOLBOX_X, "y", 0f, "time", MENUOPEN_TIME, "oncomplete", "ClickMenu_itweenCallBack00", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
			mapContentObject.GetComponent<MapContentScript>().moveViewIn(MENUOPEN_TIME);

		}
		isHidden=!isHidden;
	}

	// 閉じた時に綺麗に消えるのに使う
	public void ClickMenu_itweenCallBack00(){
		RectTransform rt;
		rt=(RectTransform)maskToolBoxGameObject.transform;
		rt.anchoredPosition=new Vector2(HISTORYBUTTON_X_DISABLE,rt.anchoredPosition.y);
	}

	/// <summary>
	/// Reads three entries: -1 hides that slot, and any other number sets the slot's part and shows
	/// it.
	/// </summary>
	public void setHistory(short[] tabhistory){
		RectTransform rt;
		for (int i = 0; i < HISTORYBUTTON_MAX; i++) {
			rt = (RectTransform)historyButton[i].transform;
			if (tabhistory[i] != -1) {
				historyButton [i].GetComponent<PartsBlockScript> ().setPartsNo (tabhistory[i]);
				rt.anchoredPosition = new Vector2 (HISTORYBUTTON_X, rt.anchoredPosition.y);
			} else {
				rt.anchoredPosition = new Vector2 (HISTORYBUTTON_X_DISABLE, rt.anchoredPosition.y);
			}
		}
	}

	public void saveHistory(){
		for (int i = 0; i < HISTORYBUTTON_MAX; i++) {
			PartsBlockScript pcb= historyButton[i].GetComponent<PartsBlockScript>();
			PlayerPrefs.SetInt("ToolBarScript_historydataNo_"+i,pcb.partsNo);
			Debug.Log("saveHistory["+i+"]="+ pcb.partsNo);
		}

	}

	/// <summary>
	/// Folds 94 into 95 and 98 into 99 so either number matches a history entry; other numbers pass
	/// through unchanged.
	/// </summary>
	private short changePartsNumber(short no){
		if(no==94){
			return 95;
		}
		if(no==98){
			return 99;
		}
		return no;
	}

	public bool existHistory(short no){
		no = changePartsNumber (no);
		for (int i = 0; i < HISTORYBUTTON_MAX; i++) {
			if(historyButton [i].GetComponent<PartsBlockScript> ().partsNo == no){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Part 0 selects the delete button instead. Every history slot holding the number is selected,
	/// so duplicates all light up.
	/// </summary>
	public void partsHistorySelect(short no){

		if(no==0){
			deleteButtonObject.GetComponent<PartsBlockScript> ().partsSelectToolBar ();
			return;
		}

		no=changePartsNumber(no);

		for (int i = 0; i < HISTORYBUTTON_MAX; i++) {
			PartsBlockScript pcb =historyButton [i].GetComponent<PartsBlockScript> ();
			if( pcb.partsNo == no){
				pcb.partsSelectToolBar ();
			}
		}
	}


	/// <summary>
	/// Deselects every history slot whose part differs from no; with the default -1 only empty
	/// slots are skipped. The delete button is always deselected.
	/// </summary>
	public void disableSelectedHistoryButtonMaker(int no=-1){
		for (int i = 0; i < HISTORYBUTTON_MAX; i++) {
			PartsBlockScript pcb = historyButton [i].GetComponent<PartsBlockScript> ();
			if (pcb.partsNo != no) {
				pcb.partsDeselect ();
			}
		}

		PartsBlockScript pcb2 = deleteButtonObject.GetComponent<PartsBlockScript> ();
		pcb2.partsDeselect ();
	}

	/// <summary>
	/// kind picks the table in pcs.spriteHash; this toolbar always passes SPRITE_PALETTE.
	/// </summary>
	public Sprite GetSprite(int kind,string spriteName)
	{
		return (Sprite)pcs.spriteHash[kind][spriteName];
	}
}
