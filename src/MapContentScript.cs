/*
 * Drives the editing grid of a map editor. It builds a fixed pool of cell objects sized for the
 * largest zoom. Every frame it copies the window of map data that starts at baseX/baseY into the
 * visible cells, applies any pending zoom change and shows or hides the four scroll buttons.
 * Placing a part goes through setMapPartsNo, which writes through MapDataScript, repairs
 * multi-cell groups, horizontal 65–67 runs and surface cells, records the touched cell for the
 * property window's later setProperty callback, and sets the edge auto-scroll direction. Start
 * must run first because it allocates the cell arrays and fetches the ToolBarScript that most
 * methods use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マップエディタのエディット部分のスプリクト
/// </summary>
public class MapContentScript : MonoBehaviour {
	
	// マップ情報
	[SerializeField] private GameObject mapScrollViewObj;
	[SerializeField] private GameObject mapBlockPrefab;					// マップブロックのprefab
	[SerializeField] private GameObject mapDataObj;						// マップ配置データ
	[SerializeField] private GameObject partsContentObj;				// マップ描画領域
	[SerializeField] private GameObject miniMapObj;						// ミニマップ領域
	[SerializeField] private GameObject radarViewObj;					// レーダー領域
	[SerializeField] private GameObject propatyWindowlObj;				// プロパティウィンドウ領域
	[SerializeField] private GameObject scrollButtonUpObj;				// スクロールボタン領域
	[SerializeField] private GameObject scrollButtonRightObj;			// スクロールボタン領域
	[SerializeField] private GameObject scrollButtonDownObj;			// スクロールボタン領域
	[SerializeField] private GameObject scrollButtonLeftObj;			// スクロールボタン領域
	[SerializeField] private GameObject mapFrameUpObj;					// マップ外枠
	[SerializeField] private GameObject mapFrameRightObj;				// マップ外枠
	[SerializeField] private GameObject mapFrameDownObj;				// マップ外枠
	[SerializeField] private GameObject mapFrameLeftObj;				// マップ外枠
	[SerializeField] private GameObject mapScrollPanelObject;			// マップスクロールパネル領域
	[SerializeField] private GameObject tweenDmyObject;					// tween pos制御領域
	[SerializeField] private GameObject toolBarObj;						// ToolBar制御領域
	[SerializeField] private GameObject shotMarkPrefab;					// shot mark prefab
	/// <summary>
	/// A public 64-slot sprite array that is assigned in the Inspector and that no method in this
	/// class reads.
	/// </summary>
	[SerializeField] 
	public Sprite[] propertyIconArrow = new Sprite[64];

	// 音ファイル
	[SerializeField] public AudioClip mapScrollSE;						// マップスクロールSE
	[SerializeField] public AudioClip partsPutSE;						// マップ配置SE

	// タッチ状態
	public bool isMouseDown;											// タッチ中
	/// <summary>
	/// Set only by code outside this class. When it is true, setMapPartsNo(x,y) writes part 0
	/// instead of the selected part. resetMouseDown clears it.
	/// </summary>
	public bool isDeleteModeOn;											// ダブルタッチ削除中

	// スケール変更
	public bool scaleChange;

	// スケール倍率
	private int MAP_SCALE_MAX = 3;										// スケールが取れる数
	/// <summary>
	/// The base grid counts are multiplied by MAP_SCALERATE[nowScale] to get editable cells: at
	/// scale 1 that is 15×9, or 10×9 with the menu open.
	/// </summary>
	private int EDIT_GRID_HEIGHT = 9;									// マップマス高さ数
	private int EDIT_GRID_WIDTH = 15;									// マップマス幅数
	private int EDIT_GRID_WIDTH_MENU = 10;								// Menuが開いた状態のマップマス幅数
	private int SCROLLBUTTON_OFFSET = 20;								// スクロールボタンと表示領域の隙間

	// SoundController
	private GameObject soundController;

	// データサイズ
	public int MAPDATAWIDTH;											// マップデータ幅
	public int MAPDATAHEIGHT;											// マップデータ高さ

	// マップスケール状態をグローバル参照出来る用にする（シーン固有）
	public static int nowMapEditGridWidth;								// 編集可能マップ幅
	/// <summary>
	/// Once moveViewOut or changeScaleExec runs with the menu open, nowMapEditGridWidth holds the
	/// menu width, so it always means the width that is currently editable.
	/// </summary>
	public static int nowMapEditGridHeight;								// 編集可能マップ高さ
	public static int nowMapEditGridWidthMenu;							// 編集可能マップ幅（Menuが開いている状態）

	// マップパーツデータ
	private GameObject[,] mapBlock;										// MapBlockオブジェクト群
	private MapBlockScript[,] mapBlockScript;							// MapBlockのスクリプト群
	/// <summary>
	/// Indexed [kind, role]. Row 0 or 1 is chosen by surfaceCheck's kind. Column 0 is the number
	/// written on the top cell of a column, and column 1 is the number written on cells that have
	/// the same kind above them.
	/// </summary>
	private short[,] waterPartsNo = new short[,]{ { 95, 94 }, { 99, 98 } }; 	// 水面管理用(0:water surface,1:lava surface)

	// ToolBarのスクリプト
	private ToolBarScript tbs;
	
	// スケール毎の描画定数
	private int[] MAP_SCALERATE = new int[]{0, 1, 2, 4};				// 座標変換用
	private float[] MAP_GRID_DRAW_SCALE = new float[]{1.0f, 1.0f, 0.5f, 0.25f};
	/// <summary>
	/// Each cell's pixel pitch is 70 times its draw scale. The start offsets are half a pitch, so
	/// cell (x,y) is centred at START + SIZE*x. At scale 1, cell (2,3) sits at (175, 245).
	/// </summary>
	private float[] MAP_GRID_DRAW_SIZE = new float[]{70.0f, 70.0f, 35.0f, 17.5f};
	private float[] MAP_GRID_DRAW_START_X = new float[]{35.0f, 35.0f, 17.5f, 8.75f};
	private float[] MAP_GRID_DRAW_START_Y = new float[]{35.0f, 35.0f, 17.5f, 8.75f};

	// tween用
	private float defaultViewX;												// 大元のX
	/// <summary>
	/// Both values are read once in initMapViewSize. moveViewOut shifts the view by menuBoxWidth,
	/// and moveViewIn returns it to defaultViewX.
	/// </summary>
	private float menuBoxWidth;												// メニューボックスオブジェクトの横幅

	// 描画状態保存用
	public int baseX;														// 描画起点X座標
	/// <summary>
	/// The map-data coordinate shown by cell (0,0). Cell (x,y) displays data at (baseX+x, baseY+y).
	/// </summary>
	public int baseY;														// 描画起点Y座標

	/// <summary>
	/// Auto-scroll direction. UP increases baseY and RIGHT increases baseX, so grid y grows upward
	/// on screen.
	/// </summary>
	public enum SCROLL_DIR
	{
		DIR_NONE,
		DIR_UP,
		DIR_RIGHT,
		DIR_DOWN,
		DIR_LEFT,
	};
	
	private int outToolBoxBaseX;											// 0にも-1にもなる可能性があるのでメニュー解除時のX保存

	/// <summary>
	/// The cell, relative to the view, that the last setMapPartsNo call touched. Comparing the next
	/// touch with it tells whether the drag ran straight into an edge. mapAutoScroll also uses it
	/// to address that cell.
	/// </summary>
	private int preX;														// 直前に呼ばれたマス目X
	private int preY;														// 直前に呼ばれたマス目Y
	/// <summary>
	/// Saved at placement so that setProperty, which the property window calls later, knows which
	/// cell to change. It stays relative to the view, so baseX/baseY are added back at that time.
	/// </summary>
	private int processX;													// 現在処理途中のマス目X
	private int processY;													// 現在処理途中のマス目Y
	/// <summary>
	/// Many scroll steps can set this flag within one polling tick. playMapScrollSE then plays the
	/// sound once and clears the flag.
	/// </summary>
	private bool needPlayScrollSE;											// スクロールSE再生待ちフラグ

	private int nowScale;													// スケール倍率

	public SCROLL_DIR scrollDir;											// マップオートスクロール方向

	// マップスケールゲッター
	public int getNowScale()
	{
		return nowScale;
	}

	// スケール係数ゲッター
	public float getGridScale()
	{
		return MAP_GRID_DRAW_SCALE[nowScale];
	}

	/// <summary>
	/// 起動
	/// </summary>
	void Start () {

		// データサイズをセット
		MAPDATAWIDTH = mapDataObj.GetComponent<MapDataScript>().width;
		MAPDATAHEIGHT = mapDataObj.GetComponent<MapDataScript>().height;

		// 最小スケール変更
		initGridScale();

		// マップ表示サイズ初期化
		initMapViewSize();

		// scroll button 配置初期化
		updateScrollButtonPosition();

		// スケール倍率設定
		nowScale = 1;

		// 編集可能マップ幅設定
		nowMapEditGridWidth = EDIT_GRID_WIDTH * MAP_SCALERATE[nowScale];

		// 編集可能マップ幅(Menu表示状態)設定
		nowMapEditGridWidthMenu = EDIT_GRID_WIDTH_MENU * MAP_SCALERATE[nowScale];

		// 編集可能マップ高設定
		nowMapEditGridHeight = EDIT_GRID_HEIGHT * MAP_SCALERATE[nowScale];

		// マップブロック領域の動的確保
		mapBlock = new GameObject[EDIT_GRID_WIDTH* MAP_SCALERATE[MAP_SCALE_MAX-1], EDIT_GRID_HEIGHT* MAP_SCALERATE[MAP_SCALE_MAX-1]];
		mapBlockScript = new MapBlockScript[EDIT_GRID_WIDTH* MAP_SCALERATE[MAP_SCALE_MAX-1], EDIT_GRID_HEIGHT* MAP_SCALERATE[MAP_SCALE_MAX-1]];

		// SoundContoller取得
		soundController = GameObject.Find("SoundController"); 

		// 起動した時の描画起点座標をpreferenceから取りだして保持する
		baseX = PlayerPrefs.GetInt("BASE_X");
		baseY = PlayerPrefs.GetInt("BASE_Y");

		// ブロック毎のサイズ計算は描画起点湯座標を使って行っているので先に論理チェックを行う
		// 幅表示出来る範囲を超えている
		if(baseX + nowMapEditGridWidth >= MAPDATAWIDTH)
		{
			baseX = MAPDATAWIDTH - nowMapEditGridWidth;
		}

		// 高さ表示出来る範囲を超えている
		if(baseY + nowMapEditGridHeight >= MAPDATAHEIGHT)
		{
			baseY = MAPDATAHEIGHT - nowMapEditGridHeight;
		}

		// マウスのオートスクロールを行うために使う
		preX = baseX;
		preY = baseY;

		// マップブロックの一斉描画
		makeMapGrid();

		// マップスクロールSE再生
		playMapScrollSE();

		// Fetched after makeMapGrid. Update and every handler that calls tbs depend on this
		// assignment.
		tbs = toolBarObj.GetComponent<ToolBarScript>();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		// 画面更新
		changeScaleExec ();
		updateMapGrid();
		updateScrollButton();
	}

	/// <summary>
	/// マップデータサイズにより画面描画を拡大するか判定
	/// </summary>
	private void initGridScale()
	{
		int x = EDIT_GRID_WIDTH * MAP_SCALERATE[MAP_SCALE_MAX-1];
		int y = EDIT_GRID_HEIGHT * MAP_SCALERATE[MAP_SCALE_MAX-1];

		float mapDataWidthRate = (float) MAPDATAWIDTH / (float) x;
		float mapDataHeightRate = (float) MAPDATAHEIGHT / (float) y;

		// 現在の最大スケールより小さい場合、専用のスケールで拡大
		if(mapDataWidthRate < 1 || mapDataHeightRate < 1)
		{
			MAP_SCALERATE[MAP_SCALE_MAX-1] = 3;
			MAP_GRID_DRAW_SCALE[MAP_SCALE_MAX-1] = 1/3.0f;
			MAP_GRID_DRAW_SIZE[MAP_SCALE_MAX-1] = 70.0f / 3;
			MAP_GRID_DRAW_START_X[MAP_SCALE_MAX-1] = 35.0f / 3;
			MAP_GRID_DRAW_START_Y[MAP_SCALE_MAX-1] = 35.0f / 3;
		}
	}

	/// <summary>
	/// マップグリッドを表示更新
	/// </summary>
	private void updateMapGrid()
	{
		MapDataScript mapDataScript = mapDataObj.GetComponent<MapDataScript>();

		// 描画回数をスケールに応じて決定
		int drawWidth = nowMapEditGridWidth;
		// With the menu open, fewer columns are refreshed. Cells to the right of that width keep
		// whatever values they were last given.
		if(tbs.IsMenuOpen())
		{
			drawWidth = nowMapEditGridWidthMenu;
		}

		for (int x = 0; x < drawWidth; x++) 
		{
			for (int y = 0; y < nowMapEditGridHeight; y++) 
			{
				// There is no bounds check here, so MapDataScript must handle any coordinates that
				// baseX/baseY plus the window size can reach.
				mapBlockScript[x, y].partsNo = mapDataScript.getMapData(baseX + x, baseY + y);
				mapBlockScript[x, y].propertyNo = mapDataScript.getPropertyData(baseX + x, baseY + y);
			}
		}

	}

	/// <summary>
	/// マップブロックを作成しスクローラ領域にセットする
	/// </summary>
	private void makeMapGrid()
	{
		PartsContentScript partsContentScript = partsContentObj.GetComponent<PartsContentScript>();

		for (int x = 0; x < mapBlock.GetLength(0); x++) 
		{
			// Rows are created from the highest y down, so cells with lower y become later
			// siblings under this transform.
			for (int y = mapBlock.GetLength(1)-1; y >= 0; y--) 
			{
				mapBlock[x, y] = (GameObject)Instantiate(mapBlockPrefab);
				mapBlockScript[x, y] = mapBlock[x, y].GetComponent<MapBlockScript>();
				mapBlockScript[x, y].partsNo = 0;
				// A property of -1 means no property. setMapPartsNo and resetProperty use the same
				// value.
				mapBlockScript[x, y].propertyNo = -1;
				mapBlockScript[x, y].x = x;
				mapBlockScript[x, y].y = y;
				mapBlockScript[x, y].pcs = partsContentScript;
				mapBlock[x, y].transform.SetParent(this.transform, false);
				mapBlock[x, y].transform.localScale = new Vector3(MAP_GRID_DRAW_SCALE[nowScale],MAP_GRID_DRAW_SCALE[nowScale],1);
				mapBlock[x, y].transform.localPosition = new Vector3(MAP_GRID_DRAW_START_X[nowScale] + (MAP_GRID_DRAW_SIZE[nowScale] * x),MAP_GRID_DRAW_START_Y[nowScale] + (MAP_GRID_DRAW_SIZE[nowScale] * y),0);
				mapBlock[x, y].name = string.Format("mb_{0:D2}x{1:D2}", x, y);

				mapBlock[x, y].SetActive (true);
			}
		}
	}

	/// <summary>
	/// マップ表示領域を初期化
	/// </summary>
	private void initMapViewSize()
	{
		RectTransform rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー
		rt.sizeDelta= new Vector2(EDIT_GRID_WIDTH * MAP_GRID_DRAW_SIZE[0],EDIT_GRID_HEIGHT * MAP_GRID_DRAW_SIZE[0]);
		defaultViewX = rt.anchoredPosition.x;

		// メニュー横幅取得
		rt = (RectTransform)GameObject.Find("PanelToolBox").transform;	// メニューボックス横幅
		menuBoxWidth = rt.sizeDelta.x;	// メニューボックス横幅

		// 位置設定
		rt = (RectTransform)mapFrameUpObj.transform;	// マップ外枠上端
		rt.sizeDelta = new Vector2(EDIT_GRID_WIDTH*MAP_GRID_DRAW_SIZE[0],rt.sizeDelta.y);
		rt.anchoredPosition = new Vector2(rt.anchoredPosition.x,EDIT_GRID_HEIGHT*MAP_GRID_DRAW_SIZE[0]/2 - 1);
		
		rt = (RectTransform)mapFrameDownObj.transform;	// マップ外枠下端
		rt.sizeDelta = new Vector2(EDIT_GRID_WIDTH*MAP_GRID_DRAW_SIZE[0],rt.sizeDelta.y);
		rt.anchoredPosition = new Vector2(rt.anchoredPosition.x,-EDIT_GRID_HEIGHT*MAP_GRID_DRAW_SIZE[0]/2 + 1);

		rt = (RectTransform)mapFrameLeftObj.transform;	// マップ外枠左端
		rt.anchoredPosition = new Vector2(1,rt.anchoredPosition.y);
		rt.sizeDelta = new Vector2(rt.sizeDelta.x,EDIT_GRID_HEIGHT*MAP_GRID_DRAW_SIZE[0]);

		rt = (RectTransform)mapFrameRightObj.transform;	// マップ外枠右端
		rt.anchoredPosition = new Vector2(EDIT_GRID_WIDTH*MAP_GRID_DRAW_SIZE[0] - 1,rt.anchoredPosition.y);
		rt.sizeDelta = new Vector2(rt.sizeDelta.x,EDIT_GRID_HEIGHT*MAP_GRID_DRAW_SIZE[0]);
	}

	/// <summary>
	/// スクロールボタンの配置を更新するための関数
	/// </summary>
	private void updateScrollButtonPosition()
	{
		RectTransform rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー
		RectTransform scrollRt = (RectTransform)scrollButtonUpObj.transform;	// スクロールボタン
		scrollRt.anchoredPosition = new Vector2(rt.anchoredPosition.x + rt.sizeDelta.x / 2,rt.anchoredPosition.y + rt.sizeDelta.y / 2 + SCROLLBUTTON_OFFSET);
		scrollRt = (RectTransform)scrollButtonDownObj.transform;	// スクロールボタン
		scrollRt.anchoredPosition = new Vector2(rt.anchoredPosition.x + rt.sizeDelta.x / 2,rt.anchoredPosition.y - rt.sizeDelta.y / 2 - SCROLLBUTTON_OFFSET);
		scrollRt = (RectTransform)scrollButtonLeftObj.transform;	// スクロールボタン
		scrollRt.anchoredPosition = new Vector2(rt.anchoredPosition.x - SCROLLBUTTON_OFFSET,rt.anchoredPosition.y );
		scrollRt = (RectTransform)scrollButtonRightObj.transform;	// スクロールボタン
		scrollRt.anchoredPosition = new Vector2(rt.anchoredPosition.x + rt.sizeDelta.x + SCROLLBUTTON_OFFSET,rt.anchoredPosition.y );
	}

	/// <summary>
	/// スクロール状態を変更する
	/// </summary>
	public void changeScrollMode(bool isScroll)
	{
		if(isScroll)
		{
			RectTransform rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー
			RectTransform rtPanel = (RectTransform)mapScrollPanelObject.transform;	// スクロールパネル
			rtPanel.sizeDelta = rt.sizeDelta;
		}
		else
		{
			RectTransform rtPanel = (RectTransform)mapScrollPanelObject.transform;	// スクロールパネル
			rtPanel.sizeDelta = new Vector2(0,0);
		}

	}

	/// <summary>
	/// マップ画面の表示スケールを変更
	/// </summary>
	public void changeScale()
	{
		scaleChange = true;
	}

	/// <summary>
	/// 更新処理で処理する
	/// </summary>
	public void changeScaleExec()
	{
		if(!scaleChange)
		{
			return;
		}

		nowScale += 1;
		if(nowScale >= MAP_SCALE_MAX)
		{
			nowScale = 1;
		}

		// 編集可能マップ幅設定
		nowMapEditGridWidth = (tbs.IsMenuOpen() ? EDIT_GRID_WIDTH_MENU : EDIT_GRID_WIDTH) * MAP_SCALERATE[nowScale];

		// 編集可能マップ幅(Menu表示状態)設定
		nowMapEditGridWidthMenu = EDIT_GRID_WIDTH_MENU * MAP_SCALERATE[nowScale];

		// 編集可能マップ高設定
		nowMapEditGridHeight = EDIT_GRID_HEIGHT * MAP_SCALERATE[nowScale];

		for (int y = 0; y < mapBlock.GetLength(1); y++)
		{
			for (int x = 0; x < mapBlock.GetLength(0); x++) 
			{
				mapBlock[x, y].transform.localScale = new Vector3(MAP_GRID_DRAW_SCALE[nowScale],MAP_GRID_DRAW_SCALE[nowScale],1);
				mapBlock[x, y].transform.localPosition = new Vector3(MAP_GRID_DRAW_START_X[nowScale] + (MAP_GRID_DRAW_SIZE[nowScale] * x),MAP_GRID_DRAW_START_Y[nowScale] + (MAP_GRID_DRAW_SIZE[nowScale] * y),0);
				mapBlockScript[x, y].changeScale();
			}
		}

		// The flag is cleared before the radar and toolbar calls, so each request advances the
		// scale only once.
		scaleChange = false;

		// レーダー領域も更新
		radarViewObj.GetComponent<RadarViewScript>().changeScale(tbs.IsMenuOpen());

		// ツールバーのアイコンも変更
		tbs.scaleIconChange(nowScale);
	}

	/// <summary>
	/// マウスを押した時に呼ばれるイベント
	/// </summary>
	public void setMouseDown()
	{
		if(tbs.IsScroll())
		{
			return;
		}

		isMouseDown = true;

		CancelInvoke("mapAutoScroll");
		Invoke("mapAutoScroll", 0.5f);
	}

	/// <summary>
	/// マウスを離した時に呼ばれるイベント
	/// </summary>
	public void resetMouseDown()
	{
		// オートマッピングが掛かっていたら終わり
		if(tbs.IsScroll())
		{
			return;
		}

		isMouseDown = false;
		isDeleteModeOn = false;
		scrollDir = SCROLL_DIR.DIR_NONE;

		// A selected part that needs a property skips the save.
		short partsNo = partsContentObj.GetComponent<PartsContentScript>().getSelectedPartsNo();

		// プロパティの管理の必要なものはプロパティなしで当たり判定を保存出来ない
		if(mapDataObj.GetComponent<MapDataScript>().needProperty(partsNo))
		{
			return;
		}
		// The 0.1 s delay makes the save run after this handler returns.
		Invoke("autoSave",0.1f);
	}

	/// <summary>
	/// 左パネルが開いた時のアニメーション処理
	/// </summary>
	public void moveViewOut(float time)
	{
		// 左パネルで見えなくなる分移動
		iTween.MoveTo(mapScrollViewObj, iTween.Hash("islocal", true,"x", defaultViewX + menuBoxWidth, "y", 0f, "time", time,"easetype", iTween.EaseType.linear));

		// 表示領域の横幅設定
		RectTransform rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー

		// コンテンツサイズの初期化
		RectTransform rtTween = (RectTransform)tweenDmyObject.transform;	// tween pos制御領域
		rtTween.anchoredPosition = new Vector2(rt.sizeDelta.x,rtTween.anchoredPosition.y);

		// 見えなくなる分を表示領域から減らす
		// マップ編集領域の変更は、同じスケールで行われる
		iTween.MoveTo(tweenDmyObject, iTween.Hash("islocal", true,"x", EDIT_GRID_WIDTH_MENU* MAP_GRID_DRAW_SIZE[1], "y", 0f, "time", time,"easetype", iTween.EaseType.linear,
		                                          "onupdate", "moveViewSizeAnime", "onupdatetarget", this.gameObject, 
		                                          "oncomplete", "moveViewSizeAnime", "oncompletetarget", this.gameObject));

		// 編集可能グリッド変更
		nowMapEditGridWidth = EDIT_GRID_WIDTH_MENU * MAP_SCALERATE[nowScale];
		nowMapEditGridWidthMenu = EDIT_GRID_WIDTH_MENU * MAP_SCALERATE[nowScale];

		nowMapEditGridHeight = EDIT_GRID_HEIGHT * MAP_SCALERATE[nowScale];

		// レーダー領域も更新
		radarViewObj.GetComponent<RadarViewScript>().initScale(true);
		radarViewObj.GetComponent<RadarViewScript>().setAreaPotision(baseX,baseY);
	}

	/// <summary>
	/// 左パネル閉められた時のアニメーションを行う
	/// </summary>
	public void moveViewIn(float time)
	{
		// 表示領域の横幅設定
		RectTransform rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー
		// 左パネルで見えなくなる分移動
		iTween.MoveTo(mapScrollViewObj, iTween.Hash("islocal", true,"x", defaultViewX, "y", 0f, "time", time,"easetype", iTween.EaseType.linear));

		// コンテンツサイズの設定
		RectTransform rtTween = (RectTransform)tweenDmyObject.transform;	// tween pos制御領域
		rtTween.anchoredPosition = new Vector2(rt.sizeDelta.x,rtTween.anchoredPosition.y);

		// 見えなくなる分を表示領域から減らす
		iTween.MoveTo(tweenDmyObject, iTween.Hash("islocal", true,"x", EDIT_GRID_WIDTH*MAP_GRID_DRAW_SIZE[1], "y", 0f, "time", time,"easetype", iTween.EaseType.linear,
		                                          "onupdate", "moveViewSizeAnime", "onupdatetarget", this.gameObject, 
		                                          "oncomplete", "moveViewSizeAnime", "oncompletetarget", this.gameObject));

		// 編集可能グリッド変更
		nowMapEditGridWidth = EDIT_GRID_WIDTH * MAP_SCALERATE[nowScale];
		nowMapEditGridWidthMenu = EDIT_GRID_WIDTH_MENU * MAP_SCALERATE[nowScale];

		// 編集可能マップ高設定
		nowMapEditGridHeight = EDIT_GRID_HEIGHT * MAP_SCALERATE[nowScale];

		// 幅表示出来る範囲を超えている
		int drawX = baseX + nowMapEditGridWidth;
		if(MAPDATAWIDTH <= drawX)
		{
			baseX = MAPDATAWIDTH - nowMapEditGridWidth;
		}

		// レーダー領域も更新
		radarViewObj.GetComponent<RadarViewScript>().initScale(false);
		radarViewObj.GetComponent<RadarViewScript>().setAreaPotision(baseX,baseY);
	}

	/// <summary>
	/// 左パネルの表示更新、アニメーションの時呼ばれる
	/// </summary>
	public void moveViewSizeAnime()
	{
		// 表示領域の横幅再設定
		RectTransform rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー
		RectTransform rtTween = (RectTransform)tweenDmyObject.transform;	// tween pos制御領域
		rt.sizeDelta= new Vector2(rtTween.anchoredPosition.x,rt.sizeDelta.y);

		RectTransform rtFrame = (RectTransform)mapFrameRightObj.transform;	// マップ外枠右端
		rtFrame.anchoredPosition = new Vector2(rtTween.anchoredPosition.x - 1,rtFrame.anchoredPosition.y);

		// スクロールパネルのサイズ変更
		rt = (RectTransform)mapScrollViewObj.transform;	// スクロールビュー
		RectTransform rtPanel = (RectTransform)mapScrollPanelObject.transform;	// スクロールパネル
		if(tbs.IsScroll())
		{
			rtPanel.sizeDelta = rt.sizeDelta;
		}

		// スクロールボタンの表示もアニメーションに合わせて変更
		updateScrollButtonPosition();
	}

	/// <summary>
	/// スクロールボタンの表示更新
	/// </summary>
	private void updateScrollButton()
	{
		int drawWidth = nowMapEditGridWidth;
		if(tbs.IsMenuOpen())
		{
			drawWidth = nowMapEditGridWidthMenu;
		}

		// ボタン表示更新
		if(baseX > 0)
		{
			scrollButtonLeftObj.GetComponent<Image>().color = new Color(1,1,1,1.0f);
		}
		else
		{
			scrollButtonLeftObj.GetComponent<UGuiLongPress>().pressCancel();
			scrollButtonLeftObj.GetComponent<Image>().color = new Color(1,1,1,0);
		}

		if(baseY > 0)
		{
			scrollButtonDownObj.GetComponent<Image>().color = new Color(1,1,1,1.0f);
		}
		else
		{
			scrollButtonDownObj.GetComponent<UGuiLongPress>().pressCancel();
			scrollButtonDownObj.GetComponent<Image>().color = new Color(1,1,1,0);
		}

		if(baseX + drawWidth < MAPDATAWIDTH)
		{
			scrollButtonRightObj.GetComponent<Image>().color = new Color(1,1,1,1.0f);
		}
		else
		{
			scrollButtonRightObj.GetComponent<UGuiLongPress>().pressCancel();
			scrollButtonRightObj.GetComponent<Image>().color = new Color(1,1,1,0);
		}

		if(baseY + nowMapEditGridHeight < MAPDATAHEIGHT)
		{
			scrollButtonUpObj.GetComponent<Image>().color = new Color(1,1,1,1.0f);
		}
		else
		{
			scrollButtonUpObj.GetComponent<UGuiLongPress>().pressCancel();
			scrollButtonUpObj.GetComponent<Image>().color = new Color(1,1,1,0);
		}

	}

	/// <summary>
	/// 上方向スクロールボタンが押された時呼ばれるイベント
	/// </summary>
	public void pushScrollButtonUp()
	{
		mapScroll(SCROLL_DIR.DIR_UP);
		scrollButtonAnim(SCROLL_DIR.DIR_UP);
		needPlayScrollSE = true;
	}

	/// <summary>
	/// 右方向スクロールボタンが押された時呼ばれるイベント
	/// </summary>
	public void pushScrollButtonRight()
	{
		mapScroll(SCROLL_DIR.DIR_RIGHT);
		scrollButtonAnim(SCROLL_DIR.DIR_RIGHT);
		needPlayScrollSE = true;
	}

	/// <summary>
	/// 下方向スクロールボタンが押された時呼ばれるイベント
	/// </summary>
	public void pushScrollButtonDown()
	{
		mapScroll(SCROLL_DIR.DIR_DOWN);
		scrollButtonAnim(SCROLL_DIR.DIR_DOWN);
		needPlayScrollSE = true;
	}

	/// <summary>
	/// 左方向スクロールボタンが押された時呼ばれるイベント
	/// </summary>
	public void pushScrollButtonLeft()
	{
		mapScroll(SCROLL_DIR.DIR_LEFT);
		scrollButtonAnim(SCROLL_DIR.DIR_LEFT);
		needPlayScrollSE = true;
	}

	/// <summary>
	/// スクロールボタンのアニメーションを再生する
	/// </summary>
	/// <param name="dir">Dir.</param>
	public void scrollButtonAnim(SCROLL_DIR dir)
	{
		switch(dir)
		{
		case SCROLL_DIR.DIR_NONE:
			return;
		case SCROLL_DIR.DIR_UP:
			// 上方向スクロール
			iTween.ShakePosition(scrollButtonUpObj, iTween.Hash("y", 8, "time", 0.1f));
			needPlayScrollSE = true;
			break;
		case SCROLL_DIR.DIR_RIGHT:
			// 右方向スクロール
			iTween.ShakePosition(scrollButtonRightObj, iTween.Hash("x", 8, "time", 0.1f));
			needPlayScrollSE = true;
			break;
		case SCROLL_DIR.DIR_DOWN:
			iTween.ShakePosition(scrollButtonDownObj, iTween.Hash("y", -8, "time", 0.1f));
			needPlayScrollSE = true;
			break;
		case SCROLL_DIR.DIR_LEFT:
			// 左方向スクロール
			iTween.ShakePosition(scrollButtonLeftObj, iTween.Hash("x", -8, "time", 0.1f));
			needPlayScrollSE = true;
			break;
		}
	}

	/// <summary>
	/// Recomputes the property layer over the whole map and then writes the map data to file.
	/// </summary>
	private void autoSave()
	{
		mapDataObj.GetComponent<MapDataScript>().updatePropertyLayer(0,0,MAPDATAWIDTH,MAPDATAHEIGHT);
		mapDataObj.GetComponent<MapDataScript>().saveMapDataToFile();

	}

	/// <summary>
	/// マップのインライン位置にnullパーツ配置
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void setMapNullPartsNo(int x,int y)
	{
		setMapPartsNo(x,y,0);
	}

	/// <summary>
	/// マップのインライン位置に選択アイテムを配置
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void setMapPartsNo(int x,int y)
	{
		short partsNo = partsContentObj.GetComponent<PartsContentScript>().getSelectedPartsNo();

		if(isDeleteModeOn)
		{
			partsNo = 0;
		}

		setMapPartsNo(x,y,partsNo);
	}

	/// <summary>
	/// マップのインライン位置に指定パーツ配置
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="partsNo">Parts no.</param>
	private void setMapPartsNo(int x,int y,short partsNo)
	{
		// 配置時はSE
		soundController.GetComponent<SoundController>().playSE(partsPutSE);

		// パーツをセットする
		setParts(x+baseX,y+baseY,partsNo);

		// 選択したパーツはプロパティ無し指示する
		mapDataObj.GetComponent<MapDataScript>().setPropertyData(x+baseX,y+baseY,-1);

		// 履歴に存在しないなら登録
		if(!toolBarObj.GetComponent<ToolBarScript>().existHistory(partsNo))
		{
			partsContentObj.GetComponent<PartsContentScript>().addHistory(partsNo,false);
		}

		// 入力方向を確認
		// 直前のイベントから場所が変わっている場合、リセットする
		if(preX != x || preY != y)
		{
			scrollDir = SCROLL_DIR.DIR_NONE;
		}

		if(preX == x)
		{
			if(preY > y)
			{
				if(y == 0)
				{
					scrollDir = SCROLL_DIR.DIR_DOWN;
				}
			}
			else if(preY < y)
			{
				// With a height of 9, a drag from (4,5) up to (4,8) reaches the top row and sets
				// UP. A jump from (3,5) to (4,8) is not straight, so the direction stays NONE.
				if(y == (nowMapEditGridHeight - 1))
				{
					scrollDir = SCROLL_DIR.DIR_UP;
				}
			}
		}
		else if(preY == y)
		{
			if(preX > x)
			{
				if(x == 0)
				{
					scrollDir = SCROLL_DIR.DIR_LEFT;
				}
			}
			else if(preX < x)
			{
				if(x == (nowMapEditGridWidth - 1))
				{
					scrollDir = SCROLL_DIR.DIR_RIGHT;
				}
			}

		}

		// Updated only after the direction checks, because they compare the new cell with the
		// previous one.
		preX = x;
		preY = y;

		// 雲の表示形態の分岐
		cloudCheck(x + baseX,y + baseY);

		// 表面水面の再描画
		surfaceCheck(x + baseX,y + baseY,0);

		// 溶岩の表面描画
		surfaceCheck(x + baseX, y + baseY, 1);

		// プロパティウィンドウオープン
		processX = x;
		processY = y;

		openPropertyWindow(partsNo);
		
		// プロパティが不要ならAutoMapping （必要な場合はプロパティウィンドウから登録する）
		if(!mapDataObj.GetComponent<MapDataScript>().needProperty(partsNo))
		{
			// The recomputed area is the pool's size (for example 30×18) from baseX/baseY, which
			// is larger than the visible area at scale 1.
			mapDataObj.GetComponent<MapDataScript>().updatePropertyLayer(baseX,baseY,mapBlock.GetLength(0),mapBlock.GetLength(1));
		}
	}

	/// <summary>
	/// パーツを設置
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="partsNo">Parts no.</param>
	private void setSingleParts(int x,int y,short partsNo)
	{
		// データ更新
		mapDataObj.GetComponent<MapDataScript>().setMapData(baseX + x, baseY + y, partsNo);

		// ミニマップ表示更新
		miniMapObj.GetComponent<MiniMapScript>().setMiniMapBlock(baseX + x,baseY + y,partsNo);

		// パーツ表示更新
		// 描画ブロック外ならスキップ
		if(x >= 0 && x < mapBlock.GetLength(0) && y >= 0 && y < mapBlock.GetLength(1))
		{
			mapBlock[x,y].GetComponent<MapBlockScript>().displaySetAnimation();
		}
	}

	/// <summary>
	/// プロパティウィンドウ表示
	/// </summary>
	/// <param name="partsNo">Parts no.</param>
	private void openPropertyWindow(short partsNo)
	{
		propatyWindowlObj.GetComponent<PropatyWindowScript>().openWindow(partsNo);
	}

	/// <summary>
	/// プロパティの設定
	/// プロパティウィンドウのボタンが押された時に呼ばれる
	/// </summary>
	/// <param name="partsNo">Parts no.</param>
	/// <param name="propertyNo">Property no.</param>
	public void setProperty(short partsNo,short propertyNo)
	{
		switch(partsNo)
		{
		default:
			mapDataObj.GetComponent<MapDataScript>().setPropertyData(processX + baseX,processY + baseY,propertyNo);
			break;

		case 70:
		case 71:
		case 72:
		case 73:
		case 74:
		case 75:
		case 76:
		case 119:
			mapDataObj.GetComponent<MapDataScript>().setPropertyData(processX + baseX,processY + baseY,propertyNo);

			// The low 4 bits of the property are split into two values. For propertyNo 22:
			// 22%16=6, so wayPoint=1 and lineNo=2.
			int wayPoint = (propertyNo % 16) / 4;
			int lineNo = (propertyNo % 16) % 4; 

			mapDataObj.GetComponent<MapDataScript>().setMoveArea(processX + baseX,processY + baseY,wayPoint,lineNo);
			break;

		case 83:
			// プロパティに応じて弾丸表示
			int tx = baseX + processX;
			int ty = baseY + processY;

			// 画面端の場合配置を変更する
			int ptx = processX;
			int pty = processY;
			// These shifts mirror setParts case 83, keeping x-1 and x+1 inside the map. ptx/pty
			// move by the same amount, so the marker appears over the anchor's cell.
			if(tx == MAPDATAWIDTH-1)
			{
				tx--;
				ptx--;
			}
			if(ty == MAPDATAHEIGHT-1)
			{
				ty--;
				pty--;
			}
			if(tx == 0)
			{
				tx++;
				ptx++;
			}

			mapDataObj.GetComponent<MapDataScript>().setPropertyData(tx,ty,propertyNo);

			// 弾道エフェクト
			float moveValue = 0;
			switch(propertyNo)
			{
			case 68:
			case 69:
			case 72:
			case 73:
				moveValue = -75 * 20;
				break;
			case 70:
			case 71:
			case 74:
			case 75:
				moveValue = 75 * 20;
				break;
			}

			// マーカーを配置する
			GameObject shotMark = (GameObject)Instantiate(shotMarkPrefab);
			shotMark.transform.localScale = new Vector3(MAP_GRID_DRAW_SCALE[nowScale],MAP_GRID_DRAW_SCALE[nowScale],1);
			// The local position is set before SetParent with worldPositionStays false, so it
			// stays relative to this transform, matching the cell's own local position.
			shotMark.transform.localPosition = new Vector3(mapBlock[ptx,pty].transform.localPosition.x,mapBlock[ptx,pty].gameObject.transform.localPosition.y,0);
			shotMark.transform.SetParent(this.gameObject.transform,false);
			// A large sibling index places the marker after the cell objects.
			shotMark.transform.SetSiblingIndex(9999);
			shotMark.SetActive (true);
			iTween.MoveBy(shotMark,iTween.Hash("x",moveValue,
			                                   "time",3.0f,"easetype",iTween.EaseType.easeInQuint));

			// マーカーを削除
			Destroy(shotMark,3.5f);
			break;
		}

		mapDataObj.GetComponent<MapDataScript>().updatePropertyLayer(0,0,MAPDATAWIDTH,MAPDATAHEIGHT);
	}

	/// <summary>
	/// テーブルに選択アイテムを追加
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="partsNo">Parts no.</param>
	private void setParts(int x,int y,short partsNo)
	{
		switch (partsNo) 
		{
		default:
			// 既存パーツを削除する
			delParts(x,y);
			// 択りリストの第1優先パーツを番地にセットする
			setSingleParts(x-baseX,y-baseY,partsNo);
			break;

		// 2×2 layout with the anchor at bottom-left: (x,y)=3, (x,y+1)=1, (x+1,y+1)=2, (x+1,y)=4.
		// Placing at the top-right corner of the map shifts the anchor one cell left and one cell
		// down.
		case 3:
			// レイアウト端が配置ポイントの場合は手前に移動、配置選択たパーツががこの下に収まるようにする
			if(x == MAPDATAWIDTH-1)
			{
				x--;
			}
			if(y == MAPDATAHEIGHT-1)
			{
				y--;
			}
			
			// 左ブロックに配置されている既存パーツ全てをnull参照にする
			delParts(x,y);
			delParts(x,y+1);
			delParts(x+1,y+1);
			delParts(x+1,y);
			// 左ブロック
			setSingleParts(x-baseX,y-baseY,3);
			setSingleParts(x-baseX,y-baseY+1,1);
			setSingleParts(x-baseX+1,y-baseY+1,2);
			setSingleParts(x-baseX+1,y-baseY,4);
			break;
		case 7:
			// レイアウト端が配置ポイントの場合は手前に移動、配置選択たパーツががこの下に収まるようにする
			if(x == MAPDATAWIDTH-1)
			{
				x--;
			}
			if(y == MAPDATAHEIGHT-1)
			{
				y--;
			}
			
			// 左ブロックに配置されている既存パーツ全てをnull参照にする
			delParts(x,y);
			delParts(x,y+1);
			delParts(x+1,y+1);
			delParts(x+1,y);
			// 左ブロック
			setSingleParts(x-baseX,y-baseY, 7);
			setSingleParts(x-baseX,y-baseY+1, 5);
			setSingleParts(x-baseX+1,y-baseY+1, 6);
			setSingleParts(x-baseX+1,y-baseY, 8);
			break;

		// 3×2 layout centred on x: bottom row 501, 83, 503; top row 500, 504, 502. The x==0 shift
		// keeps column x-1 on the map.
		case 83:
			// レイアウト端が配置ポイントの場合は手前に移動、配置選択たパーツががこの下に収まるようにする
			if(x == MAPDATAWIDTH-1)
			{
				x--;
			}
			if(y == MAPDATAHEIGHT-1)
			{
				y--;
			}
			if(x == 0)
			{
				x++;
			}
			// 左ブロックに配置されている既存パーツ全てをnull参照にする
			delParts(x,y);
			delParts(x,y+1);
			delParts(x+1,y+1);
			delParts(x+1,y);

			delParts(x-1,y+1);
			delParts(x-1,y);
			// 3×2ブロック
			setSingleParts(x-baseX,y-baseY, 83);

			setSingleParts(x-baseX,y-baseY+1, 504);
			setSingleParts(x-baseX+1,y-baseY+1, 502);
			setSingleParts(x-baseX+1,y-baseY, 503);

			setSingleParts(x-baseX-1,y-baseY+1, 500);
			setSingleParts(x-baseX-1,y-baseY, 501);

			break;
		}
	}

	/// <summary>
	/// 既存パーツを削除
	/// </summary>
	private void delParts(int x,int y)
	{
		short tempPartsNo = mapDataObj.GetComponent<MapDataScript>().getMapData(x,y);
		
		switch (tempPartsNo) 
		{
		default:
			resetProperty(x,y);
			break;
		// The anchor of a 2×2 group clears the cells above, above-right and to the right. Parts
		// 1/5, 2/6 and 4/8 reach the same block from their own positions.
		case 3:
		case 7:
			setNullPartsNo(x,y+1);
			setNullPartsNo(x+1,y+1);
			setNullPartsNo(x+1,y);
			break;
		case 1:
		case 5:
			setNullPartsNo(x,y-1);
			setNullPartsNo(x+1,y);
			setNullPartsNo(x+1,y-1);
			break;
		case 2:
		case 6:
			setNullPartsNo(x-1,y);
			setNullPartsNo(x-1,y-1);
			setNullPartsNo(x,y-1);
			break;
		case 4:
		case 8:
			setNullPartsNo(x-1,y+1);
			setNullPartsNo(x-1,y);
			setNullPartsNo(x,y+1);
			break;
			
		// Part 500 is the top-left cell of the 3×2 group, so the anchor (83) is at (x+1,y-1). The
		// other 3×2 cases use the offsets for their own positions in the same way.
		case 500:
			setNullPartsNo(x+1,y);
			setNullPartsNo(x+2,y);
			setNullPartsNo(x,y-1);
			setNullPartsNo(x+1,y-1);
			setNullPartsNo(x+2,y-1);
			resetProperty(x+1,y-1);
			break;
		case 501:
			setNullPartsNo(x,y+1);
			setNullPartsNo(x+1,y+1);
			setNullPartsNo(x+2,y+1);
			setNullPartsNo(x+1,y);
			setNullPartsNo(x+2,y);
			resetProperty(x+1,y);
			break;
		case 504:
			setNullPartsNo(x-1,y);
			setNullPartsNo(x+1,y);
			setNullPartsNo(x,y-1);
			setNullPartsNo(x-1,y-1);
			setNullPartsNo(x+1,y-1);
			resetProperty(x,y-1);
			break;
		case 83:
			// 中心点がちゃんと見えているという前提で動作する
			setNullPartsNo(x-1,y+1);
			setNullPartsNo(x+1,y+1);
			setNullPartsNo(x,y+1);

			setNullPartsNo(x-1,y);
			setNullPartsNo(x+1,y);
			resetProperty(x,y);
			break;
		case 502:
			setNullPartsNo(x-1,y);
			setNullPartsNo(x-2,y);
			setNullPartsNo(x,y-1);
			setNullPartsNo(x-1,y-1);
			setNullPartsNo(x-2,y-1);
			resetProperty(x-1,y-1);
			break;
		case 503:
			setNullPartsNo(x,y+1);
			setNullPartsNo(x-1,y+1);
			setNullPartsNo(x-2,y+1);
			setNullPartsNo(x-1,y);
			setNullPartsNo(x-2,y);
			resetProperty(x-1,y);
			break;
		}
	}

	/// <summary>
	/// Writes part 0 to both the map data and the minimap. Coordinates off the map are ignored, so
	/// group repairs at the map edge do not need their own checks. The pooled cell is not animated
	/// here; updateMapGrid shows the change on the next frame.
	/// </summary>
	private void setNullPartsNo(int x,int y)
	{
		if(x < 0)
		{
			return;
		}
		if(y < 0)
		{
			return;
		}
		if(x > MAPDATAWIDTH -1)
		{
			return;
		}
		if(y > MAPDATAHEIGHT -1)
		{
			return;
		}
		// データ更新
		mapDataObj.GetComponent<MapDataScript>().setMapData(x, y, 0);

		// ミニマップ表示更新
		miniMapObj.GetComponent<MiniMapScript>().setMiniMapBlock(x,y,0);

	}
	
	/// <summary>
	/// Sets the property to -1 (none). Coordinates off the map are ignored.
	/// </summary>
	private void resetProperty(int x,int y)
	{
		if(x < 0)
		{
			return;
		}
		if(y < 0)
		{
			return;
		}
		if(x > MAPDATAWIDTH -1)
		{
			return;
		}
		if(y > MAPDATAHEIGHT -1)
		{
			return;
		}
		// データ更新
		mapDataObj.GetComponent<MapDataScript>().setPropertyData(x,y,-1);
		
	}
	/// <summary>
	/// Keeps a column of one kind consistent: its top cell gets the surface number, and a cell with
	/// the same kind above it gets the other number. Placing water at (x,5) with water at (x,4) and
	/// nothing at (x,6) makes (x,5) the surface and (x,4) the other number. Placing anything else
	/// at (x,5) turns (x,4) back into the surface. Only the cell and the one below it are changed.
	/// </summary>
	private void surfaceCheck(int x, int y,int kind)
	{
		short waterNo = waterPartsNo [kind,0];
		short waterPlus = waterPartsNo [kind,1];

		MapDataScript md = mapDataObj.GetComponent<MapDataScript>();
		// 水面
		if(isPartsWater(md.getMapData(x,y),kind))
		{
			// 最下層に設置した時は表面水面として設置
			if(y == MAPDATAHEIGHT-1)
			{
				md.setMapData(x,y,waterNo);
			}
			else if(y < MAPDATAHEIGHT-1 && (!isPartsWater(md.getMapData(x,y+1),kind)))
			{
				md.setMapData(x,y ,waterNo);
			}
			// 最下層でないのなら水面の下が水の場合水中として設置しなおす。
			if(y > 0 && isPartsWater(md.getMapData(x,y-1),kind))
			{
				md.setMapData(x,y-1 ,waterPlus);
			}
			
		}
		// 水面ではない場合、考えられるのは貫通している可能性
		else
		{
			// 直下が水の場合水面クリア
			if(y > 0 && isPartsWater(md.getMapData(x,y-1),kind))
			{
				md.setMapData(x,y-1 ,waterNo);
			}
		}
	}

	private bool isPartsWater(short partsNo,int kind)
	{
		short waterNo = waterPartsNo [kind,0];
		short waterPlus = waterPartsNo [kind,1];

		if(partsNo == waterPlus || partsNo == waterNo)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds horizontal runs of parts 65–67 so each run begins with 65, ends with 67 and has 66
	/// between. Placing one at x=5 with 65 at 3 and 67 at 4 walks left over 5, 4 and 3 writing 66,
	/// sets 65 at 3, then finds no run at 6, so 5 becomes 67. A lone cell with no matching
	/// neighbour is left as placed.
	/// </summary>
	private void cloudCheck(int x,int y)
	{
		// 雲ブロック
		if(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x,y)))
		{
			// 静止画ラベルは不可視の地点で開始
			if(x == 0)
			{
				// 右端だったら雲統一表示確定
				if(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x+1,y)))
				{
					// 見えない部分から開始
					// レイアウト末端だとエラーが出るから配置変更は雲を手動で付ける時には起きない処理になっているので考慮しなくていい
					mapDataObj.GetComponent<MapDataScript>().setMapData(x,y,65);
					// Starting at x=0 with matching cells at 0 through 3: 0 becomes 65, 1 to 3
					// become 66, the walk stops at 4, and 3 is rewritten to 67.
					int tc = x+1;
					while(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(tc,y)))
					{
						mapDataObj.GetComponent<MapDataScript>().setMapData(tc,y,66);
						tc++;
						if(tc > MAPDATAWIDTH -1)
						{
							break;
						}
					}
					mapDataObj.GetComponent<MapDataScript>().setMapData(tc-1 ,y,67);
				}
				
			}
			else if(x == MAPDATAWIDTH-1)
			{
				if(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x-1,y)))
				{
					// 見えない部分から開始
					// レイアウト末端だとエラーが出るから配置変更は雲を手動で付ける時には起きない処理になっているので考慮しなくていい
					mapDataObj.GetComponent<MapDataScript>().setMapData(x,y,67);
					int tc = x-1;
					while(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(tc,y)))
					{
						mapDataObj.GetComponent<MapDataScript>().setMapData(tc,y,66);
						tc--;
						if(tc < 0)
						{
							break;
						}
					}
					mapDataObj.GetComponent<MapDataScript>().setMapData(tc+1 ,y,65);
				}
			}
			// 初期展開以外の場合、幅は最低1確保されているので両方へのアクセスは可能
			else
			{
				if(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x-1,y))
				   || isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x+1,y)))
				{
					// 左探査
					int tc = x;
					while(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(tc,y)))
					{
						mapDataObj.GetComponent<MapDataScript>().setMapData(tc,y,66);
						tc--;
						if(tc < 0)
						{
							break;
						}
					}
					mapDataObj.GetComponent<MapDataScript>().setMapData(tc+1,y,65);
					
					// 右探査
					tc = x+1;
					while(isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(tc,y)))
					{
						mapDataObj.GetComponent<MapDataScript>().setMapData(tc,y,66);
						tc++;
						if(tc > MAPDATAWIDTH -1)
						{
							break;
						}
					}
					mapDataObj.GetComponent<MapDataScript>().setMapData(tc-1 ,y,67);
				}
			}
			
		}
		// 飛雲消されたときの対応
		else
		{
			// When a non-run part replaces a cell, a left neighbour run of at least two cells gets
			// its new right end (67), and a right neighbour run of at least two gets its new left
			// start (65). The x>1 and x<W-2 guards keep x-2 and x+2 on the map. A neighbour run of
			// a single cell is left unchanged.
			if(x > 1 
			   && isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x-1,y))
			   && isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x-2,y))
			)
			{
				mapDataObj.GetComponent<MapDataScript>().setMapData(x-1,y,67);
			}
			if(x < MAPDATAWIDTH-1-1 
			   && isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x+1,y))
			   && isPartsCloud(mapDataObj.GetComponent<MapDataScript>().getMapData(x+2,y))
			)
			{
				mapDataObj.GetComponent<MapDataScript>().setMapData(x+1,y,65);
			}
		}
	}
	
	private bool isPartsCloud(short partsNo)
	{
		if(partsNo == 65 || partsNo == 66 || partsNo == 67)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// マップグリッド位置を等確
	/// </summary>
	public void setBasePosition(int x,int y)
	{
		if(baseX == x && baseY == y)
		{
			return;
		}

		baseX = x;
		baseY = y;

		needPlayScrollSE = true;
	}

	/// <summary>
	/// マップスクロールSEを鳴らしてほしい場合は確保しておく
	/// </summary>
	public void needScrollSE()
	{
		needPlayScrollSE = true;
	}

	/// <summary>
	/// マップスクロールSEを鳴らせるか出来なければ決め待ち
	/// </summary>
	private void playMapScrollSE()
	{
		Invoke("playMapScrollSE", 0.05f);
		if(!needPlayScrollSE)
		{
			return;
		}

		soundController.GetComponent<SoundController>().playSE(mapScrollSE);
		
		needPlayScrollSE = false;
	}

	/// <summary>
	/// Runs 0.5 s after a press and then every 0.2 s while the mouse stays down, moving the window
	/// one cell per tick in the direction setMapPartsNo detected. The bounds checks match
	/// mapScroll, so at the map edge the tick does nothing but still reschedules.
	/// </summary>
	private void mapAutoScroll()
	{
		switch(scrollDir)
		{
		// 何もおきていないので処理変更しない
		case SCROLL_DIR.DIR_NONE:
			break;
		case SCROLL_DIR.DIR_UP:
			if(baseY + nowMapEditGridHeight < MAPDATAHEIGHT)
			{
				// パーツの配置を行いっぱなしなのでクリアする
				mapBlock[preX,preY].GetComponent<MapBlockScript>().setParts();
				mapScroll(SCROLL_DIR.DIR_UP);
				needPlayScrollSE = true;
			}
			break;
		case SCROLL_DIR.DIR_RIGHT:
			if(baseX + nowMapEditGridWidth < MAPDATAWIDTH)
			{
				// パーツの配置を行いっぱなしなのでクリアする
				mapBlock[preX,preY].GetComponent<MapBlockScript>().setParts();
				mapScroll(SCROLL_DIR.DIR_RIGHT);
				needPlayScrollSE = true;
			}
			break;
		case SCROLL_DIR.DIR_DOWN:
			if(baseY > 0)
			{
				// パーツの配置を行いっぱなしなのでクリアする
				mapBlock[preX,preY].GetComponent<MapBlockScript>().setParts();
				mapScroll(SCROLL_DIR.DIR_DOWN);
				needPlayScrollSE = true;
			}
			break;
		case SCROLL_DIR.DIR_LEFT:
			if(baseX > 0)
			{
				// パーツの配置を行いっぱなしなのでクリアする
				mapBlock[preX,preY].GetComponent<MapBlockScript>().setParts();
				mapScroll(SCROLL_DIR.DIR_LEFT);
				needPlayScrollSE = true;
			}
			break;
		}

		if(isMouseDown)
		{
			Invoke("mapAutoScroll",0.2f);
		}
	}

	/// <summary>
	/// マップのスクロール指示
	/// </summary>
	/// <param name="dir">Dir.</param>
	public void mapScroll(SCROLL_DIR dir)
	{
		// nowMapEditGridWidth already holds the menu width while the menu is open, so a single
		// bound covers both layouts.
		int drawWidth = nowMapEditGridWidth;
		int drawHeight = nowMapEditGridHeight;

		switch(dir)
		{
		// 何もおきていないので処理変更しない
		case SCROLL_DIR.DIR_NONE:
			return;
		case SCROLL_DIR.DIR_UP:
			if(baseY + drawHeight < MAPDATAHEIGHT)
			{
				baseY += 1;
				// レーダー領域も更新
				radarViewObj.GetComponent<RadarViewScript>().setAreaPotision(baseX,baseY);
			}
			break;
		case SCROLL_DIR.DIR_RIGHT:
			if(baseX + drawWidth < MAPDATAWIDTH)
			{
				baseX += 1;
				// レーダー領域も更新
				radarViewObj.GetComponent<RadarViewScript>().setAreaPotision(baseX,baseY);
			}
			break;
		case SCROLL_DIR.DIR_DOWN:
			if(baseY > 0)
			{
				baseY -= 1;
				// レーダー領域も更新
				radarViewObj.GetComponent<RadarViewScript>().setAreaPotision(baseX,baseY);
			}
			break;
		case SCROLL_DIR.DIR_LEFT:
			if(baseX > 0)
			{
				baseX -= 1;
				// レーダー領域も更新
				radarViewObj.GetComponent<RadarViewScript>().setAreaPotision(baseX,baseY);
			}
			break;
		}
	}
}
