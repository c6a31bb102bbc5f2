/*
 * Fills a horizontal list with ScrollItemView tiles from three sources: preset stages from a CSV,
 * local user stage slots, and pages of published stages fetched from a server. Each tile's button
 * gets two listeners, one passing the choice to Compo.EventHandler and one calling ClickedItem to
 * brighten that tile and dim the rest. ShowPreset and ShowMyStage clear the list first, while
 * ShowPublishedUserStage appends and keeps a single NextFind button at the end for paging.
 * ExecuteClickItem replays a click by stage ID and scrolls to that tile.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ScrollView : MonoBehaviour
{
	public GameObject ScrollItemViewPrefab;
	public GameObject NextFindPrefab;
	public ScrollRect ScrollRect;

	/// <summary>
	/// Both label arrays are indexed by user tag ID minus one and must stay the same length,
	/// because GetCategorySprite clamps with the Japanese array's length.
	/// </summary>
	string[] JapaneseCategoryLabel = {"label_01_biginner", 
									  "label_02_large", 
									  "label_03_dotpic", 
									  "label_04_auto",
									  "label_05_deathgame",
									  "label_06_other"};

	string[] EnglishCategoryLabel = {"label_01_biginner_en", 
									  "label_02_large_en", 
									  "label_03_dotpic_en", 
									  "label_04_auto_en",
									  "label_05_deathgame_en",
									  "label_06_other_en"};

	public Color UnSelectedColor = new Color(0.5f, 0.5f, 0.5f);

	public void ShowPreset(){
		var csv = GameData.csvPresetStage;
		Clear();
		csv.Fetch(record => {
			var PresetStageItem = Instantiate(ScrollItemViewPrefab) as GameObject;
			PresetStageItem.transform.SetParent( this.transform, false );

			
			var ItemView = PresetStageItem.GetComponent<ScrollItemView>();
			// StageID is stored so that ExecuteClickItem can later find this tile by ID.
			ItemView.StageID = record["StageID"];
			ItemView.GetButton().onClick.AddListener(()=>{
				Compo.EventHandler.OnClickPresetStageThumbnail(record["StageID"]);
			});
			ItemView.GetButton().onClick.AddListener(()=>{
				ClickedItem(ItemView.GetInstanceID());
			});

			if(Application.systemLanguage == SystemLanguage.Japanese){
				ItemView.Info1.text = record["JapaneseTitle"];
			}else{
				ItemView.Info1.text = record["EnglishTitle"];
			}

			//---------------------
			// load thumbnail
			//---------------------
			ItemView.MainThumbnail.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts2", record["StageID"] + "Thumbnail");
			ItemView.LoadStageThumbnailFromResource(record["StageID"] + "Thumbnail");

			//---------------------
			// stage clear check
			//---------------------
			MyScore.MyScoreItem item;
			// A stored score shows the mini flag; with no score the full-size flag is shown.
			if(Compo.MyScore.FindScore(record["StageID"], out item)){
				ItemView.LoadFlag(record["StageID"] + "Flag", true);
			}else{
				ItemView.LoadFlag(record["StageID"] + "Flag", false);
			}
		});
	}

	public void ShowMyStage(){
		Clear();
		for(int idx = 0; idx < UserStage.MaxUserStages; idx++)
		{
			// Copy of the loop index, so each click listener keeps its own slot number instead of
			// the shared loop variable.
			int slot = idx;
			var MyStageItem = Instantiate(ScrollItemViewPrefab) as GameObject;
			MyStageItem.transform.SetParent( this.transform, false );
			var ItemView = MyStageItem.GetComponent<ScrollItemView>();
			// Every slot below MaxUserStages gets a tile, filled from that slot's saved meta; its
			// picture is read from UserStagePathBase/slot/thumbnail.png.
			StageMetaItem meta = UserStage.LoadUserStageMeta(slot);
			ItemView.StageID = meta.StageID;
			Sprite CategorySprite = GetCategorySprite(meta.UserTagID);
			ItemView.LeftUpIcon.sprite = CategorySprite;
			ItemView.LeftUpIcon.color = Color.white;

			ItemView.GetButton().onClick.AddListener(()=>{
				Compo.EventHandler.OnClickMyStageThumbnail(slot);
			});
			ItemView.GetButton().onClick.AddListener(()=>{
				ClickedItem(ItemView.GetInstanceID());
			});

			ItemView.Info1.text = meta.StageName;
			//---------------------
			// load thumbnail
			//---------------------
			string BgSpriteName = GameData.csvBgList.GetValue(meta.BGID, "SpriteName");
			var BgSprite = SpriteMaster.GetSprite("MenuParts2", BgSpriteName);
			ItemView.MainThumbnail.GetComponent<Image>().sprite = BgSprite;

			ItemView.LoadStageThumbnail(string.Format("{0}/{1}/thumbnail.png", UserStage.UserStagePathBase, slot));
		}
	}

	/// <summary>
	/// Maps a one-based tag ID string to a category label sprite in the system language. For
	/// example, "3" becomes index 2, label_03_dotpic or label_03_dotpic_en; "0" clamps up to 0 and
	/// "9" clamps down to 5. A non-numeric string makes int.Parse throw.
	/// </summary>
	public Sprite GetCategorySprite(string userTagID)
	{
		Sprite CategorySprite;
		int tagCategory = int.Parse(userTagID); // not idx
		tagCategory     = Mathf.Clamp(tagCategory - 1, 0, JapaneseCategoryLabel.Length-1); // to idx
		
		if(Application.systemLanguage == SystemLanguage.Japanese){
			CategorySprite = SpriteMaster.GetSprite("MenuParts", JapaneseCategoryLabel[tagCategory]);
		}else{
			CategorySprite = SpriteMaster.GetSprite("MenuParts", EnglishCategoryLabel[tagCategory]);
		}
		return CategorySprite;
	}

	/// <summary>
	/// Destroy only takes effect at the end of the frame, so DetachChildren removes the children
	/// from the hierarchy at once; tiles added right after are then not mixed with the old ones or
	/// found by GetComponentsInChildren.
	/// </summary>
	public void Clear(){
		foreach (Transform child in this.transform) {
			GameObject.Destroy(child.gameObject);
		}
		this.transform.DetachChildren();
	}

	public void ShowPublishedUserStage(List<StageMetaItem> records, Action<StageMetaItem> onFinishedFirstItem = null){
		// Cleanning...
		string NextFindButtonName = "NextFindButton";
		// Existing tiles are kept, so each page is appended. Only the old NextFind button is
		// removed, and it is unparented first so it leaves the hierarchy before its deferred
		// destroy; a new one is added after the new tiles so it stays last.
		var oldNextFindButton = transform.FindChild(NextFindButtonName);
		if(oldNextFindButton != null){
			oldNextFindButton.SetParent(null);
			Destroy(oldNextFindButton.gameObject);
		}

		for(int idx = 0; idx < records.Count; idx += 1) 
		{
			var item = records[idx];
			var PublishedStageItem = Instantiate(ScrollItemViewPrefab) as GameObject;
			PublishedStageItem.transform.SetParent( this.transform, false );
			
			var ItemView = PublishedStageItem.GetComponent<ScrollItemView>();
			ItemView.StageID = item.StageID;

			Sprite CategorySprite = GetCategorySprite(item.UserTagID);
			ItemView.LeftUpIcon.sprite = CategorySprite;
			ItemView.LeftUpIcon.color = Color.white;

			// Any official tag other than "0" shows the recommend badge.
			if(item.OfficialTagID != "0"){
				ItemView.RecommendIcon.color = Color.white;
			}

			ItemView.GetButton().onClick.AddListener(()=>{
				Compo.EventHandler.OnClickOtherUserStageThumbnail(item);
			});
			ItemView.GetButton().onClick.AddListener(()=>{
				ClickedItem(ItemView.GetInstanceID());
			});

			ItemView.Info1.text = item.StageName;
			//---------------------
			// load thumbnail
			//---------------------
			string BgSpriteName = GameData.csvBgList.GetValue(item.BGID, "SpriteName");
			var BgSprite = SpriteMaster.GetSprite("MenuParts2", BgSpriteName);
			ItemView.MainThumbnail.GetComponent<Image>().sprite = BgSprite;

			// The coroutine runs on the tile, so it stops if the tile is destroyed. The downloaded
			// image is cached through OtherUserStage.AddThumbnail and the returned path is loaded.
			// onFinishedFirstItem fires only when the first record's thumbnail arrives, matched by
			// reference, and never for an empty list.
			ItemView.StartCoroutine(Compo.ApiClient.API_GETTHUMBNAIL(item.StageID, image => {
				ItemView.LoadStageThumbnail(OtherUserStage.AddThumbnail(item.StageID, image));
				if(item == records[0] && onFinishedFirstItem != null){
					onFinishedFirstItem(item);
				}
			}));
		}

		var NextFindButton = Instantiate(NextFindPrefab) as GameObject;
		NextFindButton.name = NextFindButtonName;
		NextFindButton.GetComponent<Button>().onClick.AddListener(()=>{
			FindNext();
		});
		NextFindButton.transform.SetParent( this.transform, false );
	}

	void FindNext(){
		Compo.ApiClient.FindNext();
	}

	/// <summary>
	/// Compares Unity instance IDs, so only the clicked tile becomes bright and every other tile in
	/// this list is dimmed.
	/// </summary>
	void ClickedItem(int instanceId){
		ScrollItemView[] Items = transform.GetComponentsInChildren<ScrollItemView>();
		for(int i=0; i < Items.Length; i++){
			if(Items[i].GetInstanceID() == instanceId){
				Items[i].Blightness = true;
			}else{
				Items[i].Blightness = false;
			}
		}
	}

	/// <summary>
	/// With an ID, this finds the first matching tile and scrolls to its fraction of the list: with
	/// 10 tiles and a match at index 4 the position is 0.4, and the last tile is set to 1 instead
	/// of 0.9. With no ID it picks the first tile at position 0. If nothing matches, nothing is
	/// clicked or scrolled.
	/// </summary>
	public void ExecuteClickItem(string StageID = ""){
		ScrollItemView[] Items = transform.GetComponentsInChildren<ScrollItemView>();
		Button button = null;
		float horizontalNormalizedPosition = 0f;
		if(StageID != string.Empty){
			for(int i=0; i < Items.Length; i++){
				if(Items[i].StageID == StageID){
					button = Items[i].GetButton();
					horizontalNormalizedPosition = 1f * i / Items.Length;
					if(i == Items.Length - 1){
						horizontalNormalizedPosition = 1f;
					}
					break;
				}
			} 
		}else if(Items.Length > 0){
			button = Items[0].GetButton();
			horizontalNormalizedPosition = 0f;
		}

		if(button != null){
			button.onClick.Invoke();
			// The position is set on Compo.MainPanel.ScrollView's ScrollRect, not necessarily on
			// this instance's.
			Compo.MainPanel.ScrollView.ScrollRect.horizontalNormalizedPosition = horizontalNormalizedPosition;
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
