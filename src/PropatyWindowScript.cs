/*
 * A property dialog for placed map parts. openWindow(short) picks icons, labels and default
 * choices for a part number, then calls openWindow(int) to choose which rows and buttons show and
 * to start the slide-in. The button handlers write the three kind fields, and Update turns them
 * into button highlights each frame. closeWindow slides the dialog out, and setPropaty packs the
 * choices into one short value for MapContentScript before the map data save is called.
 * processPartsNo and the kind fields are shared by all of these, so openWindow(short) has to run
 * before closeWindow for the value to match the part.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Attached to the dialog object itself: its RectTransform is resized per layout, and its local y
/// is tweened to 0 when shown and to -700 when hidden.
/// </summary>
public class PropatyWindowScript : MonoBehaviour
{
	/// <summary>
	/// Cached in Start; GetSprite fetches it on demand if it is called before Start has run.
	/// </summary>
	private PartsContentScript pcs;

	[SerializeField]
	private GameObject mapContentObj;

	[SerializeField]
	private GameObject mapDataObj;

	[SerializeField]
	private GameObject screenFadeObj;

	[SerializeField]
	private GameObject directionPanelObj;

	[SerializeField]
	private GameObject timePanelObj;

	[SerializeField]
	private GameObject lengthPanelObj;

	[SerializeField]
	private GameObject errorPanelObj;

	[SerializeField]
	private GameObject OKBtn1Obj;

	[SerializeField]
	private GameObject OKBtn2Obj;

	/// <summary>
	/// The three button arrays are indexed 0..3, and button i stands for kind value i+1; the loops
	/// in Update and openWindow(int) assume exactly four entries in each.
	/// </summary>
	[SerializeField]
	private GameObject[] directionButtonObj = new GameObject[4];

	[SerializeField]
	private GameObject[] timeButtonObj = new GameObject[4];

	[SerializeField]
	private GameObject[] lengthButtonObj = new GameObject[4];

	/// <summary>
	/// Label images whose sprites openWindow(short) swaps per part; entries it does not assign keep
	/// the sprite from an earlier part, so every label a layout leaves visible needs a sprite set
	/// here.
	/// </summary>
	[SerializeField]
	private GameObject[] directionTextObj = new GameObject[4];

	[SerializeField]
	private GameObject[] timeTextObj = new GameObject[4];

	[SerializeField]
	private GameObject[] lengthTextObj = new GameObject[4];

	[SerializeField]
	private GameObject partsContentObj;

	[SerializeField]
	private GameObject directionIcon = null;

	[SerializeField]
	private GameObject timeIcon = null;

	[SerializeField]
	private GameObject lengthIcon = null;

	[SerializeField]
	public AudioClip partsSelectSE;

	[SerializeField]
	public AudioClip windowOpenSE;

	[SerializeField]
	public AudioClip buttonClickSE;

	/// <summary>
	/// Found by name in Start and used for every sound effect; the click, open and close sounds all
	/// go through its SoundController.
	/// </summary>
	private GameObject soundController;

	/// <summary>
	/// Part number from the last openWindow(short) call; setPropaty switches on it to decide how
	/// the kinds are encoded.
	/// </summary>
	private short processPartsNo;

	/// <summary>
	/// The kind fields use 0 for no selection and 1..4 for the chosen button; setPropaty may
	/// overwrite them with remapped values when the dialog closes.
	/// </summary>
	private int directionKind;

	private int timeKind;

	private int lengthKind;

	/// <summary>
	/// Fades the full-screen overlay from opaque to clear over 0.7 s when the scene starts, then
	/// hides it through backOut.
	/// </summary>
	void Start ()
	{
		soundController = GameObject.Find ("SoundController");

		screenFadeObj.SetActive (true);
		// backfade gets each tweened alpha; backOut is the completion callback, so the overlay is
		// deactivated only after the fade ends.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.7f, "onupdate", "backfade", "oncomplete", "backOut", "easetype", iTween.EaseType.linear));

		pcs = partsContentObj.GetComponent<PartsContentScript> ();
	}

	/// <summary>
	/// Completion callback of the Start fade, named in the iTween hash, so renaming it breaks the
	/// callback silently.
	/// </summary>
	void backOut ()
	{
		screenFadeObj.SetActive (false);
	}

	/// <summary>
	/// Recolours every frame, so any change to a kind field shows at once: the selected button
	/// turns green and the rest grey.
	/// </summary>
	void Update ()
	{
		for (int i = 0; i < 4; i++) {
			// The comparison uses kind-1 because kinds start at 1; a kind of 0 matches no index,
			// so every button in that row stays grey.
			if (i == directionKind - 1) {
				directionButtonObj [i].GetComponent<Image> ().color = new Color (0f, 1f, 0.5f, 1f);
			} else {
				directionButtonObj [i].GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1f);
			}
			if (i == timeKind - 1) {
				timeButtonObj [i].GetComponent<Image> ().color = new Color (0f, 1f, 0.5f, 1f);
			} else {
				timeButtonObj [i].GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1f);
			}
			if (i == lengthKind - 1) {
				lengthButtonObj [i].GetComponent<Image> ().color = new Color (0f, 1f, 0.5f, 1f);
			} else {
				lengthButtonObj [i].GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1f);
			}
		}
	}

	/// <summary>
	/// Prepares the dialog for one part number: sets icons and label sprites, picks default
	/// selections, then calls the layout overload.
	/// </summary>
	public void openWindow (short partsNo)
	{
		processPartsNo = partsNo;

		//各パーツ共通、大抵のパーツはこの設定でOK
		directionKind = 1;
		timeKind = 1;
		lengthKind = 1;

		switch (processPartsNo) {
		// Part numbers not listed zero all three kinds and never call openWindow(int), so no
		// window opens and no button is highlighted.
		default:
			directionKind = 0;
			timeKind = 0;
			lengthKind = 0;
			break;
		case 267:
			// Part 267 shows two direction labels, four time labels under a length icon, and two
			// speed labels; its defaults are direction 2, time 4 and length 2.
			directionIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_direction");
			directionTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_rt_rclc");
			directionTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_rt_cclc");
			timeIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_lebgth");
			timeTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_3");
			timeTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_4");
			timeTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_5");
			timeTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_6");
			lengthIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			lengthTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			lengthTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			directionKind = 2;
			timeKind = 4;
			lengthKind = 2;
			// The literal 4 is an int, so this resolves to the layout overload; casting it to
			// short would call this method again instead.
			openWindow (4);
			break;
		// These parts use layout 6, which hides the time row, so timeKind stays at the shared
		// default of 1 and adds 0 to the packed value in setPropaty.
		case 256:
		case 257:
		case 258:
		case 259:
		case 268:
			directionIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_direction");
			directionTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_left");
			directionTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_right");
			lengthIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			lengthTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			lengthTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			directionKind = 1;
			lengthKind = 2;
			openWindow (6);
			break;
		case 265:
			directionIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_direction");
			directionTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_up");
			directionTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_right");
			directionTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_dwn");
			directionTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_left");
			lengthIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			lengthTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			lengthTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			directionKind = 4;
			lengthKind = 2;
			openWindow (7);
			break;
		// Parts 79 and 80 get identical set-ups: four speed labels in the time row, with the
		// second one chosen by default.
		case 79:
			timeIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			timeTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			timeTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_2");
			timeTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_3");
			timeTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			timeKind = 2;
			openWindow (2);
			break;
		case 80:
			timeIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			timeTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			timeTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_2");
			timeTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_3");
			timeTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			timeKind = 2;
			openWindow (2);
			break;
		// Timer parts use layout 2, which shows only the time row with four buttons, and start
		// with the fourth button chosen.
		case 45:
		case 48:
		case 51:
		case 54:
		case 57:
		case 60:
		case 61:
		case 62:
		case 63:
		case 64:
			timeIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_time");
			timeTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_2ss");
			timeTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_5ss");
			timeTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_1s");
			timeTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_2s");
			timeKind = 4;
			openWindow (2);
			break;
		// Part 83 uses layout 1, which hides time buttons 3 and 4, so only time kinds 1 and 2 can
		// reach setPropaty.
		case 83:
			directionIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_ang");
			directionTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_angl_120");
			directionTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_angl_150");
			directionTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_angl_30");
			directionTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_angl_60");
			timeIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_lebgth");
			timeTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			timeTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			directionKind = 2;
			timeKind = 1;
			openWindow (1);
			break;
		// These parts use layout 0, with all three rows and all four buttons in each, matching the
		// full 4×4×4 packing in setPropaty.
		case 70:
		case 71:
		case 72:
		case 73:
		case 74:
		case 75:
		case 76:
		case 119:
			directionIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_direction");
			directionTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_up");
			directionTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_right");
			directionTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_dwn");
			directionTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_left");
			timeIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_lebgth");
			timeTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_1");
			timeTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_2");
			timeTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_3");
			timeTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_b_4");
			lengthIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			lengthTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			lengthTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_2");
			lengthTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_3");
			lengthTextObj [3].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			directionKind = 2;
			timeKind = 4;
			lengthKind = 2;
			openWindow (0);
			break;
		// Layout 8 shows only the length row with two buttons, matching the two cases setPropaty
		// handles for these parts.
		case 263:
		case 269:
			lengthIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_spd");
			lengthTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_1");
			lengthTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_spd_4");
			lengthKind = 1;
			openWindow (8);
			break;
		// Layout 5 leaves three direction buttons (left, right, both), which map to the three
		// cases in setPropaty.
		case 261:
			directionIcon.GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "icon_direction");
			directionTextObj [0].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_left");
			directionTextObj [1].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_right");
			directionTextObj [2].GetComponent<Image> ().sprite = GetSprite (PartsContentScript.SPRITE_PALETTE, "prpt_drct_both");
			directionKind = 1;
			openWindow (5);
			break;
		}
	}

	/// <summary>
	/// Applies one of the layouts 0..8: which rows and buttons show, where rows sit, and how tall
	/// the window is; then starts the open animation.
	/// </summary>
	public void openWindow (int windowKind)
	{
		// Everything is made visible first because SetActive state persists between opens; without
		// this, rows hidden for an earlier part would stay hidden.
		directionPanelObj.SetActive (true);
		timePanelObj.SetActive (true);
		lengthPanelObj.SetActive (true);
		OKBtn1Obj.SetActive (true);
		errorPanelObj.SetActive (false);
		OKBtn2Obj.SetActive (false);

		for (int i = 0; i < 4; i++) {
			directionButtonObj [i].SetActive (true);
			timeButtonObj [i].SetActive (true);
			lengthButtonObj [i].SetActive (true);
		}

		// Each visible row takes 80 units of height: one row gives 170, two give 250 and three
		// give 330, and rows are placed at y 120/40/-40 or 80/0 to match.
		switch (windowKind) {
		case 0:
			directionPanelObj.transform.localPosition = new Vector3 (0f, 120f, 0f);
			timePanelObj.transform.localPosition = new Vector3 (0f, 40f, 0f);
			lengthPanelObj.transform.localPosition = new Vector3 (0f, -40f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 330);
			break;
		case 1:
			lengthPanelObj.SetActive (false);
			timeButtonObj [2].SetActive (false);
			timeButtonObj [3].SetActive (false);
			directionPanelObj.transform.localPosition = new Vector3 (0f, 80f, 0f);
			timePanelObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 250);
			break;
		case 2:
			directionPanelObj.SetActive (false);
			lengthPanelObj.SetActive (false);
			timePanelObj.transform.localPosition = new Vector3 (0f, 40f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 170);
			break;
		case 3:
			timePanelObj.SetActive (false);
			directionPanelObj.transform.localPosition = new Vector3 (0f, 80f, 0f);
			lengthPanelObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 250);
			break;
		case 4:
			directionButtonObj [2].SetActive (false);
			directionButtonObj [3].SetActive (false);
			lengthButtonObj [2].SetActive (false);
			lengthButtonObj [3].SetActive (false);
			directionPanelObj.transform.localPosition = new Vector3 (0f, 120f, 0f);
			timePanelObj.transform.localPosition = new Vector3 (0f, 40f, 0f);
			lengthPanelObj.transform.localPosition = new Vector3 (0f, -40f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 330);
			break;
		case 5:
			timePanelObj.SetActive (false);
			lengthPanelObj.SetActive (false);
			directionButtonObj [3].SetActive (false);
			directionPanelObj.transform.localPosition = new Vector3 (0f, 40f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 170);
			break;
		case 6:
			directionButtonObj [2].SetActive (false);
			directionButtonObj [3].SetActive (false);
			timePanelObj.SetActive (false);
			lengthButtonObj [2].SetActive (false);
			lengthButtonObj [3].SetActive (false);
			directionPanelObj.transform.localPosition = new Vector3 (0f, 80f, 0f);
			lengthPanelObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 250);
			break;
		case 7:
			timePanelObj.SetActive (false);
			lengthButtonObj [2].SetActive (false);
			lengthButtonObj [3].SetActive (false);
			directionPanelObj.transform.localPosition = new Vector3 (0f, 80f, 0f);
			lengthPanelObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 250);
			break;
		case 8:
			timePanelObj.SetActive (false);
			directionPanelObj.SetActive (false);
			lengthButtonObj [2].SetActive (false);
			lengthButtonObj [3].SetActive (false);
			lengthPanelObj.transform.localPosition = new Vector3 (0f, 40f, 0f);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (570, 170);
			break;
		}

		// The overlay is shown at once but starts transparent, and windowOpenAnim fades it to 0.7
		// after the 0.2 s delay.
		screenFadeObj.SetActive (true);
		Invoke ("windowOpenAnim", 0.2f);
	}

	void windowOpenAnim ()
	{
		// Slides the dialog to local y 0 with an overshooting ease while the overlay darkens; y
		// -700 is where closeWindow parks it.
		iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", 0, "time", 0.4f, "easetype", iTween.EaseType.easeInOutBack));
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 0.7f, "time", 0.2f, "onupdate", "backfade", "easetype", iTween.EaseType.linear));
		soundController.GetComponent<SoundController>().playSE (windowOpenSE);
	}

	/// <summary>
	/// iTween onupdate callback for every overlay fade in this class; val is used directly as the
	/// alpha of a black tint.
	/// </summary>
	void backfade (float val)
	{
		screenFadeObj.GetComponent<Image> ().color = new Color (0f, 0f, 0f, val);
	}

	/// <summary>
	/// Animates the dialog out, then computes and stores the property for processPartsNo and calls
	/// the map data save.
	/// </summary>
	public void closeWindow ()
	{
		iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", -700, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack));
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.7f, "to", 0f, "time", 0.3f, "onupdate", "backfade", "easetype", iTween.EaseType.linear));
		// The 0.7 s delay outlasts both the 0.5 s slide and the 0.3 s fade, so the overlay is
		// hidden only after they finish.
		Invoke ("closeWindowAfter", 0.7f);
		soundController.GetComponent<SoundController>().playSE (partsSelectSE);

		// setPropaty can rewrite the kind fields, so Update may highlight the remapped button
		// while the dialog is still sliding out.
		setPropaty ();
		mapDataObj.GetComponent<MapDataScript> ().saveMapDataToFile ();
	}

	void closeWindowAfter ()
	{
		screenFadeObj.SetActive (false);
	}

	/// <summary>
	/// Turns processPartsNo and the kind fields into one short and passes it to
	/// MapContentScript.setProperty.
	/// </summary>
	void setPropaty ()
	{
		// Stays -1 when the part number is not listed or a kind has no matching case, such as 0 or
		// a button the layout hid.
		short propaty = -1;

		switch (processPartsNo) {
		case 45:
		case 48:
		case 51:
		case 54:
		case 57:
		case 60:
		case 61:
		case 62:
		case 63:
		case 64:
			switch (timeKind) {
			case 1:
				propaty = MapDataScript.PROPERTY_NO_TIME1;
				break;
			case 2:
				propaty = MapDataScript.PROPERTY_NO_TIME2;
				break;
			case 3:
				propaty = MapDataScript.PROPERTY_NO_TIME3;
				break;
			case 4:
				propaty = MapDataScript.PROPERTY_NO_TIME4;
				break;
			}
			break;
		case 70:
		case 71:
		case 72:
		case 73:
		case 74:
		case 75:
		case 76:
		case 119:
			// Packs three 1..4 choices into 0..63: length 2, direction 2, time 4 gives 1*16 + 1*4
			// + 3 = 23.
			propaty = (short)((lengthKind - 1) * 16 + (directionKind - 1) * 4 + (timeKind - 1));
			break;
		case 79:
		case 80:
			// Maps time kinds 1..4 to 64..67, just above the 0..63 range the packed formula can
			// produce.
			switch (timeKind) {
			case 1:
				propaty = 64;
				break;
			case 2:
				propaty = 65;
				break;
			case 3:
				propaty = 66;
				break;
			case 4:
				propaty = 67;
				break;
			}
			break;
		case 83:
			// Each direction and time pair picks one of eight named cannon constants; a time kind
			// other than 1 or 2 leaves -1.
			switch (directionKind) {
			case 1:
				switch (timeKind) {
				case 1:
					propaty = MapDataScript.PROPERTY_NO_CANNON_L30S;
					break;
				case 2:
					propaty = MapDataScript.PROPERTY_NO_CANNON_L30L;
					break;
				}
				break;
			case 2:
				switch (timeKind) {
				case 1:
					propaty = MapDataScript.PROPERTY_NO_CANNON_L60S;
					break;
				case 2:
					propaty = MapDataScript.PROPERTY_NO_CANNON_L60L;
					break;
				}
				break;
			case 3:
				switch (timeKind) {
				case 1:
					propaty = MapDataScript.PROPERTY_NO_CANNON_R30S;
					break;
				case 2:
					propaty = MapDataScript.PROPERTY_NO_CANNON_R30L;
					break;
				}
				break;
			case 4:
				switch (timeKind) {
				case 1:
					propaty = MapDataScript.PROPERTY_NO_CANNON_R60S;
					break;
				case 2:
					propaty = MapDataScript.PROPERTY_NO_CANNON_R60L;
					break;
				}
				break;
			}
			break;
		case 256:
		case 257:
		case 258:
		case 259:
		case 268:
		case 267:
			// Before packing, the kind fields are remapped in place: for the first group direction
			// 1 becomes 4 and length 2 becomes 4, while 267 swaps directions 1 and 2;
			// openWindow(short) resets the fields on the next open.
			if (processPartsNo == 256 || processPartsNo == 257 || processPartsNo == 258 || processPartsNo == 259 || processPartsNo == 268) {
				if (directionKind == 1) {
					directionKind = 4;
				}
				if (lengthKind == 2) {
					lengthKind = 4;
				}
			} else {
				if (directionKind == 1) {
					directionKind = 2;
				} else if (directionKind == 2) {
					directionKind = 1;
				}
			}
			// Example: part 256 with direction 1 and length 2 becomes 4 and 4, so the value is
			// 3*16 + 3*4 + 0 = 60; part 267 with its defaults 2/4/2 becomes direction 1, giving 16
			// + 0 + 3 = 19.
			propaty = (short)((lengthKind - 1) * 16 + (directionKind - 1) * 4 + (timeKind - 1));
			break;
		case 265:
			// Length 2 becomes 4 before packing, so direction 3 with length 2 gives 48 + 8 + 0 =
			// 56.
			if (lengthKind == 2) {
				lengthKind = 4;
			}
			propaty = (short)((lengthKind - 1) * 16 + (directionKind - 1) * 4 + (timeKind - 1));
			break;
		case 261:
			// Direction kinds 1, 2 and 3 map to 12, 4 and 0, which are the packed direction terms
			// for directions 4, 2 and 1 with length and time at 1.
			switch (directionKind) {
			case 1:
				propaty = 12;
				break;
			case 2:
				propaty = 4;
				break;
			case 3:
				propaty = 0;
				break;
			}
			break;
		case 263:
		case 269:
			// 48 is the packed length term for length kind 4, (4-1)*16, matching the remap used
			// for parts 256 and 265.
			switch (lengthKind) {
			case 1:
				propaty = 0;
				break;
			case 2:
				propaty = 48;
				break;
			}
			break;
		}
		// Called even when propaty is still -1, so unlisted parts pass -1 through to
		// MapContentScript.
		mapContentObj.GetComponent<MapContentScript>().setProperty (processPartsNo, propaty);
	}

	/// <summary>
	/// The button handlers pass their 1-based position to the shared select methods, matching the
	/// kind-1 index test in Update.
	/// </summary>
	public void pushDirectionButton1 ()
	{
		directionSelect (1);
	}

	public void pushDirectionButton2 ()
	{
		directionSelect (2);
	}

	public void pushDirectionButton3 ()
	{
		directionSelect (3);
	}

	public void pushDirectionButton4 ()
	{
		directionSelect (4);
	}

	/// <summary>
	/// Records the choice and plays the click sound; Update picks up the new highlight on the next
	/// frame.
	/// </summary>
	void directionSelect (int selectNo)
	{
		directionKind = selectNo;
		soundController.GetComponent<SoundController>().playSE (buttonClickSE);
	}

	public void pushTimeButton1 ()
	{
		timeSelect (1);
	}

	public void pushTimeButton2 ()
	{
		timeSelect (2);
	}

	public void pushTimeButton3 ()
	{
		timeSelect (3);
	}

	public void pushTimeButton4 ()
	{
		timeSelect (4);
	}

	/// <summary>
	/// Same pattern as directionSelect for the time row.
	/// </summary>
	void timeSelect (int selectNo)
	{
		timeKind = selectNo;
		soundController.GetComponent<SoundController>().playSE (buttonClickSE);
	}

	public void pushLengthButton1 ()
	{
		lengthSelect (1);
	}

	public void pushLengthButton2 ()
	{
		lengthSelect (2);
	}

	public void pushLengthButton3 ()
	{
		lengthSelect (3);
	}

	public void pushLengthButton4 ()
	{
		lengthSelect (4);
	}

	/// <summary>
	/// Same pattern for the length row; setPropaty may later remap the stored value.
	/// </summary>
	void lengthSelect (int selectNo)
	{
		lengthKind = selectNo;
		soundController.GetComponent<SoundController>().playSE (buttonClickSE);
	}

	/// <summary>
	/// Looks up a sprite by palette kind and name in PartsContentScript's spriteHash;
	/// openWindow(short) uses it for all icon and label sprites.
	/// </summary>
	public Sprite GetSprite (int kind, string spriteName)
	{
		// openWindow(short) can run before this object's Start, so the component is fetched here
		// if it is not cached yet.
		if (pcs == null) {
			pcs = partsContentObj.GetComponent<PartsContentScript> ();
		}
		// A null lookup is only logged; the null is still returned and assigned as the Image
		// sprite.
		if (pcs.spriteHash [kind] [spriteName] == null) {
			Debug.Log ("NULL:" + kind + "/" + spriteName);
		}
		return (Sprite)pcs.spriteHash [kind] [spriteName];
	}
}
