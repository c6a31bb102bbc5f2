/*
 * Builds and manages the parts palette: a 4×3 grid of PartsBlockScript buttons for the selected
 * tab, the current selection, and a most-recent-first history of up to eight parts shown in tab 0.
 * partsNoSet is indexed [tab, row, column] while partsBlock is indexed [column, row], and -1 marks
 * an empty cell. Start clears the history, loads the sprites into spriteHash, which blocks read
 * through GetSprite, and builds tab 0. Selection from the grid, from the toolbar or by the delayed
 * defaultSelect runs prePartsDeselect then newPartsSelect, which also passes the part to
 * ToolBarScript.
 */
using UnityEngine;
using System.Collections;

public class PartsContentScript : MonoBehaviour {
    const int HISTORY_MAX = 8;
    const float PARTS_DRAW_SIZE = 85.0f;
    /// <summary>
    /// A cell's local position is (START_X + 85·column, START_Y − 85·row); column 2, row 1 lands at
    /// (−1487.5, 0).
    /// </summary>
    const float PARTS_DRAW_START_X = -1657.5f;
    const float PARTS_DRAW_START_Y = 85.0f;

    public const int SPRITE_2DTILED = 0;
    public const int SPRITE_PALETTE = 1;
    public const int SPRITE_PROPERTY = 2;
    public const int SPRITE_MAX = 3;

	[SerializeField] GameObject partsBlockPrefab;
    [SerializeField] GameObject tabContentObj;
    [SerializeField] public GameObject toolBarObject;
    [SerializeField] GameObject historyBorder;
    ToolBarScript tbs;

    int preX = 0;
    int preY = 0;
    /// <summary>
    /// -1 means nothing selected; setPartsAsSelected compares against this to skip reselecting the
    /// same part.
    /// </summary>
    short selectedPartsNo = -1;

    /// <summary>
    /// Entry i fills spriteHash slot i, so this order must match SPRITE_2DTILED and SPRITE_PALETTE.
    /// </summary>
    readonly string[] PARTS_SPRITE_DIR = {
        "Sprites/2DTiled",
        "Images/BlockPalette",
    };

    GameObject[,] partsBlock = new GameObject[4, 3];
    /// <summary>
    /// Most recent first; -1 marks an empty slot.
    /// </summary>
    short[] partsHistory = new short[HISTORY_MAX];
    /// <summary>
    /// Row 0 of tab 0 is fixed, and its rows 1 and 2 are overwritten from partsHistory each time
    /// tab 0 is built.
    /// </summary>
    short[,,] partsNoSet = new short[,,] { 
        //これ変更するときは下のgetTabNoFromPartsNoも変更すること
        { {0, -1, -1, 505}, {-1, -1, -1, -1}, {-1, -1, -1, -1} },//履歴
        { {1, 2, 5, 6}, {3, 4, 7, 8}, {9, -1, -1, -1} }, //パイプ
        { {16, 17, 18, 95}, {19, 20, 21, 99}, {22, 23, 24, -1} }, //障害物
        { {40, 43, 13, 15}, {41, 44, 14, 10}, {42, 12, 11, 68} }, //動作変更
        { {25, 34, -1, -1}, {28, 37, -1, -1}, {31, 69, -1, -1} }, //加速系
        { {60, 63, 45, 54}, {61, 64, 48, 57}, {62, -1, 51, 76} }, //ダメージ
        { {70, 73, -1, -1}, {71, 74, -1, -1}, {72, 75, -1, -1} }, //特殊
        { {114, 115, 120, -1}, {116, 117, 119, -1}, {100, -1, 267, -1}  }, //可動
        { {66, 88, -1, -1}, {93, 87, -1, -1}, {79, 80, -1, -1}  }, //隔壁
        { {104, 109, 108, 113}, {105, 110, 107, 112}, {106, 111, -1, -1}  }, //障害物関連
        { {500, 504, 502, -1}, {501, 83, 503, -1}, {89, -1, -1, -1}  }, //大砲
        { {256, 257, 258, 268}, {261, 263, 269, 259}, {265, 260, 266, -1}  }, //武器1
        { {152, 153, 154, -1}, {144, 145, 146, 147}, {-1, -1, -1, -1}  }, //武器2
    };

    readonly string[] propertySpriteNames = {
        "Images/block_property_time1",
        "Images/block_property_time2",
        "Images/block_property_time3",
        "Images/block_property_time4",
        "Images/block_property_right1",
        "Images/block_property_right2",
        "Images/block_property_right3",
        "Images/block_property_right4",
        "Images/block_property_left1",
        "Images/block_property_left2",
        "Images/block_property_left3",
        "Images/block_property_left4",
        "Images/block_property_rotate_right1",
        "Images/block_property_rotate_right2",
        "Images/block_property_rotate_left1",
        "Images/block_property_rotate_left2",
        "Images/block_property_both"
    };

    /// <summary>
    /// One table per SPRITE_ kind, keyed by sprite name, or by full resource path for property
    /// sprites.
    /// </summary>
    public System.Collections.Hashtable[] spriteHash;

    // Use this for initialization
    void Start () {
        for(int i=0; i<HISTORY_MAX; i++){
            partsHistory[i] = -1;
        }
        loadSpriteAll();

        preX = 0;
        preY = 0;
        makePartsGrid(0);		
	}
	
	// Update is called once per frame
	void Update () {
	}

    void loadSpriteAll()
    {
        spriteHash = new System.Collections.Hashtable[SPRITE_MAX];

        for (int j = 0; j < SPRITE_MAX; j++)
        {
            spriteHash[j] = new System.Collections.Hashtable();
        }

        for (int i = 0; i < PARTS_SPRITE_DIR.Length; i++)
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>(PARTS_SPRITE_DIR[i]);
            for (int j = 0; j < sprites.Length; j++)
            {
                // Hashtable.Add throws on a duplicate key, so two sprites with the same name in
                // one folder stop the loading.
                spriteHash[i].Add(sprites[j].name, sprites[j]);
            }
        }

        for (int i = 0; i < propertySpriteNames.Length; i++)
        {
            Sprite spr = Resources.Load(propertySpriteNames[i], typeof(Sprite)) as Sprite;
            spriteHash[SPRITE_PROPERTY].Add(propertySpriteNames[i], spr);
        }
    }

    void defaultSelect(){
        selectedPartsNo = -1;
        // Resetting to -1 first keeps setPartsAsSelected from returning early when the new grid's
        // first part equals the old selection.
        setPartsAsSelected(0,0);
        preX = 0;
        preY = 0;
    }

    public void setPartsAsSelected(int x, int y){
        short partsNo = partsNoSet[tabContentObj.GetComponent<TabContentScript>().getSelectedTabNo(), y, x];

        // Variants map to the part that stands for their group: 95 and 99 to 94 and 98, pipe
        // pieces 1, 2, 4 to 3 and 5, 6, 8 to 7, cannon pieces 500 to 504 to 83, so picking another
        // member of the same group is no new selection.
        switch(partsNo){
        case 95 :
            partsNo = 94;
            break;
        case 99 :
            partsNo = 98;
            break;
        case 1 :
        case 2 :
        case 4 :
            partsNo = 3;
            break;
        case 5 :
        case 6 :
        case 8 :
            partsNo = 7;
            break;
        case 500 :
        case 501 :
        case 502 :
        case 503 :
        case 504 :
            partsNo = 83;
            break;
        }

        if( selectedPartsNo == partsNo ){return;}
                
        // Deselects with the previous part number, so a group turns off all of its cells.
        prePartsDeselect(preX, preY, selectedPartsNo);
        selectedPartsNo = partsNo;
        newPartsSelect(x, y, partsNo);
        preX = x;
        preY = y;
    }

    //ツールバーがセレクトされた
    public void setPartsAsSelectedToolBar(PartsBlockScript pbs){
        short partsNo = (short)pbs.partsNo;
        prePartsDeselect(preX, preY, selectedPartsNo);
        if(tbs == null){tbs = toolBarObject.GetComponent<ToolBarScript>();}
        tbs.disableSelectedHistoryButtonMaker(pbs.partsNo);

        int tabNo = getTabNoFromPartsNo(pbs.partsNo);
        int selectTab = tabContentObj.GetComponent<TabContentScript>().getSelectedTabNo();
        bool useFlg = false;

        // Part 0 exists only in tab 0, for which getTabNoFromPartsNo, skipping tab 0, returns -1.
        if(pbs.partsNo == 0){tabNo = 0;}

        // The grid is marked only when the part can be on the current tab; otherwise only the
        // toolbar button shows the selection.
        if (tabNo == selectTab || selectTab == 0) //タブが一致していれば処理(あとは最近使ったブロックタブのために 暫定
        {
            //pcs.setPartsAsSelectedはpartsBlockの状態的に使用できないので専用の処理をする
            for (int y = 0; y < partsNoSet.GetLength(1); y++)
            {
                for (int x = 0; x < partsNoSet.GetLength(2); x++)
                {
                    if (partsNoSet[selectTab, y, x] == partsNo)
                    {
                        // Compares the raw number, so grouped variants are found at their own
                        // cell; break leaves only the column loop, so each row marks at most its
                        // first match.
                        newPartsSelect(x, y, partsNo);
                        preX = x;
                        preY = y;
                        useFlg = true;
                        break;
                    }
                }
            }
        }
        // Stored the way setPartsAsSelected stores them, so both paths keep selectedPartsNo in the
        // same form.
        if (partsNo == 95)
        {
            partsNo = 94;
        }
        else if (partsNo == 99)
        {
            partsNo = 98;
        }
        pbs.partsSelectToolBar();
        selectedPartsNo = partsNo;
    }
        
	void prePartsDeselect(int x, int y, short partsNo){
        if(tbs == null){tbs = toolBarObject.GetComponent<ToolBarScript>();}
        tbs.disableSelectedHistoryButtonMaker(-1);
        // Group parts span fixed cells: 3 covers columns 0 to 1 of rows 0 to 1, 7 covers columns 2
        // to 3, and 83 covers columns 0 to 2.
        switch (partsNo) {
        //ブロック2x2も対応
        case 3 :
            partsBlock[0, 1].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[0, 0].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[1, 0].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[1, 1].GetComponent<PartsBlockScript>().partsDeselect();
            break;
        case 7 :
            partsBlock[2, 1].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[2, 0].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[3, 0].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[3, 1].GetComponent<PartsBlockScript>().partsDeselect();
            break;
        //ブロック2x3も対応
        case 83 : 
            partsBlock[0, 0].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[0, 1].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[1, 0].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[1, 1].GetComponent<PartsBlockScript>().partsDeselect();
            partsBlock[2, 0].GetComponent<PartsBlockScript>().partsDeselect();            
            partsBlock[2, 1].GetComponent<PartsBlockScript>().partsDeselect();
            break;
        default:
            // Cells whose entry is -1 get no block, so the slot can be null.
            if(partsBlock[x,y] != null){
                partsBlock[x,y].GetComponent<PartsBlockScript>().partsDeselect();
            }
            break;
        }
    }
    void newPartsSelect(int x, int y, short partsNo){
        switch (partsNo) {
         //ブロック2x2も対応
        case 3 :
            partsBlock[0, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[0, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[1, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[1, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            break;
        case 7 :
            partsBlock[2, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[2, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[3, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[3, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            break;
        //ブロック2x3も対応
        case 83 :
            partsBlock[0, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[0, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[1, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[1, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[2, 0].GetComponent<PartsBlockScript>().enableSelectedMaker();
            partsBlock[2, 1].GetComponent<PartsBlockScript>().enableSelectedMaker();
            break;
        // Single parts play the animated partsSelect; group cells only show the static marker.
        default:
            partsBlock[x,y].GetComponent<PartsBlockScript>().partsSelect();
            break;
        }

        if(tbs == null){tbs = toolBarObject.GetComponent<ToolBarScript>();}
        tbs.partsHistorySelect(partsNo);
    }

    public short getSelectedPartsNo(){
        return (selectedPartsNo);
    }

    public void makePartsGrid(int tab) {
        historyBorder.SetActive(false);
        if(tab == 0){
            for (int i = 0; i < HISTORY_MAX; i++) {
                // History slot i goes to row i/4+1, column i%4, so slots 0 to 3 fill row 1 and
                // slots 4 to 7 row 2; slot 5 lands at row 2, column 1.
                int y = i / 4 + 1;
                int x = i % 4;
                if(y < partsNoSet.GetLength(1) && x < partsNoSet.GetLength(2)){
                    partsNoSet[0, i / 4 + 1, i % 4] = partsHistory[i];
                }
            }
            historyBorder.SetActive(true);
        }

        for (int x = 0; x < partsBlock.GetLength(0); x++) {
            for (int y = 0; y < partsBlock.GetLength(1); y++) {

                // Cells left empty keep a reference to the destroyed block; Unity's overloaded ==
                // makes it compare equal to null, which the check in prePartsDeselect relies on.
                Destroy( partsBlock[x,y] );
                
                if (partsNoSet[tab, y, x] != -1) {			
                    partsBlock[x,y] = (GameObject)Instantiate(partsBlockPrefab);
                    PartsBlockScript pbs = partsBlock[x,y].GetComponent<PartsBlockScript>();
                    pbs.partsNo = partsNoSet[tab, y, x];
                    pbs.x = x;
                    pbs.y = y;
                    // setPcs comes before the block's Start, which needs pcs to fetch its sprite.
                    pbs.setPcs(this);
                    partsBlock[x,y].transform.SetParent(transform, false);
                    partsBlock[x,y].transform.localScale = new Vector3(1,1,1);
                    partsBlock[x,y].transform.localPosition = new Vector3(PARTS_DRAW_START_X+PARTS_DRAW_SIZE*x, PARTS_DRAW_START_Y-PARTS_DRAW_SIZE*y, 0);
                    partsBlock[x,y].SetActive(true);
                }
            }
        }				

        // Delayed so the new blocks have run Start, which finds the selection effect that
        // partsSelect moves, before cell (0,0) is selected.
        Invoke("defaultSelect", 0.3f);
    }

    public void addHistory(short partsNo, bool init=false){
        // Parts picked while the history tab is open are not recorded, unless init is set.
        if(!init && tabContentObj.GetComponent<TabContentScript>().getSelectedTabNo() == 0){return;}

        //不要なブロックはスルー
        switch(partsNo){
        // 94 and 98 are stored as 95 and 99, the reverse of the mapping in setPartsAsSelected, so
        // the history holds the palette's own variant.
        case 94 : 
            partsNo = 95;
            break;
        case 98 : 
            partsNo = 99;
            break;
        }

        switch(partsNo){
        // Part 0, pipe pieces, cannon pieces and 505 are never recorded.
        case 0 :
        case 1 :
        case 2 :
        case 3 :
        case 4 :
        case 5 :
        case 6 :
        case 7 :
        case 8 :
        case 500 :
        case 501 :
        case 502 :
        case 503 :
        case 504 :
        case 505 :
        case 83 : 
            break;
        default:
            //新しいもので差し替える
            bool slided = true;
            for(int i=0; i<HISTORY_MAX; i++){
                if( partsHistory[i] == partsNo ){
                    deleteHistory(i);slided = false;
                }
            }
            if(slided == true){deleteHistory(HISTORY_MAX-1);}
            partsHistory[0] = partsNo;
            break;
        }
        if(!init){
            if(tbs == null){tbs = toolBarObject.GetComponent<ToolBarScript>();}
            tbs.setHistory(partsHistory);
        }
    }

    /// <summary>
    /// Drops entry idx by shifting entries 0 to idx−1 down one slot, leaving a stale copy in slot 0
    /// for the caller to overwrite. E.g. [a,b,c,d,…] with idx 2 becomes [a,a,b,d,…], and addHistory
    /// writing c to slot 0 gives [c,a,b,d,…]. The -1 written first survives only when idx is 0.
    /// </summary>
    void deleteHistory(int idx){
        partsHistory[idx] = -1;
        for(int j=idx; j>0; j--){
            partsHistory[j] = partsHistory[j-1];
        }
    }

    /// <summary>
    /// Returns the first regular tab (1 and up) holding the part, e.g. 83 gives 10; parts only in
    /// tab 0, such as 0 and 505, give -1.
    /// </summary>
    public int getTabNoFromPartsNo(int partsNo){
        for(int tabNo = 1; tabNo < partsNoSet.GetLength(0); tabNo++){
            for (int y = 0; y < partsNoSet.GetLength(1); y++) {
                for (int x = 0; x < partsNoSet.GetLength(2); x++) {
                    if(partsNoSet[tabNo, y, x] == partsNo){return tabNo;}
                }
            }
        }
        return -1;
    }
}
