/*
 * Drives one button in the parts palette grid or in the toolbar: it shows the sprite for its part
 * number, spawns a cannon decoration for part 83, shows a tab badge while the history tab is open,
 * and plays the selection effect. Its sprites come from the owning PartsContentScript, so setPcs
 * must be called before Start, which calls setPartsNo. A touch goes to either the grid selection
 * or the toolbar selection in PartsContentScript, depending on toolbar.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsBlockScript : MonoBehaviour {
	public int partsNo;
	public int x;
	public int y;
	public bool toolbar = false;

	[SerializeField] GameObject partsImage;
	[SerializeField] GameObject selectedMakerObj;
	[SerializeField] GameObject tabMakerObj;
	[SerializeField] GameObject cannnonPartsPrefab;
	[SerializeField] public AudioClip partsSelectSE;
	
	GameObject partsContentObj;
	GameObject tabContentObj;
	GameObject selectedEffectObj;
	GameObject soundController;
	GameObject cannonParts;

	PartsContentScript pcs;

	// Use this for initialization
	void Start () {
		soundController = GameObject.Find("SoundController");
		partsContentObj = GameObject.Find("PartsContent");
		tabContentObj = GameObject.Find("TabContent");
		selectedEffectObj = GameObject.Find("PartsScrollView/PartsContent/SelectEffect");

		setPartsNo(partsNo);
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnDestroy(){
		// The cannon decoration is parented to the parts content rather than to this block, so it
		// is removed here.
		Destroy(cannonParts);
	}

	public void setPcs(PartsContentScript _pcs){
		pcs = _pcs;
	}

	public void setPartsNo(int no){
		partsNo = no;
		int tmpNo = partsNo;
		switch(tmpNo){
		default :
			// Parts 500 and up other than 505, which has its own case, show StageBlock_0; since
			// tmpNo is then 0, the cannon check below fires only for 83 itself.
			if(tmpNo >= 500){tmpNo = 0;}
			partsImage.GetComponent<Image>().sprite = GetSprite(PartsContentScript.SPRITE_2DTILED, "StageBlock_" + tmpNo);
			break;
		case 0 :
			partsImage.GetComponent<Image>().sprite = GetSprite(PartsContentScript.SPRITE_PALETTE, "BlockPalette2_00");
			break;
		case 505 :
			partsImage.GetComponent<Image>().sprite = GetSprite(PartsContentScript.SPRITE_PALETTE, "BlockPalette2_01");
			break;
		}
				
		if(tmpNo == 83){
			cannonParts = (GameObject)Instantiate(cannnonPartsPrefab);
			cannonParts.transform.localScale = new Vector3(1,1,1);
			// Placed 37 units above the block and at sibling index 0, so it is drawn behind the
			// grid blocks.
			cannonParts.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y+37, 0);
			cannonParts.transform.SetParent(partsContentObj.transform, false);
			cannonParts.transform.SetSiblingIndex(0);
			cannonParts.SetActive(true);
		}

		if(tabContentObj.GetComponent<TabContentScript>().getSelectedTabNo() == 0){
			int tabNo = partsContentObj.GetComponent<PartsContentScript>().getTabNoFromPartsNo(partsNo);
			// Shows the part's home tab on the history tab, e.g. tab 7 loads BlockPalette1_07;
			// parts in no regular tab (-1) and toolbar blocks get no badge.
			if(tabNo != -1 && !toolbar){
				tabMakerObj.SetActive(true);
				tabMakerObj.GetComponent<Image>().sprite = GetSprite(PartsContentScript.SPRITE_PALETTE, "BlockPalette1_" + tabNo.ToString("00"));
			}
		}

	}

	public void partsTouch(){
		soundController.GetComponent<SoundController>().playSE(partsSelectSE);		
		if(toolbar){
			partsContentObj.GetComponent<PartsContentScript>().setPartsAsSelectedToolBar(this);
		}else{
			partsContentObj.GetComponent<PartsContentScript>().setPartsAsSelected(x,y);
		}	
		// Goes through pcs, so toolbar blocks need setPcs as well.
		pcs.toolBarObject.GetComponent<ToolBarScript>().forceScroll2Putmode();
	}

	public void partsSelect(){
		selectedEffectObj.transform.localPosition = gameObject.transform.localPosition;
		// Pops the shared effect to 1.2 scale over 0.25 s and back to 1 after a 0.25 s delay,
		// while partsSelectfade fades its alpha from 0.8 to 0 over 1 s; partsSelectAfter resets it
		// when the fade ends.
		iTween.ScaleTo(selectedEffectObj, new Vector3(1.2f, 1.2f, 0), 0.25f);
		iTween.ScaleTo(selectedEffectObj, iTween.Hash("scale", new Vector3(1, 1, 0.25f), "time", 0.25f, "delay", 0.25f));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f, "to", 0f, "time",1f,"onupdate", "partsSelectfade", "easetype", iTween.EaseType.linear));
		selectedMakerObj.SetActive(true);
		Invoke("partsSelectAfter",1f);
	}

	public void partsSelectToolBar(){
		selectedMakerObj.SetActive(true);
		Invoke("partsSelectAfter",1f);
	}
	
	public void enableSelectedMaker(){
		selectedMakerObj.SetActive(true);		
	}

	void partsSelectAfter(){
		selectedEffectObj.GetComponent<Image>().color = new Color(1,1,1,0);
		selectedEffectObj.transform.localScale = new Vector3(1,1,1);
	}

	void partsSelectfade(float val){
		selectedEffectObj.GetComponent<Image>().color = new Color(1,1,1,val);
	}

	public void partsDeselect(){
		selectedMakerObj.SetActive(false);
	}

	public Sprite GetSprite(int kind, string spriteName)
	{
		return (Sprite)pcs.spriteHash[kind][spriteName];
	}
}
