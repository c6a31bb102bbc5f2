/*
 * Handles menu button events: panel switches, starting preset, own and downloaded stages, and
 * searching, publishing and closing stages on the server. It works through the shared Compo
 * registry. The current stage comes from UserStage.CurrentSlot or StageDetailPanel.CurrentStageID,
 * depending on the handler. Local stage meta is loaded, changed and saved back per slot. Server
 * calls go through Compo.ApiClient with callbacks, so any follow-up such as saving or refreshing
 * the list runs only when a response arrives. Searches clear the list and the downloaded-stage
 * cache, then rebuild both from the result.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using Boomlagoon.JSON;
using static Shared;
using System;


public class EventHandler : MonoBehaviour {
	/// <summary>
	/// Static, so the server stats refresh in OnClickEditButton runs only on the first editor visit
	/// of the process.
	/// </summary>
	static bool MyStageUpdated = false;

    public void OnClickPlayButtonAtMainPanel()
    {
        Compo.Menu.SwitchPanel("MainPanel");
		Compo.MainPanel.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "MenuBackground");
		Compo.TitleBar.ShowPresetTitle();
        Compo.MainPanel.ScrollView.ShowPreset();
        // With an empty ID, the item to click is left to ScrollView.
        Compo.MainPanel.ScrollView.ExecuteClickItem(string.Empty);
    }

    public void OnClickEditButton()
    {
        Compo.Menu.SwitchPanel("MainPanel");
        Compo.TitleBar.ShowEditorTitle();
        Compo.MainPanel.ScrollView.ShowMyStage();
        // Selects the current slot by clicking the child ScrollItemView at that index, which
        // relies on the children being in slot order.
        Compo.MainPanel.ScrollView.GetComponentsInChildren<ScrollItemView>()[UserStage.CurrentSlot].GetButton().onClick.Invoke();
        if (!MyStageUpdated)
        {
            MyStageUpdated = true;
            UpdateMyStageInfomation();
        }
    }

	/// <summary>
	/// For every public slot, fetches the newest single record with a matching StageID and copies
	/// its four counters into local meta.
	/// </summary>
	public void UpdateMyStageInfomation()
	{
		for (int i = 0; i < UserStage.MaxUserStages; i++)
		{
			// A per-iteration copy is needed because the callback runs later, and a for loop's i
			// is shared by every closure; without the copy each save would hit the final index.
			int slot = i;
			var item = UserStage.LoadUserStageMeta(slot);
			if (item.IsPublic != 1) continue;
			Compo.ApiClient.API_FIND("StageID", item.StageID, "desc", 0, 1, array =>
			{
				// No record on the server leaves the local meta untouched.
				if (array.Length == 0) return;
				var published = new StageMetaItem();
				published.LoadFromJSONObject(array[0].Obj);
				item.GoodCount = published.GoodCount;
				item.PlayCount = published.PlayCount;
				item.DownloadCount = published.DownloadCount;
				item.ClearCount = published.ClearCount;
				UserStage.SaveUserStageMeta(slot, item);
			});
		}
	}

    public void OnClickSearchButton(bool ShowRecommend = true)
    {
        Compo.Menu.SwitchPanel("MainPanel");
        Compo.TitleBar.ShowSearchTitle();
        if (ShowRecommend)
        {
            // Opens the search view with the "new" recommendation list.
            OnClickRecommendButton("new");
        }
    }

    public void OnClickStageAdButton_backup()
    {
    }

    public void OnClickStageAdButton(string StageID)
    {
        // Passes false so the recommend search doesn't start as well, since it would also clear
        // the list.
        OnClickSearchButton(false);
        FindStages("StageID", StageID, SearchResult);
    }

    public void OnClickContestButton()
    {
    }

    public void OnClickTakePictureButton()
    {
        // Resetting the scene status before leaving the menu scene.
        Menu.CurrentScene = Menu.SceneStatus.SCENE_NONE;
        Application.LoadLevel("WebCam");
    }

    public void OnClickExitButton()
    {
        Application.Quit();
    }

    public void OnClickOptionButton()
    {
        Compo.Menu.SwitchPanel("OptionPanel");
    }

	public void OnClickGameTitle()
	{
		Compo.AdfurikunUtility.showIntersAd(this.gameObject,3);
        Compo.Menu.SwitchPanel("CoverPanel");
	}

    public void OnClickSelectCategoryPanel()
    {
        Compo.DetailView.SwitchPanel("SelectCategoryPanel");
    }

    public void OnClickFreewordButton()
    {
        Compo.DetailView.SwitchPanel("FreewordPanel");
    }

    public void OnClickStartStage()
    {
        Compo.DialogCharacterSelect.Show((player) =>
        {
            string StageID = StageDetailPanel.CurrentStageID;
            var info = GameData.GetStageInfo(StageID);
            Compo.StageLoadingPanel.Show(info.StageName);
            Menu.StartPresetPlay(StageDetailPanel.CurrentStageID, player);
        });
    }

    public void OnClickEditCurrentStage()
    {
        Menu.CurrentScene = Menu.SceneStatus.SCENE_EDITOR;
        // マップデータのパス
        var item = UserStage.LoadUserStageMeta(UserStage.CurrentSlot);
        // Per-slot files sit in a folder named by slot number, for example base/2/map.bytes for
        // slot 2.
        Shared.CurrentStageDataPath = string.Format("{0}/{1}/map.bytes", UserStage.UserStagePathBase, UserStage.CurrentSlot);
        Shared.CurrentStageThumbnailPath = string.Format("{0}/{1}/thumbnail.png", UserStage.UserStagePathBase, UserStage.CurrentSlot);
        Shared.CurrentStageMetaPath = string.Format("{0}/{1}/meta.xml", UserStage.UserStagePathBase, UserStage.CurrentSlot);
        // Resolves the background resource path from the BGID saved in the slot meta.
        Shared.BackGroundResPath = GameData.csvBgList.GetValue(item.BGID, "BGPath");

        // The editor's base coordinates are handed to the editor scene through PlayerPrefs.
        PlayerPrefs.SetInt("BASE_X", item.EDITOR_BASE_X);
        PlayerPrefs.SetInt("BASE_Y", item.EDITOR_BASE_Y);

        Application.LoadLevel("editor");
    }

    public void OnClickUploadStage()
    {
        int slot = UserStage.CurrentSlot;
        var item = UserStage.LoadUserStageMeta(slot);
        Compo.ApiClient.DialogTransmitting.Show();
        // Uploads meta plus the raw map and thumbnail files; File.ReadAllBytes throws before the
        // request if either file is missing.
        Compo.ApiClient.API_PostData(item.StageID, item.StageName, item.StageSize, item.BGID, item.StarCount, item.UserTagID,
            File.ReadAllBytes(UserStage.GetUserStageFilePath(slot)), File.ReadAllBytes(UserStage.GetUserStageThumbnailFilePath(slot)), json =>
            {
                // The progress dialog is hidden on every response; on failure nothing is saved.
                Compo.ApiClient.DialogTransmitting.Hide();
                if (json.GetBoolean("Success"))
                {
                    // The server's "Data" field becomes the slot's StageID, so later stat lookups
                    // and closing use the server's ID.
                    item.StageID = json.GetString("Data");
                    item.IsPublic = 1;
                    UserStage.SaveUserStageMeta(slot, item);
                    // Reopening the editor view refreshes the list with the new public state.
                    OnClickEditButton();
                    Compo.DialogSocial.Show(null);
                }
            });
    }

    public void OnClickUploadStage_backup()
    {
    }

    public void OnClickCloseStage()
    {
        int slot = UserStage.CurrentSlot;
        var item = UserStage.LoadUserStageMeta(slot);
        // Local IsPublic is cleared only inside the callback, after the close request has
        // completed.
        Compo.ApiClient.API_Close(() =>
        {
            item.IsPublic = 0;
            UserStage.SaveUserStageMeta(slot, item);
            OnClickEditButton();
        }, item.StageID);
    }

    public void OnClickMyStageSetting()
    {
        Compo.DialogStageCreate.ResetButton.SetActive(true);
        Compo.DialogStageCreate.SubmitButtonText.text = Compo.LocalizeMaster.Check("btnPublishB");
        // Opens the publish view with the reset button shown and the submit label localized.
        Compo.DialogStageCreate.ShowMyStageSetting(delegate(string stageName, string BGID, int userTagId)
        {
            if (stageName == string.Empty)
            {
                // An empty name shows a notice and saves nothing; the dialog still closes because
                // OnSubmitPublish returns it after this callback.
                Compo.DialogConfirm.Show(DialogConfirm.DialogStyle.DS_OK, "ご案内", "ステージ名が必要です", () => { });
                return;
            }
            var slot = UserStage.CurrentSlot;
            var item = UserStage.LoadUserStageMeta(slot);
            item.StageName = stageName;
            // The tag ID is stored in meta as a string.
            item.UserTagID = userTagId.ToString();
            item.BGID = BGID;
            UserStage.SaveUserStageMeta(slot, item);
            OnClickEditButton();
        });
    }

    public void OnClickResetStage()
    {
        Compo.DialogStageCreate.ShowCreateOrReset(delegate(StageSize size, string bgid)
        {
            string path;
            // Map and thumbnail templates are resources named after the size, so STAGE_S loads
            // "STAGE_S" for both.
            TextAsset mapData = Resources.Load<TextAsset>(size.ToString());
            path = string.Format("{0}/{1}/map.bytes", UserStage.UserStagePathBase, UserStage.CurrentSlot);
            System.IO.File.WriteAllBytes(path, mapData.bytes);
            // Meta is reinitialized for the chosen size; the bgid argument is not used here.
            UserStage.InitiateStageMeta(UserStage.CurrentSlot, size);
            Texture2D thumbnail = Resources.Load<Texture2D>(size.ToString());
            path = string.Format("{0}/{1}/thumbnail.png", UserStage.UserStagePathBase, UserStage.CurrentSlot);
            System.IO.File.WriteAllBytes(path, thumbnail.EncodeToPNG());

            // Closes the dialog explicitly, since OnSubmitCreateOrReset leaves it open.
            OnClickCancelCloseDialog();
            OnClickEditButton();
        });
    }

    public void OnClickOptionOk()
    {
        Compo.Menu.SwitchPanel("CoverPanel");
        // Applies the BGM setting to the audio master when leaving the option panel.
        Compo.AudioMaster.Enabled = Shared.BGMEnabled;
    }

    public void OnClickInfomation()
    {
        Application.OpenURL("mailto:app-support+traptrip@studio.example?subject=TrapTrip&body=");
    }

    public void OnClickCancelCloseDialog()
    {
        Compo.DialogStageCreate.CancelClose();
    }

    public void OnClickPresetStageThumbnail(string StageID)
    {
        OnClickButtonForSE();
        // プリセットステージの場合情報はCSVから
        CSVReader list = GameData.csvPresetStage;
        var line = list.GetRecord(StageID);
        Compo.DetailView.SwitchPanel("StageDetailPanel");
        // Preset stage details come from the preset CSV.
        Compo.StageDetailPanel.ShowPreset(StageID);
    }

    public void OnClickMyStageThumbnail(int slot)
    {
        OnClickButtonForSE();
        Compo.DetailView.SwitchPanel("StageDetailPanel");
        Compo.StageDetailPanel.ShowMyStage(slot);
    }

    public void OnClickOtherUserStageThumbnail(StageMetaItem item)
    {
        OnClickButtonForSE();
        Compo.DetailView.SwitchPanel("StageDetailPanel");
        // Published stages are shown from the meta cached by the last search.
        Compo.StageDetailPanel.ShowPublishedStage(item);
    }

    public void OnClickBackgroundThumbnail(string BGID)
    {
    }

    public void OnClickButtonForSE()
    {
        Compo.AudioMaster.StartSE("SE23_Button");
    }

    public void OnClickRecommendButton(string method)
    {
        // Recommend, similar and category searches differ only in the method name sent to the
        // server.
        FindStages("Recommend", method, SearchResult);
    }

    public void OnClickSimmulerSearchButton()
    {
        FindStages("Similar", StageDetailPanel.CurrentStageID, SearchResult);
    }

    public void OnSubmitFreewordSearch()
    {
        // Free-word results are listed without clicking the first item.
        FindStages("Freeword", Compo.FreewordPanel.FreewordInputField.text, SearchResultNoClick);
    }

    /// <summary>
    /// Shows the progress dialog and clears the list and the meta cache before requesting up to 10
    /// results from offset 0, sorted descending.
    /// </summary>
    private void FindStages(string method, string value, Action<JSONArray> fetch)
    {
        Compo.ApiClient.DialogTransmitting.Show();
        Compo.MainPanel.ScrollView.Clear();
        OtherUserStage.ClearCache();
        Compo.ApiClient.API_FIND(method, value, "desc", 0, 10, fetch);
    }

    private void SearchResult(JSONArray array)
    {
        _SearchResult(array, true);
    }

    private void SearchResultNoClick(JSONArray array)
    {
        _SearchResult(array, false);
    }

    /// <summary>
    /// Each JSON entry becomes a StageMetaItem that is both listed and added to OtherUserStage,
    /// which later GetMeta calls depend on.
    /// </summary>
    private void _SearchResult(JSONArray array, bool ClickFirst)
    {
        List<StageMetaItem> list = new List<StageMetaItem>();

        for (int i = 0; i < array.Length; i++)
        {
            var obj = array[i].Obj;
            StageMetaItem item = new StageMetaItem();
            item.LoadFromJSONObject(obj);
            list.Add(item);
            OtherUserStage.AddMeta(item);
        }
        Compo.MainPanel.ScrollView.ShowPublishedUserStage(list, delegate(StageMetaItem item)
        {
            // When ClickFirst is set, the item passed back by the list view is clicked to open its
            // details.
            if (ClickFirst)
            {
                Compo.MainPanel.ScrollView.ExecuteClickItem(item.StageID);
            }
        });
    }

    public void OnClickCategoryButton(string userTagId)
    {
        FindStages("Category", userTagId, SearchResultNoClick);
    }

    public void OnClickPutReport()
    {
        // The report is sent only when UserSetting's dislike check returns true for this stage.
        if (UserSetting.Instance.CheckDisLike(StageDetailPanel.CurrentStageID))
        {
            Compo.ApiClient.API_IncValue("REPORT", StageDetailPanel.CurrentStageID);
        }
    }

    public void OnClickPutGood()
    {
        if (UserSetting.Instance.CheckLike(StageDetailPanel.CurrentStageID))
        {
            Compo.ApiClient.API_IncValue("GOOD", StageDetailPanel.CurrentStageID);
            // Mirrors the server increment in the cached meta and redraws, rather than fetching
            // the stage again.
            var item = OtherUserStage.GetMeta(StageDetailPanel.CurrentStageID);
            item.GoodCount++;
            OtherUserStage.AddMeta(item);
            Compo.StageDetailPanel.ShowPublishedStage(item);
        }
    }

    public void OnClickPlayUserStage()
    {
        string StageID = StageDetailPanel.CurrentStageID;
        // Uses cached map bytes when present; otherwise downloads them in a coroutine and caches
        // them before playing.
        var item = OtherUserStage.GetStageDataCache(StageDetailPanel.CurrentStageID);
        if (item != null)
        {
            StartAnotherStageData(StageDetailPanel.CurrentStageID, item);
        }
        else
        {
            StartCoroutine(Compo.ApiClient.API_GETSTAGEDATA(StageID, data =>
            {
                OtherUserStage.SetStageDataCache(StageID, data);
                StartAnotherStageData(StageID, data);
            }));
        }
    }

    private void StartAnotherStageData(string StageID, byte[] mapdata)
    {
        // Records the stage in play history before the character select opens.
        OtherUserStage.AddHistory(StageID);
        Compo.DialogCharacterSelect.Show((player) =>
            {
                StageMetaItem item = OtherUserStage.GetMeta(StageID);
                Compo.StageLoadingPanel.Show(item.StageName);
                // The play thumbnail is looked up in the download cache by StageID.
                Shared.PlayingStageThumbnailPath = string.Format("{0}/{1}/thumbnail.png", OtherUserStage.CachePath, item.StageID);
                Menu.StartOtherUserStagePlay(StageDetailPanel.CurrentStageID, mapdata, player);
            });
    }

    public void OnClickShareButton()
    {
        string template = GameData.LoadSocialTemplate(GameData.SocialTemplateNames.CoverPanel);
        // The share template takes the two store URLs as {0} and {1}.
        template = string.Format(template, Shared.IPHONE_URL, Shared.ANDROID_URL);
        SocialConnector.Share(template);
    }

    public void OnClickPrivacyPolicy()
    {
        Application.OpenURL("http://www.studio.example/privacy_policy");
    }

    public void OnClickGoTwitter()
    {
        Application.OpenURL("https://twitter.com/example_account");
    }

    public void OnClickRecentInformationText()
    {
    }

	/// <summary>
	///  終了の確認
	/// </summary>
	public void OninquiryQuit(){
		
		// Quits only when OK is confirmed; cancel just closes the dialog.
		Compo.DialogConfirm.Show(DialogConfirm.DialogStyle.DS_OKCANCEL,
		                         Compo.LocalizeMaster.Check("btnExit"), 
		                         Compo.LocalizeMaster.Check("descriptionQuit"), 
		                         () => {
			Application.Quit();
		});
	}
}
