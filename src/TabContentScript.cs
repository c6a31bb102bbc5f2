/*
 * Builds the row of thirteen category tabs, tracks which one is selected and rebuilds the parts
 * grid for it through PartsContentScript. A delayed default selection marks tab 0 and starts a
 * looping fade. That fade blinks the left and right scroll hints depending on how far the row is
 * shifted.
 */
using UnityEngine;

using UnityEngine.UI;

public class TabContentScript : MonoBehaviour {

	[SerializeField] GameObject tabBlockPrefab;
	[SerializeField] GameObject partsContentObj;
	[SerializeField] GameObject rollLeft;
	[SerializeField] GameObject rollRight;

	/// <summary>
	/// The index equals tabNo, so selectedTabNo indexes this array directly.
	/// </summary>
	GameObject[] tabBlock = new GameObject[13];
	/// <summary>
	/// Starts at 0, matching the tab that defaultSelect marks.
	/// </summary>
	int selectedTabNo;

	Image imageLeft;
	Image imageRight;
	GameObject tweenDmy;

	// Use this for initialization
	void Start () {
		makeTabGrid ();

		imageLeft = rollLeft.gameObject.GetComponent<Image>();
		imageRight = rollRight.gameObject.GetComponent<Image>();
		imageLeft.color = new Color(1, 1, 1, 0f);
		imageRight.color = new Color(1, 1, 1, 0f);

		Invoke ("defaultSelect", 0.1f);

	}

	void defaultSelect() {
		tabBlock [0].GetComponent<TabBlockScript> ().enableSelectedMaker ();
		partsContentObj.GetComponent<PartsContentScript> ().makePartsGrid (0);

		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "onupdate", "imagefade", "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.pingPong));
	}

	void imagefade(float val) {
		RectTransform rt = (RectTransform)gameObject.transform;
		// The left hint blinks while the row's x is below 305 and the right one while it is above
		// -305; beyond those values the hint stays transparent.
		if (rt.anchoredPosition.x < 305) {
			imageLeft.color = new Color(1, 1, 1, val);
		} else {
			imageLeft.color = new Color(1, 1, 1, 0f);
		}

		if (rt.anchoredPosition.x > (-305)) {
			imageRight.color = new Color(1, 1, 1, val);
		} else {
			imageRight.color = new Color(1, 1, 1, 0f);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void setTabAsSelected(int tabNo) {
		
		// Deselect the old tab before the index is overwritten.
		tabBlock [selectedTabNo].GetComponent<TabBlockScript> ().tabDeselect ();
		selectedTabNo = tabNo;

		partsContentObj.GetComponent<PartsContentScript> ().makePartsGrid (selectedTabNo);
	}

	public int getSelectedTabNo() {
		return selectedTabNo;
	}

	void makeTabGrid() {
		for(int i = 0; i < tabBlock.GetLength(0); i++) {
			tabBlock[i] = Instantiate(tabBlockPrefab) as GameObject;
			tabBlock[i].GetComponent<TabBlockScript>().tabNo = i;
			tabBlock[i].transform.SetParent(gameObject.transform,false);
			tabBlock[i].transform.localScale = new Vector3(1f, 1f, 1f);
			// Tabs sit 85 apart: tab 0 at -510 and tab 12 at 510.
			tabBlock[i].transform.localPosition = new Vector3(-510 + (85 * i), 0f, 0f);
			tabBlock[i].SetActive(true);
		}
	}
}
