/*
 * Keeps a small frame on the mini-map in step with the part of the map being edited. initScale
 * sizes the frame to the editable grid at the mini-map's scale and sets the limits its centre may
 * move within. setAreaPotision and the drag path convert between grid origin and frame position
 * with the same formula, so both must change together. OnDrag hands pointer data to moveRadarArea
 * on a 0.05 s delay; moveRadarArea smooths the motion, clamps the frame and pushes the new grid
 * origin to MapContentScript. switchRadarArea tweens the whole view between a docked state and an
 * enlarged one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RadarViewScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler {
    /// <summary>
    /// Indexes into allowSpriteNames and allowSprites; MAX is the length of both.
    /// </summary>
    const int SPRITE_ALLOW_DOWN = 0;
    const int SPRITE_ALLOW_UP = 1;
    const int SPRITE_ALLOW_MAX = 2;

    [SerializeField] GameObject radarAreaObj;
    [SerializeField] GameObject mapContentObj;
    [SerializeField] GameObject mapDataObj;
    [SerializeField] GameObject switchButton;
    [SerializeField] GameObject maskToolBoxObject;
    [SerializeField] public AudioClip radarOpenSE;
    [SerializeField] public AudioClip radarCloseSE;

    GameObject soundController;

    /// <summary>
    /// Limits of the frame's local position, symmetric about zero: initScale always sets min to the
    /// negation of max.
    /// </summary>
    Vector2 radarAreaMinPosition;
    Vector2 radarAreaMaxPosition;
    Vector2 lastPosition;
    Vector2 lastObjposition;
    PointerEventData pedData;
    /// <summary>
    /// Mini-map pixels per grid unit, the mini-map width divided by the map data width.
    /// </summary>
    float scaleRate;
    /// <summary>
    /// Mask width saved on opening and restored by the closing tween's completion callback.
    /// </summary>
    int maskToolBoxWidthSize;

    /// <summary>
    /// True when no delayed move is pending; OnDrag schedules a move only while this is set, so at
    /// most one move is queued.
    /// </summary>
    bool waitForPed = false;
    bool isMouseDown = false;
    /// <summary>
    /// Counts drag events up to a cap of 99999; a fast movement in moveRadarArea sets it straight
    /// to the cap.
    /// </summary>
    int dragCount;
    public bool mapIsUp = false;
    /// <summary>
    /// Last five movement deltas, newest at index 0, used for smoothing.
    /// </summary>
    Vector2[] positionGaps = new Vector2[5];

    int prevMX = -1;
    int prevMY = -1;

    string[] allowSpriteNames = {
        "Images/btn_radar_down",
        "Images/btn_radar_up"
    };
    Sprite[] allowSprites = new Sprite[SPRITE_ALLOW_MAX];

    // Use this for initialization
    void Start() {

        soundController = GameObject.Find("SoundController");

        // 画像の読み込み
        for (int i = 0; i < SPRITE_ALLOW_MAX; i++) {
            allowSprites[i] = Resources.Load(allowSpriteNames[i], typeof(Sprite)) as Sprite;
        }

        initScale(false);
        radarAreaObj.transform.localPosition = new Vector3(radarAreaMinPosition.x, radarAreaMinPosition.y, 0);

        setAreaPotision(mapContentObj.GetComponent<MapContentScript>().baseX,
                mapContentObj.GetComponent<MapContentScript>().baseY
                );
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Must run before setAreaPotision or any drag, because both read scaleRate and the limits.
    /// With menuopen the narrower edit width is used. Example: a mini-map 200 wide and a map 400
    /// wide give scaleRate 0.5; an edit width of 100 scales to 50, so max x is (200 - 50) / 2 = 75
    /// and min x is -75.
    /// </summary>
    public void initScale(bool menuopen) {

        // レーダー大きさ計算
        float radarAreaWidth = gameObject.GetComponent<RectTransform>().rect.width;
        float radarAreaHeight = gameObject.GetComponent<RectTransform>().rect.height;
        int editWidth = MapContentScript.nowMapEditGridWidthMenu;
        int editHeight = MapContentScript.nowMapEditGridHeight;
        scaleRate = radarAreaWidth / mapDataObj.GetComponent<MapDataScript>().width;
        if (menuopen == false) {
            editWidth = MapContentScript.nowMapEditGridWidth;
        }

        // レーダーアローを編集可能範囲の大きさにリサイズ
        RectTransform rt = radarAreaObj.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(editWidth, editHeight);

        // レーダーアローを編集可能範囲scaleに合わせて表示する
        radarAreaObj.transform.localScale = new Vector3(scaleRate, scaleRate, 1);

        // 最大値、最小値たち
        radarAreaMaxPosition = new Vector2((radarAreaWidth - (editWidth * scaleRate)) / 2, (radarAreaHeight - (editHeight * scaleRate)) / 2);
        radarAreaMinPosition = new Vector2(radarAreaMaxPosition.x * -1, radarAreaMaxPosition.y * -1);
    }

    // 縮尺変更
    public void changeScale(bool menuopen) {

        // 大きさ計算
        initScale(menuopen);

        // 場所の調整
        float px = radarAreaObj.transform.localPosition.x;
        float py = radarAreaObj.transform.localPosition.y;
        // Clamp into the new limits; the max test runs last, so if the scaled edit area is wider
        // than the mini-map, which makes max lower than min, max wins.
        if (radarAreaObj.transform.localPosition.x < radarAreaMinPosition.x) {
            px = radarAreaMinPosition.x;
        }
        if (radarAreaObj.transform.localPosition.x >= radarAreaMaxPosition.x) {
            px = radarAreaMaxPosition.x;
        }

        if (radarAreaObj.transform.localPosition.y < radarAreaMinPosition.y) {
            py = radarAreaMinPosition.y;
        }
        if (radarAreaObj.transform.localPosition.y >= radarAreaMaxPosition.y) {
            py = radarAreaMaxPosition.y;
        }

        radarAreaObj.transform.localPosition = new Vector3(px, py, 0);

        // 編集マップ位置調整
        int mapx = (int)((px + radarAreaMaxPosition.x) / scaleRate);
        int mapy = (int)((py + radarAreaMaxPosition.y) / scaleRate);

        MapContentScript mcs = mapContentObj.GetComponent<MapContentScript>();
        mcs.setBasePosition(mapx, mapy);
    }

    /// <summary>
    /// Places the frame for grid origin (x, y) at x * scaleRate - max, so grid 0 lands on the min
    /// limit.
    /// </summary>
    public void setAreaPotision(int x, int y) {
        float px = x * scaleRate - radarAreaMaxPosition.x;
        float py = y * scaleRate - radarAreaMaxPosition.y;

        radarAreaObj.transform.localPosition = new Vector3(px, py, 0);
    }

    // レーダーエリア移動
    void moveRadarArea() {

        if (isMouseDown == false)
            return;

        // Shift the history so the new delta takes index 0 and the oldest drops off.
        for (int i = 4; i > 0; --i) {
            positionGaps[i] = positionGaps[i - 1];
        }
        positionGaps[0] = new Vector2(pedData.position.x - lastPosition.x, pedData.position.y - lastPosition.y);

        Vector2 dragStep = Vector2.zero;
        for (int i = 0; i < 5; ++i) {
            dragStep.x += positionGaps[i].x;
            dragStep.y += positionGaps[i].y;
        }
        // The five-delta sum is divided by 10, so each step is half the recent average: deltas of
        // 4 on every sample give 20 / 10 = 2.
        dragStep = new Vector2(dragStep.x / 10, dragStep.y / 10);
        lastPosition = new Vector2(pedData.position.x, pedData.position.y);


        // Gain is picked by speed: 1.2 when either axis exceeds 7, then 1, 0.8 and 0.6 once both
        // axes fall below 7, 5 and 2. The y gain always copies the x gain.
        float modx = 1.2f;
        float mody = 1.2f;

        if (Mathf.Abs(dragStep.x) > 7 || Mathf.Abs(dragStep.y) > 7) {
            dragCount = 99999;
        }
        if (Mathf.Abs(dragStep.x) < 7 && Mathf.Abs(dragStep.y) < 7) {
            modx = 1;
        }
        if (Mathf.Abs(dragStep.x) < 5 && Mathf.Abs(dragStep.y) < 5) {
            modx = 0.8f;
        }
        if (Mathf.Abs(dragStep.x) < 2 && Mathf.Abs(dragStep.y) < 2) {
            modx = 0.6f;
        }

        mody = modx * 1;
        // Dividing by the view's own scale turns screen movement into the frame's local units, so
        // the frame follows the pointer whether the view is docked at 1.4 or enlarged to 3.9.
        Vector3 changePosition = new Vector3(
            radarAreaObj.transform.localPosition.x + (dragStep.x * modx) / gameObject.transform.localScale.x,
            radarAreaObj.transform.localPosition.y + (dragStep.y * mody) / gameObject.transform.localScale.y,
            0);

        if (changePosition.x < radarAreaMinPosition.x) {
            changePosition.x = radarAreaMinPosition.x;
        }
        if (changePosition.y < radarAreaMinPosition.y) {
            changePosition.y = radarAreaMinPosition.y;
        }

        if (changePosition.x > radarAreaMaxPosition.x) {
            changePosition.x = radarAreaMaxPosition.x;
        }
        if (changePosition.y > radarAreaMaxPosition.y) {
            changePosition.y = radarAreaMaxPosition.y;
        }

        radarAreaObj.transform.localPosition = new Vector3(changePosition.x, changePosition.y, 0);

        int mapx = (int)((changePosition.x + radarAreaMaxPosition.x) / scaleRate);
        int mapy = (int)((changePosition.y + radarAreaMaxPosition.y) / scaleRate);

        MapContentScript mcs = mapContentObj.GetComponent<MapContentScript>();
        // Compared with the old origin before setBasePosition; afterwards both would be equal and
        // no scroll button would animate.
        if (mcs.baseX < mapx) {
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_RIGHT);
        }
        if (mcs.baseX > mapx) {
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_LEFT);
        }
        if (mcs.baseY < mapy) {
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_UP);
        }
        if (mcs.baseY > mapy) {
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_DOWN);
        }

        mcs.setBasePosition(mapx, mapy);

        // Re-arms OnDrag so the next drag event schedules another move.
        waitForPed = true;
    }

    /// <summary>
    /// Toggles between the enlarged and docked states; ToolBarScript.ClickMenu calls it to dock the
    /// view when the menu closes.
    /// </summary>
    public void switchRadarArea() {

        if (mapIsUp == false) {

            mapIsUp = true;
            soundController.GetComponent<SoundController>().playSE(radarOpenSE);
            switchButton.GetComponent<Image>().sprite = allowSprites[SPRITE_ALLOW_DOWN];
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "x", 290f, "y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack));
            iTween.ScaleTo(gameObject, iTween.Hash("x", 3.9f, "y", 3.9f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack));

            RectTransform rt = (RectTransform)maskToolBoxObject.transform;
            // Save the width before widening it tenfold; the close branch restores it only after
            // its tween ends.
            maskToolBoxWidthSize = (int)rt.sizeDelta.x;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x * 10f, rt.sizeDelta.y);
        }
        else {

            mapIsUp = false;
            soundController.GetComponent<SoundController>().playSE(radarCloseSE);
            switchButton.GetComponent<Image>().sprite = allowSprites[SPRITE_ALLOW_UP];
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "x", 2f, "y", -201f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack));
            iTween.ScaleTo(gameObject, iTween.Hash("x", 1.4f, "y", 1.4f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack, "oncomplete", "switchRadarArea_itweenCallBack00", "oncompletetarget", gameObject));
        }
    }
    /// <summary>
    /// Runs when the closing scale tween completes and restores the mask width saved on opening.
    /// </summary>
    public void switchRadarArea_itweenCallBack00() {
        RectTransform rt = (RectTransform)maskToolBoxObject.transform;
        rt.sizeDelta = new Vector2(maskToolBoxWidthSize, rt.sizeDelta.y);
    }

    public void OnPointerClick(PointerEventData ped) {
    }

    public void OnBeginDrag(PointerEventData ped) {
        lastPosition = ped.position;
        System.Array.Clear(positionGaps, 0, positionGaps.Length);
        waitForPed = true;
        isMouseDown = true;
        dragCount = 0;
    }

    public void OnDrag(PointerEventData ped) {

        if (dragCount < 99999) {
            dragCount += 1;
        }

        if (waitForPed) {
            pedData = ped;
            // Drag events that arrive during the 0.05 s wait only raise dragCount.
            Invoke("moveRadarArea", 0.05f);
            waitForPed = false;
        }
    }

    public void OnEndDrag(PointerEventData ped) {
        isMouseDown = false;
    }

}
