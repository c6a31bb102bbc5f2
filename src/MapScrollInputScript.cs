/*
 * Turns the mouse wheel, held WASD keys and pointer drags into single-step calls to the map
 * content's mapScroll, most paired with scrollButtonAnim. Update polls the wheel and keyboard
 * every frame, while the drag handlers react to drag events. Both paths only call into
 * MapContentScript, which does the moving. Key repeats speed up the longer keys stay held, and
 * drags scroll only when the pointer moves past a threshold between events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapScrollInputScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler{
    /// <summary>
    /// Pixels of pointer movement between two drag events needed for one step. Twice this amount
    /// adds a second step.
    /// </summary>
    private const int SCROLLSTARTPOWER = 6;//スクロール開始移動量
    //キーボードスクロールでの加速情報
    private float[] KEYSCROLLWAIT = new float[]{0.1f, 0.03f,0.01f};
    /// <summary>
    /// Steps per speed level. The count is capped at 3*5-1 = 14, so the index stays inside the
    /// array.
    /// </summary>
    private const int KEYWAITDISABLECOUNT = 5;

    //マップの移動用オブジェクト
    [SerializeField]
    private GameObject mapContentObject;

    //マップ
    private MapContentScript mcs;
    
    /// <summary>
    /// Pointer position at the previous drag event, not at the start of the drag.
    /// </summary>
    private Vector2 prevPosition;
    private float keyPrevTime;//キーボード入力時の前回移動時間
    private int keyAccelerationCount;


    void Start() {
        //自分を画面全体と同じサイズにする。こうしないとドラッグ時のスクロールが画面の一部だけになってしまう
        ((RectTransform)transform).sizeDelta = new Vector2(0, 0);

        //情報
        keyPrevTime = 0;
        keyAccelerationCount = 0;

        //マップのスクリプト取得
        mcs = mapContentObject.GetComponent<MapContentScript>();
    }

    void Update() {
        MouseScroll();
        KeyScroll();
    }

    //マウスのスクロールに対して、スクロール移動を行う
    void MouseScroll() {
        // One step per frame on each axis, whatever the wheel amount.
        float mouseScrollDeltaX = Input.mouseScrollDelta.x;
        float mouseScrollDeltaY = Input.mouseScrollDelta.y;

        // With Shift held, the vertical wheel scrolls horizontally and the horizontal wheel is
        // ignored.
        if (Input.GetKey(KeyCode.LeftShift)) {
            //SHIFTに付けると左右スクロールだけになる。
            if (mouseScrollDeltaY > 0) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_LEFT);
                mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_LEFT);
            } else if (mouseScrollDeltaY < 0) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_RIGHT);
                mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_RIGHT);
            }
        } else {
            if (mouseScrollDeltaY > 0) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_UP);
                mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_UP);
            } else if (mouseScrollDeltaY < 0) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_DOWN);
                mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_DOWN);
            }
            // A negative horizontal wheel value scrolls right and a positive one scrolls left.
            if (mouseScrollDeltaX < 0) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_RIGHT);
                mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_RIGHT);
            } else if (mouseScrollDeltaX > 0) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_LEFT);
                mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_LEFT);
            }
        }
    }

    //WASD入力 -------------------------------       //キーボード連続にて加速処理を行う
    void KeyScroll() {
        //キーボードが離された時にスクロールリストをリセット
        if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.D)) {
            // Releasing any WASD key restarts acceleration and zeroes the time, so the next step
            // comes at once.
            keyAccelerationCount = 0;
            keyPrevTime = 0;
        }

        //経過時間を取得
        float diffSinceTime = Time.realtimeSinceStartup - keyPrevTime;

        //待ち時間に達していなければ処理を行わない
        if (KEYSCROLLWAIT[keyAccelerationCount / KEYWAITDISABLECOUNT] > diffSinceTime) {
            return;
        }

        // Vertical and horizontal keys are checked separately, so a diagonal scrolls both ways and
        // advances the count by two. W wins over S, and A over D.
        if (Input.GetKey(KeyCode.W)) {
            keyAccelerationCount++;
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_UP);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_UP);
        } else if (Input.GetKey(KeyCode.S)) {
            keyAccelerationCount++;
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_DOWN);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_DOWN);
        }

        if (Input.GetKey(KeyCode.A)) {
            keyAccelerationCount++;
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_LEFT);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_LEFT);
        } else if (Input.GetKey(KeyCode.D)) {
            keyAccelerationCount++;
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_RIGHT);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_RIGHT);
        }

        //リストオーバーでリストの最後を指すようにしておく処理
        if(keyAccelerationCount >= KEYSCROLLWAIT.Length * KEYWAITDISABLECOUNT) {
            keyAccelerationCount = KEYSCROLLWAIT.Length * KEYWAITDISABLECOUNT - 1;
        }
        // Stamped whenever the wait has passed, even with no key held, so a first press can wait
        // up to 0.1 s.
        keyPrevTime = Time.realtimeSinceStartup;
    }

    //-------- ここから画面ドラッグ用
    public void OnBeginDrag(PointerEventData ped) {
        prevPosition = ped.position;
    }

    public void OnDrag(PointerEventData ped) {
        // prevPosition is updated on every event, even below the threshold. So only movement of
        // more than 6 pixels per event scrolls.
        Vector2 diff = ped.position - prevPosition;

        //横
        if (diff.x > SCROLLSTARTPOWER) {
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_LEFT);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_LEFT);
            if (diff.x > SCROLLSTARTPOWER * 2) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_LEFT);
            }
        } else if (diff.x < -SCROLLSTARTPOWER) {
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_RIGHT);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_RIGHT);
            if (diff.x < -SCROLLSTARTPOWER * 2) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_RIGHT);
            }
        }

        //縦
        if (diff.y > SCROLLSTARTPOWER) {
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_DOWN);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_DOWN);
            if (diff.y > SCROLLSTARTPOWER * 2) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_DOWN);
            }
        } else if (diff.y < -SCROLLSTARTPOWER) {
            mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_UP);
            mcs.scrollButtonAnim(MapContentScript.SCROLL_DIR.DIR_UP);
            if (diff.y < -SCROLLSTARTPOWER * 2) {
                mcs.mapScroll(MapContentScript.SCROLL_DIR.DIR_UP);
            }
        }

        //取得値の保存
        prevPosition = ped.position;
    }

    public void OnEndDrag(PointerEventData ped) {
        //再取得
        prevPosition = ped.position;
    }
}
