/*
 * Drives one block-category tab. On start it loads its normal and highlighted images from the
 * BlockPalette sprite sheet by tab number. When pressed it plays a sound, animates a shared
 * selection effect over itself and has TabContentScript make it the selected tab, which calls
 * tabDeselect on the previous one.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class TabBlockScript : MonoBehaviour {

	public int tabNo;
	[SerializeField] GameObject tabImage;
	[SerializeField] GameObject selectedMakerObj;
	[SerializeField] public AudioClip tabSelectSE;

	GameObject tabContentObj;
	GameObject selectedEffectObj;
	GameObject soundController;


	// Use this for initialization
	void Start () {
		soundController = GameObject.Find("SoundController");
		tabContentObj = GameObject.Find("TabContent");
		selectedEffectObj = GameObject.Find("TabSelectEffect");

		// tabNo 3 gives the names BlockPalette1_03 and, through the custom format,
		// BlockPalette1_03_on.
		tabImage.GetComponent<Image>().sprite = GetSprite ("Images/BlockPalette", "BlockPalette1_" + tabNo.ToString("00"));
		selectedMakerObj.GetComponent<Image>().sprite = GetSprite("Images/BlockPalette", "BlockPalette1_" + tabNo.ToString("00_on"));
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void tabSelect() {
		soundController.GetComponent<SoundController>().playSE(tabSelectSE);
		// The sound plays even when this tab is already selected; everything after this line is
		// skipped in that case.
		if(tabContentObj.GetComponent<TabContentScript>().getSelectedTabNo() == tabNo )return;
		selectedEffectObj.transform.localPosition = gameObject.transform.localPosition;
		selectedEffectObj.SetActive(true);

		iTween.ScaleTo(selectedEffectObj, new Vector3(1.2f, 1.2f, 0f), 0.25f);
		iTween.ScaleTo(selectedEffectObj, iTween.Hash("scale", new Vector3(1f, 1f, 0.25f), "time", 0.25f, "delay", 0.25f));
		// Fades the effect's alpha from 0.8 to 0 over 1 s through tabSelectfade, matching the 1 s
		// delay before tabSelectAfter hides the effect and resets its scale.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f, "to", 0f, "time", 1f, "onupdate", "tabSelectfade", "easetype", iTween.EaseType.linear));
		selectedMakerObj.SetActive(true);
		tabContentObj.GetComponent<TabContentScript>().setTabAsSelected(tabNo);
		Invoke("tabSelectAfter", 1f);
	}

	public void enableSelectedMaker(){
		selectedMakerObj.SetActive(true);
	}

	void tabSelectAfter() {
		selectedEffectObj.SetActive(false);
		selectedEffectObj.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	void tabSelectfade(float val) {
		selectedEffectObj.GetComponent<Image>().color = new Color(1, 1, 1, val);
	}

	public void tabDeselect() {
		selectedMakerObj.SetActive(false);
	}

	/// <summary>
	/// Loads the whole sheet on every call and returns the sprite named spriteName, or null when
	/// none matches.
	/// </summary>
	public Sprite GetSprite(string fileName, string spriteName)
	{
		var sprites = Resources.LoadAll<Sprite>(fileName);
		return Array.Find(sprites, (sprite => sprite.name.Equals(spriteName)));
	} 
}
