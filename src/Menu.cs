/*
 * Drives the menu scene. Start hides banner ads, restores the BGM setting and player color,
 * prepares save data, and then switches on the static CurrentScene to choose which panel or flow
 * to show. StartPresetPlay and StartOtherUserStagePlay set CurrentScene before loading the "play"
 * level, and the play scene's scene name is set back to "Menu", so that value carries over. After
 * a cleared stage, ShowResult records medals for preset stages (IDs starting with "Stage") or
 * reports the clear through the API for other stages. It then shows the result panel, whose OK
 * callback resumes the matching flow. SwitchPanel shows one panel by moving it to the local origin
 * and pushes every other panel off-screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Play;
using System.Collections.Generic;

public class Menu : MonoBehaviour {



	// ----------------------------------
	// Privates
	// ----------------------------------


	private Vector3 OuterScreenOffset = new Vector3(800, 500, 0);



	// ----------------------------------
	// Publics
	// ----------------------------------
	
	public static string PlayingStageID = string.Empty;
	
	/// <summary>
	/// Static so the value survives loading "play" and coming back. On first launch it still holds
	/// its default value of 0, which is SCENE_NONE, so the cover panel is shown.
	/// </summary>
	public static SceneStatus CurrentScene;
	
	/// <summary>
	/// The star total for the stage being played. ResultPanel shows it as "got / total" only when
	/// it is above 0.
	/// </summary>
	public static int PlayingStageStarCount;

	/// <summary>
	/// SwitchPanel matches entries by GameObject name, and each entry's index sets its off-screen
	/// offset.
	/// </summary>
	public RectTransform[] PanelList;
	public ResultPanel ResultPanel;
	/// <summary>
	/// Start makes these buttons non-interactable and skips null entries.
	/// </summary>
	public Button[] DisableButtons;

	
	/// <summary>
	/// Every SwitchPanel call overwrites this. The initial value matches the panel shown by
	/// default.
	/// </summary>
	public string LastPanelName = "CoverPanel";



	bool IntersAdShowing = false;


	/// <summary>
	/// Sets up the save locations under persistentDataPath. It has to run before the editor branch
	/// of Start loads meta from UserStage.
	/// </summary>
	void Initiate() {
		
		// ----------------------------------------
		// セーブデータ初期化 
		// ----------------------------------------
		UserStage.Initiate(Application.persistentDataPath);
		OtherUserStage.Initiate(Application.persistentDataPath);
		
		// もし現在の作業用データがなければ作成
		if (System.IO.File.Exists(Shared.CurrentStageDataPath) == false) {
			// Creates small-sized working data only when the file is absent, so an existing work
			// in progress is kept.
			Shared.ResetStageData(Shared.StageSize.STAGE_S);
		}
	}
	
	/// <summary>
	/// Devel時のみ表示する画像を表示する
	/// </summary>
	void DevelSetting() {
		GameObject.Find("DevelSigin").SetActive(true);
	}
	
	/// <summary>
	/// Public時のみ表示する画像を削除する
	/// </summary>
	void PublicSetting() {
		// GameObject.Find returns null when no active object has this name, so the object must
		// exist and be active here or SetActive throws.
		GameObject.Find("DevelSigin").SetActive(false);
	}

	// Use this for initialization
	void Start () {
		// Start always takes the public path, which hides the devel sign.
		PublicSetting();

		// ----------------------------------------
		// Banner表示(and not show Banners)
		// ----------------------------------------
			// Disable All Banners
			if (Compo.AdfurikunUtility != null) {
				// Hides banner slots 0 to 4. The whole block is skipped when the ad utility is
				// absent.
				Compo.AdfurikunUtility.hideBannerAd(0);
				Compo.AdfurikunUtility.hideBannerAd(1);
				Compo.AdfurikunUtility.hideBannerAd(2);
				Compo.AdfurikunUtility.hideBannerAd(3);
				Compo.AdfurikunUtility.hideBannerAd(4);
			}
		
		// ----------------------------------------
		// BGM設定値の取得
		// ----------------------------------------
		
		Compo.AudioMaster.Enabled = Shared.BGMEnabled;
		
		Initiate();
		
		// Load user setting
		Shared.PlayerColor = UserSetting.Instance.PlayerColor;

		switch (CurrentScene) {
		case SceneStatus.SCENE_EDITOR:
			{
				// save lastplay at editor
				StageMetaItem meta = UserStage.LoadUserStageMeta(UserStage.CurrentSlot);
				// Copies the editor base position kept in PlayerPrefs into the current slot's
				// meta. GetInt yields 0 when a key is absent.
				meta.EDITOR_BASE_X = PlayerPrefs.GetInt("BASE_X");
				meta.EDITOR_BASE_Y = PlayerPrefs.GetInt("BASE_Y");
				UserStage.SaveUserStageMeta(UserStage.CurrentSlot, meta);
				
				Compo.EventHandler.OnClickEditButton();
				break;
			}
		case SceneStatus.SCENE_NONE:
			{
				SwitchPanel("CoverPanel");
				
				break;
			}
		case SceneStatus.SCENE_PLAYER_PRESET: {
				// If play player at first -> Show result dialog with callback
				
				if (Play.Interface.clear) {
					// Clears the listeners added at runtime before adding a new one, so repeated
					// returns don't stack several OK callbacks.
					ResultPanel.OKButton.onClick.RemoveAllListeners();
					ResultPanel.OKButton.onClick.AddListener(() => {
						
						Compo.EventHandler.OnClickPlayButtonAtMainPanel();
					});
					ShowResult();
					
				} else {
					// When the stage was not cleared, there is no result screen and control goes
					// straight back to the preset play list.
					Compo.EventHandler.OnClickPlayButtonAtMainPanel();
				}
				
				break;
			}

		case SceneStatus.SCENE_PLAYER_PUBLIC: 
			{
				if (Play.Interface.clear) {
					ResultPanel.OKButton.onClick.RemoveAllListeners();
					ResultPanel.OKButton.onClick.AddListener(() => {
						
						// After OK, cached search results are shown when there are any. A download
						// search starts only when the cache is empty.
						if (!ShowSearchCache() ) {
							// Down load start search action
							Compo.EventHandler.OnClickSearchButton(true);
						}
						
					});
					ShowResult();
					
				} else {
					
					// The flag passed to OnClickSearchButton is false when cached results are
					// already on screen and true when a download is needed.
					if (ShowSearchCache()) {
						Compo.EventHandler.OnClickSearchButton(false);
					} else {
						// Down load start search action
						Compo.EventHandler.OnClickSearchButton(true);
					}
				}
				
				
				break;
				
			}
		case SceneStatus.SCENE_WEBCAM:
			{
				SwitchPanel("CoverPanel");
				
				break;
			}
		
		default:{
			SwitchPanel("CoverPanel");
			break;
		}
		}
		
		
		// FindObjectsOfType returns only active objects, so only buttons active at this moment get
		// the sound-effect listener.
		Button[] buttons = MonoBehaviour.FindObjectsOfType<Button>();
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].onClick.AddListener(Compo.EventHandler.OnClickButtonForSE);
		}
		

		for (int i = 0; i < DisableButtons.Length; i++) {
			if (DisableButtons[i] != null) {
				DisableButtons[i].interactable = false;
			}
		}
		
		// Find must locate an active object here, or the call throws.
		GameObject.Find("RecentInformationLayout").SetActive(false);
			
	}
	
	// キャッシュにあれば表示する
	bool ShowSearchCache() {
		
		// Returns true when the cache held at least one meta and the list was shown. The item
		// callback ignores its argument and opens StageDetailPanel.CurrentStageID.
		List<StageMetaItem> meta = OtherUserStage.LoadFromCache();
		if (meta.Count > 0) {
			Compo.MainPanel.ScrollView.ShowPublishedUserStage(meta, item => {
				Compo.MainPanel.ScrollView.ExecuteClickItem(StageDetailPanel.CurrentStageID);
			});
			
			return true;
		} else {
			return false;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void AdfurikunIntersAdClose(int index) {
	}

	/// <summary>
	/// The custom close of an interstitial ad quits the application.
	/// </summary>
	public void AdfurikunIntersAdCustomClose(int index) {
		Application.Quit();
	}
	
#region Show Result
	
	/// <summary>
	/// ステージ結果を表示する
	/// </summary>
	public void ShowResult() {
		
		// Save score medal
		bool isPreset = System.Text.RegularExpressions.Regex.Match(PlayingStageID, "^Stage").Success;
		
		
		string stageName = string.Empty;
		#region Check medal
		bool ClearTimeMedal = false;
		bool StarCountMedal = false;
		bool RetryCountMedal = false;
		
		
		// Preset stages get medals, a saved score and a localized name. Other stages only send a
		// CLEAR count to the API, so stageName stays empty.
		if (isPreset) {
			// if PresetStage
			CSVReader.CSVRecord stageInfo = GameData.csvPresetStage.GetRecord(PlayingStageID);
			
			// The time medal needs a clear time at or under the CSV value: limit 60 with time 58
			// gives true, with time 61 false. The star medal needs an exact match with the CSV
			// count, and the retry medal needs zero misses.
			ClearTimeMedal = int.Parse(stageInfo ["ClearTime"]) >= Play.Interface.getTime();
			StarCountMedal = int.Parse(stageInfo ["StarCount"]) == Play.Interface.getCoin();
			RetryCountMedal = Play.Interface.getMiss() == 0;
			
			// SetScore keeps only the best values per stage, so a worse run does not lower a
			// stored record.
			Compo.MyScore.SetScore(PlayingStageID, Play.Interface.getTime(), Play.Interface.getCoin(), Play.Interface.getMiss(), ClearTimeMedal, StarCountMedal, RetryCountMedal);
			if (Application.systemLanguage == SystemLanguage.Japanese) {
				stageName = stageInfo ["JapaneseTitle"];
			} else {
				stageName = stageInfo ["EnglishTitle"];
			}
		} else {
			// or OtherUserStage's map
			Compo.ApiClient.API_IncValue("CLEAR", PlayingStageID);
		}
		#endregion
		
		// Show result
		SwitchPanel("ResultPanel");
		// The total star count comes from the static value set when play started, not from the
		// CSV.
		ResultPanel.Show(Play.Interface.getTime(), Play.Interface.getCoin(), PlayingStageStarCount, Play.Interface.getMiss());
		
		if (isPreset) {
			ResultPanel.ShowMedal(stageName, ClearTimeMedal, StarCountMedal, RetryCountMedal);
		}
		
	}
#endregion
	
	/// <summary>
	/// Marks panelName as current. A name that matches no entry pushes every panel off-screen.
	/// </summary>
	public void SwitchPanel(string panelName) {
	
		LastPanelName = panelName;
	
		for (int i = 0; i < PanelList.Length; i++) {

			if (PanelList[i].name == panelName) {
				PanelList[i].localPosition = new Vector3(0, 0, 0);
			} else {
				// Example: with a list of three panels and the match at index 1, panel 0 goes to
				// (800,500) and panel 2 to (2400,1500).
				PanelList[i].localPosition = OuterScreenOffset * (i+1);
			}
			
			
			// Result以外はResult用Banner広告を止める //
			if (panelName == "ResultPanel") {
				// Banner slot 2 is shown only while the result panel is current and hidden for any
				// other panel.
				if (Compo.AdfurikunUtility != null) {
					Compo.AdfurikunUtility.showBannerAd(2);
				}
			} else if (Compo.AdfurikunUtility != null) {
				Compo.AdfurikunUtility.hideBannerAd(2);
			}


			switch (panelName) {
				case "CoverPanel":
					{
						RawImage webCamNoEntry = GameObject.Find("WebCamNoEntry").GetComponent<RawImage>();    // 画面外なら表示されていないので参照不可
						Image webCamTakePictureButton = GameObject.Find("TakePictureButton").GetComponent<Image>();    // 画面外なら表示されていないので参照不可
						Text webCamTakePictureButtonText = GameObject.Find("TakePictureButtonText").GetComponent<Text>();    // 画面外なら表示されていないので参照不可
						Button takePictureButton = GameObject.Find("TakePictureButton").GetComponent<Button>();    // 画面外なら表示されていないので参照不可
                    // With at least one camera device, the picture button is enabled and tinted
                    // white. With none, the Button component is disabled and the images and text
                    // are grayed.
                    if (WebCamTexture.devices.Length > 0) 
                    { 
                            webCamNoEntry.enabled = false;
							webCamNoEntry.color = Color.white;
							takePictureButton.enabled = true;
							webCamTakePictureButtonText.color = Color.white;
							webCamTakePictureButton.color = Color.white;
                           
                    }
                    else
                    {
							webCamNoEntry.enabled = true;
							webCamNoEntry.color = Color.gray;
							takePictureButton.enabled = false;
							webCamTakePictureButtonText.color = Color.gray;
							webCamTakePictureButton.color = Color.gray;
                    }

				
						// Showing the cover panel also refreshes the scroll view with the preset
						// stage list.
						Compo.MainPanel.ScrollView.ShowPreset();
						break;
					}
				default: {
						break;
					}
			}
		}
	}
	
	/// <summary>
	/// Stores the static state that Menu.Start reads on return, then hands Play.Interface the map
	/// bytes and resource paths. The Resources asset at StageID + "/map" must exist, or asset is
	/// null and .bytes throws.
	/// </summary>
	public static void StartPresetPlay(string StageID, string Player = "Player/playerA/Player", bool async = false) {
		
		CurrentScene = SceneStatus.SCENE_PLAYER_PRESET;
		
		
		PlayingStageID = StageID;
		
		// int.Parse throws when the CSV StarCount value is not an integer.
		PlayingStageStarCount = int.Parse( GameData.csvPresetStage.GetValue(StageID, "StarCount") );
		
		TextAsset asset = Resources.Load(StageID + "/map") as TextAsset;
		byte[] map = asset.bytes;
		
		string background = StageID + "/bg";
		
		Shared.PlayingStageThumbnailPath = StageID + "Thumbnail";
		// Always passes sixteen hint paths, 0 to 15, whether or not each resource exists.
		string[] hintArray = new string[] { 
			StageID + "/hint/0",
			StageID + "/hint/1",
			StageID + "/hint/2",
			StageID + "/hint/3",
			StageID + "/hint/4",
			StageID + "/hint/5",
			StageID + "/hint/6",
			StageID + "/hint/7",
			StageID + "/hint/8",
			StageID + "/hint/9",
			StageID + "/hint/10",
			StageID + "/hint/11",
			StageID + "/hint/12",
			StageID + "/hint/13",
			StageID + "/hint/14",
			StageID + "/hint/15",
		};
		
		Play.Interface.setMapData(map);
		Play.Interface.setBackground(background);
		Play.Interface.setPlayer(Player);
		Play.Interface.setHintArray(hintArray);
		// Sets the play scene's scene name to "Menu" both times, so play comes back to this scene.
		Play.Interface.setSceneName("Menu", "Menu");
		
		string stageName;

		stageName = GameData.csvPresetStage.GetValue(StageID, Application.systemLanguage == SystemLanguage.Japanese ? "JapaneseTitle" : "EnglishTitle");
			
		
		Play.Interface.setStageName(stageName);
		
		
		// async picks the non-blocking level load. Both branches load the same "play" level.
		if (async) {
			Application.LoadLevelAsync("play");
		} else {
			Application.LoadLevel("play");
		}
	}
	

	/// <summary>
	/// The stage's meta must already be in the cache (see OtherUserStage.AddMeta). Otherwise
	/// GetMeta returns null and reading StarCount throws.
	/// </summary>
	public static void StartOtherUserStagePlay(string StageID, byte[] mapdata, string Player = "Player/playerA/Player", bool async = false) {
		StageMetaItem meta = OtherUserStage.GetMeta(StageID);

		PlayingStageStarCount = meta.StarCount;

		
		CurrentScene = SceneStatus.SCENE_PLAYER_PUBLIC;
		
		
		PlayingStageID = StageID;
		
		
		string background = GameData.csvBgList.GetValue(meta.BGID, "BGPath");
		
		// When the background listed for the meta's BGID does not load from Resources, the
		// CustomBg1 entry is used instead.
		if (Resources.Load(background) == null) {
			background = GameData.csvBgList.GetValue("CustomBg1", "BGPath");
		}
		
		// Stages from other users get no hints.
		string[] hintArray = new string[] {
		};
		
		Play.Interface.setMapData(mapdata);
		Play.Interface.setBackground(background);
		Play.Interface.setPlayer(Player);
		Play.Interface.setHintArray(hintArray);
		Play.Interface.setSceneName("Menu", "Menu");
		
		Play.Interface.setStageName(meta.StageName);
		
		if (async) {
			Application.LoadLevelAsync("play");
		} else {
			Application.LoadLevel("play");
		}
	}

	public void Quit() {
		
	}
	
	
	public void SaveOption() {
		
	}
	
	public void LoadOption() {
		
	}


	/// <summary>
	/// Values stored in CurrentScene. SCENE_NONE is 0, the default of the static field.
	/// </summary>
	public enum SceneStatus {
		SCENE_NONE = 0,
		SCENE_EDITOR = 1,
		SCENE_PLAYER_PRESET = 2,
		SCENE_PLAYER_PUBLIC = 3,
		SCENE_WEBCAM = 4,
	}
}
