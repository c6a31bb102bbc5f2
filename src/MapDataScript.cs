/*
 * Keeps a stage's block and property layers for the map editor in two forms each: play arrays,
 * which hold only values below the 500 edit threshold, and editor arrays, which also hold
 * editor-only pieces and generated markers. Start loads the stage file, decoding an optional
 * run-length format, then rebuilds the cannon pieces and the move and shot markers, and only then
 * sizes the save buffer from the loaded dimensions. Edits go through setMapData and
 * setPropertyData, and updatePropertyLayer refreshes the generated markers around a given area.
 * Saving encodes only the play layers with fixed offsets. testPlay saves, records history and then
 * checks starts, goals and warp pairs.
 */
using UnityEngine;

public class MapDataScript : MonoBehaviour {
    /// <summary>
    /// The numbering lets checkErrors compute warp errors: the missing kinds alternate in, out for
    /// pairs 1 to 5 starting at 5, and the too-many kinds do the same starting at 15, so pair i
    /// (0-based) maps to its base plus i*2, plus 1 for the out side.
    /// </summary>
    public enum ERROR_KIND {
		ERROR_NONE = 0,
		ERROR_MISSING_START = 1,
		ERROR_TOOMANY_START = 2,
		ERROR_MISSING_GOAL = 3,
		ERROR_TOOMANY_GOAL = 4,
		ERROR_MISSING_WARPIN1 = 5,
		ERROR_MISSING_WARPOUT1 = 6,
		ERROR_MISSING_WARPIN2 = 7,
		ERROR_MISSING_WARPOUT2 = 8,
		ERROR_MISSING_WARPIN3 = 9,
		ERROR_MISSING_WARPOUT3 = 10,
		ERROR_MISSING_WARPIN4 = 11,
		ERROR_MISSING_WARPOUT4 = 12,
		ERROR_MISSING_WARPIN5 = 13,
		ERROR_MISSING_WARPOUT5 = 14,
		ERROR_TOOMANY_WARPIN1 = 15,
		ERROR_TOOMANY_WARPOUT1 = 16,
		ERROR_TOOMANY_WARPIN2 = 17,
		ERROR_TOOMANY_WARPOUT2 = 18,
		ERROR_TOOMANY_WARPIN3 = 19,
		ERROR_TOOMANY_WARPOUT3 = 20,
		ERROR_TOOMANY_WARPIN4 = 21,
		ERROR_TOOMANY_WARPOUT4 = 22,
		ERROR_TOOMANY_WARPIN5 = 23,
		ERROR_TOOMANY_WARPOUT5 = 24,
		ERROR_TOOMANY_TEST_START = 25
	}

    //******************************
    // 定数
    //******************************
    //ブロック層の値
    public const short PARTS_NO_NULL = 0;
    /// <summary>
    /// Block values at or above this threshold are editor-only. setMapData writes them to the
    /// editor layer but puts PARTS_NO_NULL in the play layer, so they never reach the saved file.
    /// The cannon edit pieces (500 to 504) and the test start (505) fall in this range.
    /// </summary>
    public const short PARTS_NO_EDIT = 500;
    public const short PARTS_NO_START_UPLEFT = 1;
    public const short PARTS_NO_START_UPRIGHT = 2;
    public const short PARTS_NO_START_DOWNLEFT = 3;
    public const short PARTS_NO_START_DOWNRIGHT = 4;
    public const short PARTS_NO_GOAL_UPLEFT = 5;
    public const short PARTS_NO_GOAL_UPRIGHT = 6;
    public const short PARTS_NO_GOAL_DOWNLEFT = 7;
    public const short PARTS_NO_GOAL_DOWNRIGHT = 8;
    public const short PARTS_NO_GOAL_WARPIN1 = 104;
    public const short PARTS_NO_GOAL_WARPIN2 = 105;
    public const short PARTS_NO_GOAL_WARPIN3 = 106;
    public const short PARTS_NO_GOAL_WARPIN4 = 107;
    public const short PARTS_NO_GOAL_WARPIN5 = 108;
    public const short PARTS_NO_GOAL_WARPOUT1 = 109;
    public const short PARTS_NO_GOAL_WARPOUT2 = 110;
    public const short PARTS_NO_GOAL_WARPOUT3 = 111;
    public const short PARTS_NO_GOAL_WARPOUT4 = 112;
    public const short PARTS_NO_GOAL_WARPOUT5 = 113;

    public const short PARTS_NO_CANNON_UPLEFT = 500;
    public const short PARTS_NO_CANNON_DOWNLEFT = 501;
    public const short PARTS_NO_CANNON_UPMIDDLE = 504;
    /// <summary>
    /// Unlike the other cannon pieces, this value is below PARTS_NO_EDIT. It is therefore the only
    /// cannon cell kept in the play layer and the file, and makePartsLayer rebuilds the five
    /// surrounding edit pieces from it after loading.
    /// </summary>
    public const short PARTS_NO_CANNON_DOWNMIDDLE = 83;
    public const short PARTS_NO_CANNON_UPRIGHT = 502;
    public const short PARTS_NO_CANNON_DOWNRIGHT = 503;
    public const short PARTS_NO_TEST_START = 505;
    public const short PARTS_NO_BREAK = 45;
    public const short PARTS_NO_BREAK2 = 48;
    public const short PARTS_NO_BREAK3 = 51;
    public const short PARTS_NO_BREAK4 = 54;
    public const short PARTS_NO_BREAK5 = 57;
    public const short PARTS_NO_FALL = 60;
    public const short PARTS_NO_FALL2 = 61;
    public const short PARTS_NO_FALL3 = 62;
    public const short PARTS_NO_FALL4 = 63;
    public const short PARTS_NO_FALL5 = 64;
    public const short PARTS_NO_MOVE = 70;
    public const short PARTS_NO_MOVE2 = 71;
    public const short PARTS_NO_MOVE3 = 72;
    public const short PARTS_NO_MOVE4 = 73;
    public const short PARTS_NO_MOVE5 = 74;
    public const short PARTS_NO_MOVE_SLIM = 75;
    public const short PARTS_NO_MOVE_BALLOON = 76;
    public const short PARTS_NO_MOVE_FLOOR = 79;
    public const short PARTS_NO_MOVE_FLOOR2 = 80;
    public const short PARTS_NO_MOVE_MINE = 119;
    public const short PARTS_NO_ROTATE_MINE = 267;
    public const short PARTS_NO_MONSTER = 256;
    public const short PARTS_NO_MONSTER_RABBIT = 256;
    public const short PARTS_NO_MONSTER_FOX = 257;
    public const short PARTS_NO_MONSTER_SPRING = 258;
    public const short PARTS_NO_MONSTER_BAT = 259;
    public const short PARTS_NO_MONSTER_OCTOPUS = 261;
    public const short PARTS_NO_MONSTER_DEMON = 263;
    public const short PARTS_NO_MONSTER_FISH = 265;
    public const short PARTS_NO_MONSTER_LION = 268;
    public const short PARTS_NO_MONSTER_CLOUD = 269;
    public const short PARTS_NO_ITEM_STAR = 152;
    public const short PARTS_NO_CLOUD_LEFT = 65;//揺れる雲左端
    public const short PARTS_NO_CLOUD_MIDDLE = 66;
    public const short PARTS_NO_CLOUD_RIGHT = 67;
    public const short PARTS_NO_WATER_INNER = 94;
    public const short PARTS_NO_WATER_SURFACE = 95;
    public const short PARTS_NO_MUD_INNER = 98;//泥内部(ひとつ飛ばし)
    public const short PARTS_NO_MUD_SURFACE = 99;

    //前景層
    public const short PROPERTY_NO_NULL = -1;
    /// <summary>
    /// Property values at or above this threshold (the move area, can't-set and shot mark markers)
    /// live only in the editor layer. The play layer gets PROPERTY_NO_NULL in their place.
    /// </summary>
    public const short PROPERTY_NO_EDIT = 500;
    public const short PROPERTY_NO_TIME1 = 64;
    public const short PROPERTY_NO_TIME2 = 65;
    public const short PROPERTY_NO_TIME3 = 66;
    public const short PROPERTY_NO_TIME4 = 67;
    public const short PROPERTY_NO_CANNON_L30S = 68;
    public const short PROPERTY_NO_CANNON_L60S = 69;
    public const short PROPERTY_NO_CANNON_R60S = 70;
    public const short PROPERTY_NO_CANNON_R30S = 71;
    public const short PROPERTY_NO_CANNON_L30L = 72;
    public const short PROPERTY_NO_CANNON_L60L = 73;
    public const short PROPERTY_NO_CANNON_R60L = 74;
    public const short PROPERTY_NO_CANNON_R30L = 75;
    public const short PROPERTY_NO_MOVE_AREA = 500;
    public const short PROPERTY_NO_CANT_SET = 501;
    public const short PROPERTY_NO_SHOT_MARK = 502;


    /// <summary>
    /// Horizontal distances, in cells, from a cannon to its shot marker. setGunshotArea negates
    /// them for the left-facing properties.
    /// </summary>
    public const short SHOT_RANGE_30SHORT = 20;
    public const short SHOT_RANGE_30LONG = 70;
    public const short SHOT_RANGE_60SHORT = 25;
    public const short SHOT_RANGE_60LONG = 95;

    /// <summary>
    /// For each warp pair (first index 0 to 4), [i,0] counts the warp-in cells and [i,1] the
    /// warp-out cells found by checkErrors.
    /// </summary>
    private int[,] numOfWarp = new int[5, 2];

    public short width = 240;
    public short height = 160;

    //マップのオブジェクト取得用
    [SerializeField]
    private GameObject mapContentObj;
    [SerializeField]
    private GameObject toolBarObject;
    [SerializeField]
    private GameObject propatyWindowlObj;
    [SerializeField]
    private GameObject miniMapObj;

    //各データ変数
    public short[] mapData;
    public short[] propertyData;        //プレイ用
    public short[] mapDataForEditor;     //エディタで作成中の編集用
    public short[] propertyDataForEditor;

    //保存用データ
    byte[] cmpMapData;

    private int numOfStart;
    private int numOfTestStart;
    private int numOfGoal;
    /// <summary>
    /// checkErrors sets this to the last check that failed, so when there are several errors only
    /// one kind reaches the error window.
    /// </summary>
    private ERROR_KIND errorKind;

    //効果音
    [SerializeField]
    public AudioClip buttonClickSE;
    private GameObject soundController;

    void Start() {
        //SE取得
        soundController = GameObject.Find("SoundController");

        //データをファイルから読み込み
        loadMapDataFromFile();

        // For the default 240x160 map this gives 4 + 76800 + 76800 = 153604 bytes. It must run
        // after loadMapDataFromFile, which may change width and height.
        int totalBytes = 4 + (2 * width * height) + (2 * width * height);
        cmpMapData = new byte[totalBytes];
    }

    void Update() {

    }

    //ワープ用の関数 回転なし配置が必要
    public short getRowMapData(int x, int y) {
        // Reads the play layer, where editor-only pieces read as PARTS_NO_NULL. x must lie in
        // 0..width-1 and y in 0..height-1, since the flat index does not catch an x outside that
        // range and lands on a neighbouring row.
        return mapData[y * width + x];
    }
    //マップデータの取得
    //x:取得位置x座標  y:取得位置y座標
    public short getMapData(int x, int y) {
        // Reads the editor layer, so the cannon edit pieces and the test start are visible here.
        return mapDataForEditor[y * width + x];
    }

    //マップデータの変更
    public void setMapData(int x, int y, short partsNo) {
        mapDataForEditor[y * width + x] = partsNo;
        // Example: writing 504 stores 504 in the editor layer and 0 in the play layer, while
        // writing 83 stores 83 in both.
        if (partsNo < PARTS_NO_EDIT) {
            mapData[y * width + x] = partsNo;
        } else {
            mapData[y * width + x] = PARTS_NO_NULL;
        }
    }

    //データ取得
    public short getPropertyData(int x, int y) {
        return propertyDataForEditor[y * width + x];
    }

    //データ変更
    public void setPropertyData(int x, int y, short property) {
        // Clearing a cell that carries a shot marker is ignored, so the marker placed by a cannon
        // survives erasing. Only a full-width updatePropertyLayer removes it.
        if (property == PROPERTY_NO_NULL && propertyDataForEditor[y * width + x] == PROPERTY_NO_SHOT_MARK) {
            return;
        }

        propertyDataForEditor[y * width + x] = property;
        // As with blocks, editor-only properties (500 and up) become PROPERTY_NO_NULL, -1, in the
        // play layer.
        if (property < PROPERTY_NO_EDIT) {
            propertyData[y * width + x] = property;
        } else {
            propertyData[y * width + x] = PROPERTY_NO_NULL;
        }
    }

    //テストプレイ
    public void testPlay() {
        //編集時のSE
        soundController.GetComponent<SoundController>().playSE(buttonClickSE);

        // Saving and recording history happen before the checks, so the stage file is written even
        // when errors are then reported.
        saveMapDataToFile();
        toolBarObject.GetComponent<ToolBarScript>().saveHistory();
        if (checkErrors() == 0) {
            //エラーなし
            Shared.StartTestPlay();    //テストプレイデータの作成
        }
        else {
            propatyWindowlObj.GetComponent<ErrorWindowScript>().openWindow(errorKind);
        }
    }

    int checkErrors() {
        int numOfError = 0;

        // The counters are fields reused across calls, so they are all reset before the scan.
        errorKind = ERROR_KIND.ERROR_NONE;

        numOfStart = 0;
        numOfTestStart = 0;
        numOfGoal = 0;
        for (int i = 0; i < numOfWarp.GetLength(0); i++) {
            numOfWarp[i, 0] = 0;
            numOfWarp[i, 1] = 0;
        }

        for (int y = 0; y < this.height; y++) {
            for (int x = 0; x < this.width; x++) {
                short partsNo = mapDataForEditor[y * width + x];
                switch (partsNo) {
                    // Only the down-left start and goal pieces are counted. The other three corner
                    // values are ignored here.
                    case PARTS_NO_START_DOWNLEFT:
                        numOfStart++;
                        break;

                    case PARTS_NO_TEST_START:
                        numOfTestStart++;
                        break;

                    case PARTS_NO_GOAL_DOWNLEFT:
                        numOfGoal++;
                        break;

                    case PARTS_NO_GOAL_WARPIN1:
                        numOfWarp[0, 0]++;
                        break;

                    case PARTS_NO_GOAL_WARPIN2:
                        numOfWarp[1, 0]++;
                        break;

                    case PARTS_NO_GOAL_WARPIN3:
                        numOfWarp[2, 0]++;
                        break;

                    case PARTS_NO_GOAL_WARPIN4:
                        numOfWarp[3, 0]++;
                        break;

                    case PARTS_NO_GOAL_WARPIN5:
                        numOfWarp[4, 0]++;
                        break;

                    case PARTS_NO_GOAL_WARPOUT1:
                        numOfWarp[0, 1]++;
                        break;

                    case PARTS_NO_GOAL_WARPOUT2:
                        numOfWarp[1, 1]++;
                        break;

                    case PARTS_NO_GOAL_WARPOUT3:
                        numOfWarp[2, 1]++;
                        break;

                    case PARTS_NO_GOAL_WARPOUT4:
                        numOfWarp[3, 1]++;
                        break;

                    case PARTS_NO_GOAL_WARPOUT5:
                        numOfWarp[4, 1]++;
                        break;
                }
            }
        }

        //エラーチェック開始
        if (numOfStart == 0) {
            numOfError++;
            errorKind = ERROR_KIND.ERROR_MISSING_START;
        }
        if (numOfGoal == 0) {
            numOfError++;
            errorKind = ERROR_KIND.ERROR_MISSING_GOAL;
        }
        if (numOfStart > 1) {
            numOfError++;
            errorKind = ERROR_KIND.ERROR_TOOMANY_START;
        }
        if (numOfTestStart > 1) {
            numOfError++;
            errorKind = ERROR_KIND.ERROR_TOOMANY_TEST_START;
        }
        if (numOfGoal > 1) {
            numOfError++;
            errorKind = ERROR_KIND.ERROR_TOOMANY_GOAL;
        }

        for (int i = 0; i < numOfWarp.GetLength(0); i++) {
            // A pair with outs but no in reports the missing in, e.g. i = 2 gives
            // ERROR_MISSING_WARPIN1 + 4 = 9, ERROR_MISSING_WARPIN3. A pair with neither side is
            // allowed.
            if (numOfWarp[i, 0] == 0 && numOfWarp[i, 1] > 0) {
                numOfError++;
                errorKind = ERROR_KIND.ERROR_MISSING_WARPIN1 + i * 2;
            }

            if (numOfWarp[i, 0] > 0 && numOfWarp[i, 1] == 0) {
                numOfError++;
                errorKind = ERROR_KIND.ERROR_MISSING_WARPOUT1 + i * 2;
            }
        }

        for (int i = 0; i < numOfWarp.GetLength(0); i++) {
            for (int j = 0; j < numOfWarp.GetLength(1); j++) {
                if (numOfWarp[i, j] > 1) {
                    numOfError++;
                    // j = 0 is the in side and 1 the out side, e.g. i = 1, j = 1 gives 15 + 2 + 1
                    // = 18, ERROR_TOOMANY_WARPOUT2.
                    errorKind = ERROR_KIND.ERROR_TOOMANY_WARPIN1 + i * 2 + j;
                }
            }
        }
        return numOfError;
    }

    //ファイルに保存する
    public void saveMapDataToFile() {
        int numOfStar = 0;
        int testStartX = -1;
        int testStartY = -1;
        int cmpMapDataPos = 0;
        // Header: width, then height, each as two little-endian bytes. The high bit of width stays
        // clear, which loadMapDataFromFile reads as uncompressed data.
        cmpMapData[cmpMapDataPos++] = (byte)(width % 256);
        cmpMapData[cmpMapDataPos++] = (byte)(width >> 8);
        cmpMapData[cmpMapDataPos++] = (byte)(height % 256);
        cmpMapData[cmpMapDataPos++] = (byte)(height >> 8);

        for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++) {
                short partsNo = mapData[y * width + x];
                if (partsNo == PARTS_NO_ITEM_STAR) {
                    numOfStar++;
                }

                // Non-empty parts are shifted up by one so that 0 stays reserved for empty, and
                // loading subtracts it again. Example: 267 is written as 268, giving the bytes 12
                // and 1.
                if (partsNo != PARTS_NO_NULL) {
                    partsNo += 1;
                }
                cmpMapData[cmpMapDataPos++] = (byte)(partsNo % 256);
                cmpMapData[cmpMapDataPos++] = (byte)(partsNo >> 8);

                short mapDataForEditorPartsNo = mapDataForEditor[y * width + x];
                // Taken from the editor layer, because the test start (505) never reaches the play
                // layer. With several test starts, the last in row order wins. With none, the
                // position stays -1, -1.
                if (mapDataForEditorPartsNo == PARTS_NO_TEST_START) {
                    testStartX = x;
                    testStartY = y;
                }
            }
        }

        for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++) {
                short cmpPropertyData = propertyData[y * width + x];
                // The offset keeps stored values non-negative. An empty -1 becomes 272, and 68
                // becomes 341, written as the bytes 85 and 1.
                cmpPropertyData += 273/*PARTSの保存個数*/;
                cmpMapData[cmpMapDataPos++] = (byte)(cmpPropertyData % 256);
                cmpMapData[cmpMapDataPos++] = (byte)(cmpPropertyData >> 8);
            }
        }

        // The star count in the stage metadata is recounted from the play layer on every save.
        StageMetaItem item = Shared.LoadCurrentStageMeta();
        item.StarCount = numOfStar;
        Shared.SaveCurrentStageMeta(item);

        System.IO.File.WriteAllBytes (Shared.CurrentStageDataPath, cmpMapData);

        miniMapObj.GetComponent<MiniMapScript>().saveMiniMap();

        //座標を保存しておく
        PlayerPrefs.SetInt("BASE_X", mapContentObj.GetComponent<MapContentScript>().baseX);
        PlayerPrefs.SetInt("BASE_Y", mapContentObj.GetComponent<MapContentScript>().baseY);

        //テストプレイ時のスタート地点
        PlayerPrefs.SetInt("TEST_X", testStartX);
        PlayerPrefs.SetInt("TEST_Y", testStartY);
    }

    public void loadMapDataFromFile() {
        byte[] buff = System.IO.File.ReadAllBytes(Shared.CurrentStageDataPath);
        int offset = 0;
        int totalBuffSize = buff.Length;
        if (totalBuffSize > 0) {
            //サイズ
            width = getShort(buff, ref offset);
            // The high bit of the stored width flags run-length data. It is masked off before
            // width is used as a size.
            bool useRleFlag = ((width & 0x8000) == 0) ? false : true;
            width = (short)(width & 0x7FFF);
            height = getShort(buff, ref offset);

            // Two bytes per cell for each of the two layers, the same layout as an uncompressed
            // body.
            byte[] unpackedMapData = new byte[width * height * 2 * 2];
            int unpackedMapDataPos = 0;

            if (useRleFlag) {
                while (offset < totalBuffSize) {
                    // Each record is a count and a value, both two-byte shorts. For example, count
                    // 3 and value 268 expand to the bytes 12, 1 three times.
                    short COUNT = getShort(buff, ref offset);
                    short VAL = getShort(buff, ref offset);
                    byte lVAL = (byte)(VAL);
                    byte rVAL = (byte)(VAL >> 8);

                    for (int i = 0; i < COUNT; i++) {
                        unpackedMapData[unpackedMapDataPos++] = lVAL;
                        unpackedMapData[unpackedMapDataPos++] = rVAL;
                    }
                }
            } else {
                // Uncompressed body: every two bytes are copied as they are.
                while (offset < totalBuffSize) {
                    short VAL = getShort(buff, ref offset);
                    byte lVAL = (byte)(VAL);
                    byte rVAL = (byte)(VAL >> 8);
                    unpackedMapData[unpackedMapDataPos++] = lVAL;
                    unpackedMapData[unpackedMapDataPos++] = rVAL;
                }
            }

            //配列を作る
            mapData = new short[width * height];
            propertyData = new short[width * height];
            mapDataForEditor = new short[width * height];       //作りかけのマップデータもつ
            propertyDataForEditor = new short[width * height];


            unpackedMapDataPos = 0;
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    short partsNo = getShort(unpackedMapData, ref unpackedMapDataPos);
                    // Reverses the +1 applied on save, while 0 stays empty.
                    if (partsNo != PARTS_NO_NULL) {
                        partsNo--;
                    }
                    mapData[y * width + x] = partsNo;
                    mapDataForEditor[y * width + x] = partsNo;
                }
            }

            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    short cmpPropertyData = getShort(unpackedMapData, ref unpackedMapDataPos);
                    // A stored 0 becomes -1. Every other value loses the 273 offset added on save,
                    // so 272 also decodes to -1 and 341 decodes to 68.
                    if (cmpPropertyData == 0/*Don't Use*/) {
                        cmpPropertyData--;
                    } else {
                        cmpPropertyData -= 273/*PARTSの保存個数*/;
                    }
                    propertyData[y * width + x] = cmpPropertyData;
                    propertyDataForEditor[y * width + x] = cmpPropertyData;
                }
            }
        } else {
            //配列を作る
            mapData = new short[width * height];
            // Empty file: all blocks are empty and all properties are PROPERTY_NO_NULL, using the
            // width and height already in the fields.
            propertyData = new short[width * height];
            mapDataForEditor = new short[width * height];       //作りかけのマップデータもつ
            propertyDataForEditor = new short[width * height];

            //初期化配置
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    mapData[y * width + x] = PARTS_NO_NULL;
                    mapDataForEditor[y * width + x] = PARTS_NO_NULL;

                    propertyData[y * width + x] = PROPERTY_NO_NULL;
                    propertyDataForEditor[y * width + x] = PROPERTY_NO_NULL;
                }
            }
        }

        //砲台のエディット用パーツを配置する
        makePartsLayer();

        // The file holds only play-layer values. So the editor-only cannon pieces are re-added
        // just above, and the move and shot markers are regenerated here for the whole map.
        // Because range_x equals width, old shot marks are cleared too.
        updatePropertyLayer(0, 0, width, height);

        miniMapObj.GetComponent<MiniMapScript>().initMiniMap(width, height);
    }

    /// <summary>
    /// Reads a little-endian 16-bit value and advances offset by two, e.g. the bytes 12, 1 give
    /// 268. Values from 32768 up wrap to negative in the cast, which is how the run-length flag in
    /// width shows up.
    /// </summary>
    static short getShort(byte[] buff, ref int offset) {
        int lsb = buff[offset++];
        int msb = buff[offset++];
        int data = lsb + msb * 256;
        return (short)data;
    }

    //マップ情報から、移動範囲と射撃場を作成する。
    //start_x、start_yはそのパーツが設置された位置となる。設置されているパーツの範囲分渡して欲しい。
    //端はエリア取得がはみ出るので、範囲外は自動で取得しない
    public void updatePropertyLayer(int start_x, int start_y, int range_x, int range_y) {

        //範囲を一回り大きくする
        start_x -= 5;
        start_y -= 5;
        // The region grows by 5 cells on every side. That is the farthest a move area reaches (a
        // rotate mine with length 4 marks 5 cells), so any part whose area can touch the given
        // cells is rescanned. Example: start_x 10 and range_x 3 cover columns 5 to 17 before
        // clamping.
        int end_x = start_x + range_x + 10;
        int end_y = start_y + range_y + 10;
        // Clamped to the map so the loops below stay in range.
        if (start_x < 0) {
            start_x = 0;
        }
        if (start_y < 0) {
            start_y = 0;
        }
        if (end_x > width) {
            end_x = width;
        }
        if (end_y > height) {
            end_y = height;
        }

        //自動で作るパーツ（移動範囲、射撃場、配置禁止だけは消去する）
        for (int x = start_x; x < end_x; x++) {
            for (int y = start_y; y < end_y; y++) {
                short propertyNo = propertyDataForEditor[y * width + x];
                switch (propertyNo) {
                    case PROPERTY_NO_MOVE_AREA:
                    case PROPERTY_NO_CANT_SET:
                        propertyDataForEditor[y * width + x] = PROPERTY_NO_NULL;
                        break;
                    // A shot mark can lie up to 95 columns from its cannon, beyond this margin. It
                    // is therefore cleared only when the call spans the full width, as on load.
                    case PROPERTY_NO_SHOT_MARK:
                        if (range_x == width) {
                            propertyDataForEditor[y * width + x] = PROPERTY_NO_NULL;
                        }
                        break;
                }
            }
        }

        //全体
        makePropertyLayer(start_x, start_y, end_x, end_y);
    }

    //プロパティ用の部分。プロパティはパーツによって点在する場所が異なるため、エリアで作る事が出来ない。
    //エディット中のプロパティ層に記録する事が前提である。
    //start_x～end_yはマップの範囲が来る
    private void makePropertyLayer(int start_x, int start_y, int end_x, int end_y) {
        // Scans the play layers in the region and writes generated markers into the editor
        // property layer. The region's old markers must be cleared first, because setMoveArea only
        // fills empty cells.
        for (int x = start_x; x < end_x; x++) {
            for (int y = start_y; y < end_y; y++) {
                short partsNo = mapData[y * width + x];
                short prop = propertyData[y * width + x];
                switch (partsNo) {
                    case PARTS_NO_MOVE:
                    case PARTS_NO_MOVE2:
                    case PARTS_NO_MOVE3:
                    case PARTS_NO_MOVE4:
                    case PARTS_NO_MOVE5:
                    case PARTS_NO_MOVE_SLIM:
                    case PARTS_NO_MOVE_BALLOON:
                    case PARTS_NO_MOVE_MINE:
                        //移動範囲
                        int direction = prop % 16 / 4;
                        int length = prop % 16 % 4;
                        setMoveArea(x, y, direction, length);
                        break;
                    // Only the middle cannon cell carries the cannon's property, which picks the
                    // shot direction and range.
                    case PARTS_NO_CANNON_DOWNMIDDLE:
                        //撃つ場所
                        setGunshotArea(x, y, prop);
                        break;
                    case PARTS_NO_ROTATE_MINE:
                        //移動範囲
                        direction = 2;
                        // Rotate mines always mark toward lower y, one cell further than the
                        // stored length. For example, property 2 gives length 3 and four cells,
                        // and -1 gives length 0 and one cell.
                        length = prop % 16 % 4 + 1;
                        setMoveArea(x, y, direction, length);
                        break;
                }
            }
        }
    }

    //-------------------------------
    //ブロック用の部分。エディット層に情報を追加する
    private void makePartsLayer() {
        // Works on the editor layer only. Its one shown call is after loading, because the file
        // keeps just the middle cannon cell.
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                short partsNo = mapDataForEditor[y * width + x];
                switch (partsNo) {
                    case PARTS_NO_CANNON_DOWNMIDDLE:
                        // Fills the 3x2 block around the cell: columns x-1 to x+1 of rows y and
                        // y+1, so x-1, x+1 and y+1 must lie inside the map. None of the written
                        // values equals 83, so the scan does not expand them again.
                        mapDataForEditor[(y + 1) * width + x] = PARTS_NO_CANNON_UPMIDDLE;
                        mapDataForEditor[(y + 1) * width + (x + 1)] = PARTS_NO_CANNON_UPRIGHT;
                        mapDataForEditor[y * width + (x + 1)] = PARTS_NO_CANNON_DOWNRIGHT;
                        mapDataForEditor[(y + 1) * width + (x - 1)] = PARTS_NO_CANNON_UPLEFT;
                        mapDataForEditor[y * width + (x - 1)] = PARTS_NO_CANNON_DOWNLEFT;
                        break;
                }
            }
        }
    }

    //------------------------------------------
    //移動範囲を作る部分
    public void setMoveArea(int x, int y, int direction, int length) {
        int xDif = 0;
        int yDif = 0;
        // Directions 0 to 3 step +y, +x, -y and -x.
        switch (direction) {
            case 0:
                xDif = 0;
                yDif = 1;
                break;
            case 1:
                xDif = 1;
                yDif = 0;
                break;
            case 2:
                xDif = 0;
                yDif = -1;
                break;
            case 3:
                xDif = -1;
                yDif = 0;
                break;
        }

        //自分を除いて長さ分移動範囲を作る
        for (int i = 0; i <= length; i++) {
            x += xDif;
            y += yDif;

            //範囲外は移動範囲を置かない
            if (x < 0 || y < 0 || x >= width || y >= height) {
                continue;
            }

            //空白のみ上書き可能とする
            if (propertyDataForEditor[y * width + x] != PROPERTY_NO_NULL) {
                continue;
            }

            //プロパティが必要なパーツがある場合は何もしない
            if (needProperty(mapDataForEditor[y * width + x])) {
                continue;
            }
            // A move area never replaces any property or marker, shot marks included, and skips
            // cells holding a part that needs its own property. Cells beyond such an obstacle can
            // still be marked, because the loop continues.
            propertyDataForEditor[y * width + x] = PROPERTY_NO_MOVE_AREA;
        }
    }

    //------------------------------------------
    //射撃場を作る部分
    public void setGunshotArea(int x, int y, short propertyNo) {
        // Offsets the mark horizontally only. For example, R60L at x 30 marks column 125, while
        // L30S at x 10 reaches -10 and places nothing.
        int deg = 0;
        switch (propertyNo) {
            case PROPERTY_NO_CANNON_L30S:
                deg = -SHOT_RANGE_30SHORT;
                break;
            case PROPERTY_NO_CANNON_L60S:
                deg = -SHOT_RANGE_60SHORT;
                break;
            case PROPERTY_NO_CANNON_R60S:
                deg = SHOT_RANGE_60SHORT;
                break;
            case PROPERTY_NO_CANNON_R30S:
                deg = SHOT_RANGE_30SHORT;
                break;
            case PROPERTY_NO_CANNON_L30L:
                deg = -SHOT_RANGE_30LONG;
                break;
            case PROPERTY_NO_CANNON_L60L:
                deg = -SHOT_RANGE_60LONG;
                break;
            case PROPERTY_NO_CANNON_R60L:
                deg = SHOT_RANGE_60LONG;
                break;
            case PROPERTY_NO_CANNON_R30L:
                deg = SHOT_RANGE_30LONG;
                break;
        }
        x += deg;

        if (x < 0 || y < 0 || x >= width || y >= height) {
            return;
        }

        //空白のみ上書き可能とする
        if (propertyDataForEditor[y * width + x] == PROPERTY_NO_NULL || propertyDataForEditor[y * width + x] >= PROPERTY_NO_EDIT) {
            propertyDataForEditor[y * width + x] = PROPERTY_NO_SHOT_MARK;
        }
    }

    /// <summary>
    /// Lists the parts whose cell is expected to carry a property value of its own. setMoveArea
    /// uses it to avoid covering such a cell with a move-area marker.
    /// </summary>
    public bool needProperty(short partsNo) {
        bool needsProperty = false;
        switch (partsNo) {
            case PARTS_NO_BREAK:
            case PARTS_NO_BREAK2:
            case PARTS_NO_BREAK3:
            case PARTS_NO_BREAK4:
            case PARTS_NO_BREAK5:
            case PARTS_NO_FALL:
            case PARTS_NO_FALL2:
            case PARTS_NO_FALL3:
            case PARTS_NO_FALL4:
            case PARTS_NO_FALL5:
            case PARTS_NO_MOVE:
            case PARTS_NO_MOVE2:
            case PARTS_NO_MOVE3:
            case PARTS_NO_MOVE4:
            case PARTS_NO_MOVE5:
            case PARTS_NO_MOVE_SLIM:
            case PARTS_NO_MOVE_BALLOON:
            case PARTS_NO_MOVE_FLOOR:
            case PARTS_NO_MOVE_FLOOR2:
            case PARTS_NO_CANNON_DOWNMIDDLE:
            case PARTS_NO_MONSTER_RABBIT:
            case PARTS_NO_MONSTER_FOX:
            case PARTS_NO_MONSTER_SPRING:
            case PARTS_NO_MONSTER_BAT:
            case PARTS_NO_MONSTER_OCTOPUS:
            case PARTS_NO_MONSTER_DEMON:
            case PARTS_NO_MONSTER_FISH:
            case PARTS_NO_ROTATE_MINE:
            case PARTS_NO_MONSTER_LION:
            case PARTS_NO_MONSTER_CLOUD:
            case PARTS_NO_MOVE_MINE:
                needsProperty = true;
                break;
        }
        return needsProperty;
    }
}
