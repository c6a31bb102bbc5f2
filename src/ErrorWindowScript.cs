/*
 * Shows a modal pop-up that explains a map placement error with small picture tiles. openWindow
 * resets all seven tiles, hides the other panels, and picks a layout helper and sprite from the
 * error kind. It then shows the dark backdrop, and after 0.2 s windowOpenAnim slides the window
 * in, fades the backdrop and plays a sound. closeWindow slides the window out, fades the backdrop
 * and hides it once both tweens have finished. Tween callbacks and delayed steps are found by
 * method-name strings, so renaming backfade, partsfade, partsFadeIn, partsFadeOut, windowOpenAnim
 * or closeWindowAfter silently breaks them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorWindowScript : MonoBehaviour
{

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
    /// <summary>
    /// Tiles 0 and 2 hold the item images, 3 appears in both missing layouts, 4 and 6 carry the
    /// question sprite for slots 0 and 2, and 5 and 6 carry the error sprite in the too-many
    /// layout; openWindow's loop walks exactly seven entries.
    /// </summary>
    [SerializeField]
    private GameObject[] errorPartsObj = new GameObject[7];
    [SerializeField]
    private GameObject OKBtn1Obj;
    [SerializeField]
    private GameObject OKBtn2Obj;
    [SerializeField]
    public AudioClip windowOpenSE;
    [SerializeField]
    public AudioClip buttonClickSE;

    /// <summary>
    /// Found by name in Start; both windowOpenAnim and closeWindow call playSE through it, so Start
    /// must have run before openWindow.
    /// </summary>
    private GameObject soundController;
    /// <summary>
    /// Gates the partsFadeIn and partsFadeOut loop; closeWindow clears it, so the loop stops after
    /// its current tween.
    /// </summary>
    private bool blinkOn;

    // Use this for initialization
    void Start()
    {
        soundController = GameObject.Find("SoundController");
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Every call rebuilds the layout from scratch, so a window reopened for a different error
    /// keeps no tiles from the last one.
    /// </summary>
    public void openWindow(MapDataScript.ERROR_KIND windowKind){
        errorPanelObj.SetActive(true);
        OKBtn2Obj.SetActive(true);

        //部品を非表示にする
        for(int i=0; i<7; i++){
            // Each tile is hidden and set to opaque white, which undoes any tint or alpha left on
            // it.
            errorPartsObj[i].SetActive(false);
            errorPartsObj[i].GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f );
        }

        //見栄えの変更
        errorPanelObj.transform.localPosition = new Vector3 (0f, 30f, 0f);//位置
        // The panel starts at local y 30; windowOpenAnim then moves this object to local y 0, and
        // closeWindow sends it to y -700.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(570f, 190f);//大きさ
        directionPanelObj.SetActive(false);
        timePanelObj.SetActive(false);
        lengthPanelObj.SetActive(false);
        OKBtn1Obj.SetActive(false);

        // Kinds not listed here show the window with every tile hidden. A missing kind draws the
        // counterpart that is present; for example, ERROR_MISSING_WARPIN1 puts the warp 1 exit
        // sprite beside a blank slot. A too-many kind repeats the duplicated item's own sprite.
        switch (windowKind)
        {
            case MapDataScript.ERROR_KIND.ERROR_MISSING_START:
                makeErrorWindowForMissingIn(Resources.Load("Images/dialog_dr_goal", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_START:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_dr_start", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_GOAL:
                makeErrorWindowForMissingOut(Resources.Load("Images/dialog_dr_start", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_GOAL:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_dr_goal", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPIN1:
                makeErrorWindowForMissingIn(Resources.Load("Images/dialog_warp_1_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPIN1:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_1", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPOUT1:
                makeErrorWindowForMissingOut(Resources.Load("Images/dialog_warp_1", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPOUT1:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_1_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPIN2:
                makeErrorWindowForMissingIn(Resources.Load("Images/dialog_warp_2_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPIN2:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_2", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPOUT2:
                makeErrorWindowForMissingOut(Resources.Load("Images/dialog_warp_2", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPOUT2:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_2_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPIN3:
                makeErrorWindowForMissingIn(Resources.Load("Images/dialog_warp_3_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPIN3:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_3", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPOUT3:
                makeErrorWindowForMissingOut(Resources.Load("Images/dialog_warp_3", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPOUT3:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_3_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPIN4:
                makeErrorWindowForMissingIn(Resources.Load("Images/dialog_warp_4_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPIN4:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_4", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPOUT4:
                makeErrorWindowForMissingOut(Resources.Load("Images/dialog_warp_4", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPOUT4:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_4_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPIN5:
                makeErrorWindowForMissingIn(Resources.Load("Images/dialog_warp_5_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPIN5:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_5", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_MISSING_WARPOUT5:
                makeErrorWindowForMissingOut(Resources.Load("Images/dialog_warp_5", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_WARPOUT5:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_warp_5_exit", typeof(Sprite)) as Sprite);
                break;
            case MapDataScript.ERROR_KIND.ERROR_TOOMANY_TEST_START:
                makeErrorWindowForToomany(Resources.Load("Images/dialog_teststart", typeof(Sprite)) as Sprite);
                break;
        }

        screenFadeObj.SetActive(true);
        // The slide-in starts 0.2 s after the backdrop is activated.
        Invoke("windowOpenAnim", 0.2f);
    }
    
    /// <summary>
    /// Slot 0 is blank with the question mark on tile 4, the arrow is on, and slot 2 shows the
    /// counterpart sprite sp.
    /// </summary>
    private void makeErrorWindowForMissingIn(Sprite sp){
        //空欄表示・画像設定
        errorPartsObj[0].SetActive(true);
        errorPartsObj[0].GetComponent<Image>().sprite = Resources.Load("Images/dialog_blankf", typeof(Sprite)) as Sprite;

        //はてな表示・画像設定
        errorPartsObj[4].SetActive(true);
        errorPartsObj[4].GetComponent<Image>().sprite = Resources.Load("Images/dialog_question", typeof(Sprite)) as Sprite;

        //矢印表示
        errorPartsObj[3].SetActive(true);

        //対になる欄表示・画像設定
        errorPartsObj[2].SetActive(true);
        errorPartsObj[2].GetComponent<Image>().sprite = sp;
    }

    /// <summary>
    /// Mirror of the missing-in layout: sp goes in slot 0 and slot 2 is blank, with the question
    /// mark on tile 6.
    /// </summary>
    private void makeErrorWindowForMissingOut(Sprite sp){
        errorPartsObj[0].SetActive(true);
        errorPartsObj[0].GetComponent<Image>().sprite = sp;

        errorPartsObj[3].SetActive(true);

        errorPartsObj[2].SetActive(true);
        errorPartsObj[2].GetComponent<Image>().sprite = Resources.Load("Images/dialog_blankf", typeof(Sprite)) as Sprite;

        errorPartsObj[6].SetActive(true);
        errorPartsObj[6].GetComponent<Image>().sprite = Resources.Load("Images/dialog_question", typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Tiles 0 to 2 all get sp, and tile 1 is used only by this layout; tiles 5 and 6 both show the
    /// error sprite.
    /// </summary>
    private void makeErrorWindowForToomany(Sprite sp){
        for(int i=0; i<3; i++){
            errorPartsObj[i].SetActive(true);
            errorPartsObj[i].GetComponent<Image>().sprite = sp;
        }

        errorPartsObj[5].SetActive(true);
        errorPartsObj[5].GetComponent<Image>().sprite = Resources.Load("Images/dialog_error", typeof(Sprite)) as Sprite;

        errorPartsObj[6].SetActive(true);
        errorPartsObj[6].GetComponent<Image>().sprite = Resources.Load("Images/dialog_error", typeof(Sprite)) as Sprite;
    }
    private void windowOpenAnim(){
        // Moves this object, not errorPanelObj, over 0.4 s while the backdrop fades to alpha 0.7
        // in 0.2 s.
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", 0, "time", 0.4f, "easetype", iTween.EaseType.easeInOutBack)); 
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.7f, "time", 0.2f, "onupdate", "backfade", "easetype", iTween.EaseType.linear));
        soundController.GetComponent<SoundController>().playSE (windowOpenSE);
    }

	private void backfade(float val){
		// The backdrop is always black; only its alpha changes, from 0 to 0.7 on open and back to
		// 0 on close.
		screenFadeObj.GetComponent<Image>().color = new Color(0f, 0f, 0f, val);
	}

    //エラー欄で矢印点滅
    private void partsFadeIn(){
        // Each half schedules the other through oncomplete: fade in for 0.2 s, hold for 0.7 s,
        // fade out for 0.2 s, and repeat until blinkOn is false.
        if(blinkOn){
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.2f, "to", 1f, "time", 0.2f, "onupdate", "partsfade", "oncomplete", "partsFadeOut", "easetype", iTween.EaseType.linear));
        }
    }

    private void partsFadeOut(){
        if(blinkOn){
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.2f, "time", 0.2f, "delay", 0.7f, "onupdate", "partsfade", "oncomplete", "partsFadeIn", "easetype", iTween.EaseType.linear));
        }
    }

    private void partsfade(float val){
    }

    public void closeWindow(){
        blinkOn = false;
        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", -700, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack)); 
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.7f, "to", 0f, "time", 0.3f, "onupdate", "backfade", "easetype", iTween.EaseType.linear));
        // 0.7 s outlasts both the 0.5 s slide and the 0.3 s fade, so the backdrop is hidden only
        // after both finish.
        Invoke("closeWindowAfter", 0.7f);
        soundController.GetComponent<SoundController>().playSE (buttonClickSE);

    }
    private void closeWindowAfter(){
        screenFadeObj.SetActive(false);
    }

    public Sprite GetSprite(string fileName, string spriteName)
    {
        // Loads every sprite in the named Resources asset and returns the first whose name matches
        // exactly, or null when none does.
        var sprites = Resources.LoadAll<Sprite>(fileName);
        return System.Array.Find(sprites, (sprite) => sprite.name.Equals(spriteName));
    }
}
