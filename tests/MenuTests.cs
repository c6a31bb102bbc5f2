// The menu's jobs, each through typed taps on the example's Menu scene, with the in-process
// game server stand-in of Host. Stages of "another user" are put on the server through its own routes.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the Menu scene through typed Host lines and checks the outcome both in the UI
/// and on the game server. These static fields are shared by all tests in the class, so a stage
/// posted in one test can turn up in another test's search results.
/// </summary>
public class MenuTests {
	static readonly HttpClient http = new HttpClient();
	static string otherUser;
	/// <summary>
	/// Maps each of the first 8 hex characters of a new Guid to a lowercase letter by its char code
	/// mod 26, for example '0' (48) becomes 'w' and 'a' (97) becomes 't'. Stage names built as Tag
	/// plus " " plus a number then have their number as their only digits, and they differ from
	/// names posted under another Tag.
	/// </summary>
	static readonly string Tag = new string(Guid.NewGuid().ToString("N").Take(8).Select(c => (char)('a' + c % 26)).ToArray());	// no digits

	/// <summary>
	/// Assumes ServerUrl ends in "/", which is why the refusing test appends one when it swaps the
	/// URL.
	/// </summary>
	static string Api(string route) { return EngineHost.ServerUrl + "api/index.php/" + route; }

	/// <summary>
	/// Blocks on both the request and the body read, then parses the whole body as JSON; the
	/// callers read its "Data" property.
	/// </summary>
	static JsonElement Post(string route, HttpContent form) {
		string body = http.PostAsync(Api(route), form).Result.Content.ReadAsStringAsync().Result;
		return JsonDocument.Parse(body).RootElement;
	}

	/// <summary>
	/// Turns alternating key and value arguments into form pairs, so Form("Method", "StageID",
	/// "Value", id) gives two pairs. With an odd count, integer division drops the last argument.
	/// </summary>
	static FormUrlEncodedContent Form(params string[] pairs) {
		return new FormUrlEncodedContent(Enumerable.Range(0, pairs.Length / 2)
			.Select(i => new System.Collections.Generic.KeyValuePair<string, string>(pairs[2 * i], pairs[2 * i + 1])));
	}

	static byte[] Resource(string file) { return File.ReadAllBytes(Path.Combine(EngineHost.ResourcesPath, file)); }

	/// <summary>Another user publishes a stage (the STAGE_S thumbnail, 60x30); answers its StageID.</summary>
	static string PostStage(string name, string userTagId, string map = "STAGE_S.bytes") {
		// The other user is created once and kept in the static field, so every stage posted by
		// this class belongs to the same user, not the one the game logs in as.
		if (otherUser == null) otherUser = Post("addUser/other-device", null).GetProperty("Data").GetString();
		MultipartFormDataContent form = new MultipartFormDataContent();
		// Each field goes in as a plain string part named by the tuple's first item; StageID and
		// NoCache are sent empty.
		foreach (var field in new[] { ("StageID", ""), ("StageName", name), ("StageSize", "STAGE_S"), ("BGID", "Stage1"),
			("StarCount", "3"), ("UserTagID", userTagId), ("NoCache", "") })
			form.Add(new StringContent(field.Item2), field.Item1);
		// The map and thumbnail are sent as file parts; the 60-pixel-wide STAGE_S.png is what
		// ThumbnailsLoaded later looks for.
		form.Add(new ByteArrayContent(Resource(map)), "StageData", "StageData");
		form.Add(new ByteArrayContent(Resource("STAGE_S.png")), "Thumbnail", "Thumbnail");
		return Post("postData/" + otherUser, form).GetProperty("Data").GetString();
	}

	/// <summary>The server's public record of a stage, or null.</summary>
	static JsonElement? Record(string stageId) {
		// Looks the stage up by StageID on the server. An empty Data array gives null, which the
		// closing test uses to check that the stage is no longer public.
		JsonElement data = Post("Find/x", Form("Method", "StageID", "Value", stageId)).GetProperty("Data");
		return data.GetArrayLength() == 0 ? (JsonElement?)null : data[0];
	}

	/// <summary>The game's start: the Menu scene on the cover panel, logged in.</summary>
	static void Start() {
		// Clears the static scene status an earlier test may have left, so loading Menu opens on
		// the cover panel again.
		Menu.CurrentScene = Menu.SceneStatus.SCENE_NONE;
		Host.Load("Menu");
		// The login counts as done only once authData exists and carries a non-empty UserID.
		Host.Until(() => ApiClient.authData != null && ApiClient.authData.UserID != "", "the login");
	}

	static ScrollItemView[] Items() { return Host.Find("ScrollView").GetComponentsInChildren<ScrollItemView>(); }
	static string[] Names() { return Items().Select(i => i.Info1.text).ToArray(); }
	/// <summary>
	/// All() is true for an empty list, so callers pair it with a check on the item count or on the
	/// names.
	/// </summary>
	static bool ThumbnailsLoaded() { return Items().All(i => i.StageThumbnail.texture.width == 60); }
	static StageDetailPanel Detail() { return Host.Find("StageDetailPanel").GetComponent<StageDetailPanel>(); }
	/// <summary>
	/// A panel counts as shown when it sits at the local origin; hidden dialogs are parked away
	/// from it.
	/// </summary>
	static bool Shown(string name) { return Host.Find(name).transform.localPosition == Vector3.zero; }

	[Fact]
	public void Presets_DetailShowsScoresAndMedals_LockedBeforeAClear() {
		// Deleting the score file makes Stage1 start uncleared, so the detail panel shows the
		// locked colour and "--/3".
		string scores = Path.Combine(Host.Save, "MyScore.xml");
		File.Delete(scores);
		Start();
		Host.Run("tap PlayButton");
		Assert.Equal("Stage1", StageDetailPanel.CurrentStageID);
		Assert.Equal("First Steps", Host.TextOf("Title"));
		Assert.NotNull(Host.Find("LockedPresetColor"));
		Assert.Equal("--/3", Host.TextOf("StarCount"));

		// Writes a full-marks score straight into the file the game reads; the second Start
		// reloads it, so the lock goes away and the time 42 shows as 00:00:42.
		SerializeUtils.Serialize(scores, new MyScore.MyScoreitemList { new MyScore.MyScoreItem {
			StageID = "Stage1", Time = 42, Star = 3, Retry = 0, StarCountMedal = true, RetryCountMedal = true } });
		Start();
		Host.Run("tap PlayButton");
		Assert.Null(Host.Find("LockedPresetColor"));
		Assert.Equal("3/3", Host.TextOf("StarCount"));
		Assert.Equal("00:00:42", Host.TextOf("ClearTime"));
		Assert.Equal("0", Host.TextOf("DeathCount"));
		Host.NoErrors();
	}

	[Fact]
	public void MyStages_ResetSettingsEditAndBack() {
		Start();
		Host.Run("tap EditButton", "tap ScrollItemView(Clone) 3");
		Assert.Equal(10, Items().Length);
		Assert.Equal(2, UserStage.CurrentSlot);

		// Resetting slot 2 to the medium size overwrites its map file with the STAGE_M resource
		// and records the size in its meta.
		Host.Run("tap ResetStageButton", "tap STAGE_M", "tap CreateOKButton");
		Assert.Equal("STAGE_M", UserStage.LoadUserStageMeta(2).StageSize);
		Assert.Equal(Resource("STAGE_M.bytes"), File.ReadAllBytes(UserStage.GetUserStageFilePath(2)));
		Assert.EndsWith("(Medium)", Host.TextOf("CategoryAndSize"));

		Host.Run("tap StageSettingButton");
		// Typing no text and submitting must bring up the confirm dialog instead of saving.
		Host.Run("type StageNameInputField", "tap SubmitButton");
		Assert.True(Shown("DialogConfirm"));
		Assert.Equal("ステージ名が必要です", Host.TextOf("ConfirmDescription"));
		// Reopening the settings panel is needed because the confirm dialog took its place.
		Host.Run("tap ConfirmOKButton", "tap StageSettingButton");
		// Tapping "3" picks the user tag, which is checked as UserTagID "3" in the slot's meta.
		Host.Run("type StageNameInputField Tower", "tap 3", "tap CustomBg1", "tap SubmitButton");
		StageMetaItem meta = UserStage.LoadUserStageMeta(2);
		Assert.Equal(new[] { "Tower", "3", "CustomBg1" }, new[] { meta.StageName, meta.UserTagID, meta.BGID });
		Assert.Equal("Tower", Host.TextOf("Title"));

		Host.Run("tap EditStageButton");
		Host.Until(() => Application.loadedLevelName == "editor", "the editor");
		// The editor opens the slot's own file, and on the way back the menu returns to MainPanel
		// with the renamed slot still selected.
		Assert.Equal(UserStage.GetUserStageFilePath(2), Shared.CurrentStageDataPath);
		Host.Run("tap ButtonBack");
		Host.Until(() => Application.loadedLevelName == "Menu" && Host.Find("TitleBar") != null, "the menu");
		Host.Run("frames 3");
		Assert.Equal("MainPanel", Compo.Menu.LastPanelName);
		Assert.Equal(10, Items().Length);
		Assert.Equal("Tower", Host.TextOf("Title"));
		Host.NoErrors();
	}

	[Fact]
	public void MyStages_PublishThenClose() {
		Start();
		Host.Run("tap EditButton", "tap PublishButton");
		int slot = UserStage.CurrentSlot;
		// Publishing is asynchronous, so the test waits for the saved meta to flag the slot as
		// public before reading the StageID the server gave it.
		Host.Until(() => UserStage.LoadUserStageMeta(slot).IsPublic == 1, "the publishing");
		string id = UserStage.LoadUserStageMeta(slot).StageID;
		Assert.NotEqual("", id);
		Assert.True(Shown("DialogSocial"));
		Assert.Equal(id, Host.TextOf("StageIDLabel"));
		// The server answers its fields as strings, hence "1" rather than 1.
		Assert.Equal("1", Record(id).Value.GetProperty("IsPublic").GetString());

		// the slot is renamed, someone else likes the stage; the next session's first "My stages" brings the
		// server's counters into the slot and keeps the slot's own settings
		Host.Run("tap StageSettingButton", "type StageNameInputField Renamed", "tap SubmitButton");
		Post("IncValue/x/" + id, Form("Field", "GOOD"));
		// Sets the private static flag back to false, so that this test's next session runs the
		// server update instead of treating it as already done.
		typeof(EventHandler).GetField("MyStageUpdated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Start();
		Host.Run("tap EditButton");
		Host.Until(() => UserStage.LoadUserStageMeta(slot).GoodCount == 1, "the counters of the session");
		Assert.Equal("Renamed", UserStage.LoadUserStageMeta(slot).StageName);
		Assert.Equal(1, UserStage.LoadUserStageMeta(slot).IsPublic);

		Host.Run("tap SocialCloseButton", "tap CloseStageButton");
		// After closing, the saved meta turns back to 0, and the server's public lookup no longer
		// finds the stage.
		Host.Until(() => UserStage.LoadUserStageMeta(slot).IsPublic == 0, "the closing");
		Assert.Null(Record(id));
		Host.NoErrors();
	}

	[Fact]
	public void Search_RecommendedCategoryFreewordNextPage_ResultDetailWithThumbnail() {
		// Posts 11 stages: the even-numbered six (0, 2, ... 10) get tag 3 and the odd-numbered
		// five get tag 5. A first page of 10 leaves at least one for the next page, and stage 10
		// is the newest.
		for (int i = 0; i <= 10; i++) PostStage(Tag + " " + i, i % 2 == 0 ? "3" : "5");
		Start();
		Host.Run("tap SearchButton");
		Host.Until(() => Items().Length == 10 && StageDetailPanel.CurrentStageID != null && Detail().Title.text == Tag + " 10", "the newest");
		Host.Until(ThumbnailsLoaded, "the thumbnails");
		Host.Run("tap NextFindButton");
		Host.Until(() => Items().Length > 10 && ThumbnailsLoaded(), "the next page");

		Host.Run("tap CategoryButton", "tap Category3");
		// Category 3 must contain the even-numbered "4" and leave out the odd-numbered "5".
		Host.Until(() => Names().Contains(Tag + " 4") && ThumbnailsLoaded(), "the category");
		Assert.DoesNotContain(Tag + " 5", Names());

		Host.Run("tap FreewordButton", "type FreewordInputField " + Tag + " 7", "tap FreewordSearchButton");
		// Only the one name may be listed, and its thumbnail must be loaded.
		Host.Until(() => Names().SequenceEqual(new[] { Tag + " 7" }) && ThumbnailsLoaded(), "the free word");
		Host.Run("tap " + Tag + " 7");
		Assert.Equal(Tag + " 7", Host.TextOf("Title"));
		Assert.Equal(60, Detail().StageThumbnail.texture.width);
		Host.NoErrors();
	}

	[Fact]
	public void OtherUsersStage_DownloadPlayClear_ResultAndServerClearCount() {
		// Uses the map of preset Stage1, so "put Player 36.5 2.5" lands the player on its goal and
		// ends the play.
		string id = PostStage("Goal run " + Tag, "1", "Stage1/map.bytes");
		Start();
		Host.Run("tap SearchButton");
		Host.Until(() => StageDetailPanel.CurrentStageID == id, "the search");
		Host.Run("tap PlayUserStageButton");
		Host.Until(() => Shown("DialogCharacterSelect"), "the download");
		// The downloaded data must match the uploaded bytes exactly.
		Assert.Equal(Resource("Stage1/map.bytes"), OtherUserStage.GetStageDataCache(id));
		Host.Run("tap SelectPlayerA");
		Host.Until(() => Application.loadedLevelName == "play" && Host.Find("Player") != null, "the play");
		Host.Run("put Player 36.5 2.5");
		Host.Until(() => Application.loadedLevelName == "Menu" && Host.Find("Menu") != null, "the way back");
		Host.Run("frames 3");
		Assert.Equal("ResultPanel", Compo.Menu.LastPanelName);
		// The clear is reported to the server after the return to the menu, so the count is polled
		// rather than asserted at once.
		Host.Until(() => Record(id).Value.GetProperty("ClearCount").GetString() == "1", "the clear count");
		Assert.Equal("1", Record(id).Value.GetProperty("PlayCount").GetString());
		Host.Run("tap ResultOKButton");
		Assert.Equal("MainPanel", Compo.Menu.LastPanelName);
		Host.Until(() => StageDetailPanel.CurrentStageID == id, "the list again");
		Host.NoErrors();
	}

	[Fact]
	public void LikeOnce_ReportOnce() {
		string id = PostStage("Like me " + Tag, "2");
		Start();
		Host.Run("tap SearchButton");
		Host.Until(() => StageDetailPanel.CurrentStageID == id, "the search");
		Host.Run("tap GoodButton");
		Assert.Equal("Likes : 1", Host.TextOf("IineCount"));
		// The second tap must not count again; 90 frames give any request the time to reach the
		// server.
		Host.Run("tap GoodButton", "frames 90");
		Assert.Equal("Likes : 1", Host.TextOf("IineCount"));
		Assert.Equal("1", Record(id).Value.GetProperty("GoodCount").GetString());

		Host.Run("tap ReportButton", "tap ReportButton");
		// Two reports must leave the stage ID in the dislike list just once.
		Assert.Single(UserSetting.Instance.DislikeList, id);
		Host.NoErrors();
	}

	[Fact]
	public void Options_MusicOffOn_ExitAsksFirst_ShareTheApp() {
		Start();
		// Picks out the audio source whose clip is named BGM from among the AudioMaster's sources.
		AudioSource bgm = Host.Find("AudioMaster").GetComponents<AudioSource>().First(a => a.clip != null && a.clip.name == "BGM");
		Host.Run("tap OptionButton", "tap BGMSlider");
		Assert.False(Shared.BGMEnabled);
		Assert.False(bgm.isPlaying);
		Host.Run("tap BGMSlider");
		Assert.True(bgm.isPlaying);

		Host.Run("tap ExitButton");
		Assert.True(Shown("DialogConfirm"));
		Assert.Equal("Quit the game?", Host.TextOf("ConfirmDescription"));
		Assert.False(EngineHost.QuitRequested);
		Host.Run("tap ConfirmOKButton");
		Assert.True(EngineHost.QuitRequested);
		// The flag is static, so it is set back before other tests run.
		EngineHost.QuitRequested = false;

		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { Host.Run("tap OptionOKButton", "tap ShareAppButton"); } finally { Console.SetOut(console); }
		// The expected text is the cover panel's share template filled with the two store URLs.
		string template = string.Format(GameData.LoadSocialTemplate(GameData.SocialTemplateNames.CoverPanel), Shared.IPHONE_URL, Shared.ANDROID_URL);
		Assert.Contains("SocialConnector.Share: " + template, printed.ToString());
		Host.NoErrors();
	}

	[Fact]
	public void InformationAndStageAd_FromTheServerKeys_NoAdKeyNoBanner() {
		string id = PostStage("Ad stage " + Tag, "4");
		// Writes both language versions of the information key, so the text shows whichever
		// language the game uses. The StageAd key holds the stage ID, and its binary holds the
		// 120-pixel-wide banner image.
		foreach (string language in new[] { "Japanese", "English" }) File.WriteAllText(Path.Combine(Host.Keys, "Information" + language), "Version 2 is out");
		File.WriteAllText(Path.Combine(Host.Keys, "StageAd"), id);
		Directory.CreateDirectory(Path.Combine(Host.Keys, "binary"));
		File.WriteAllBytes(Path.Combine(Host.Keys, "binary", "StageAd"), Resource("STAGE_M.png"));
		Start();
		RawImage banner = Host.Find("StageAd").GetComponent<RawImage>();
		Host.Until(() => Host.TextOf("InformationText") == "Version 2 is out" && banner.texture != null && banner.texture.width == 120, "the keys");
		Assert.Equal(Color.white, banner.color);
		Host.Run("tap StageAd");
		Host.Until(() => StageDetailPanel.CurrentStageID == id, "the advertised stage");
		Assert.Equal("MainPanel", Compo.Menu.LastPanelName);
		Assert.Equal("Ad stage " + Tag, Host.TextOf("Title"));

		// Once the StageAd key is gone, a fresh start must remove the banner object.
		File.Delete(Path.Combine(Host.Keys, "StageAd"));
		Start();
		Host.Until(() => Host.Find("StageAd") == null, "the banner going away");
		Host.NoErrors();
	}

	[Fact]
	public void AFirstLoginTheServerRefuses_TheTransmittingDialogGoesAway() {
		// A second web app on port 0 takes a free port from the system; the fallback route gives
		// the same refusal for every path.
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.WebHost.UseUrls("http://127.0.0.1:0");
		WebApplication refusing = builder.Build();	// answers every route with Success false
		refusing.MapFallback(() => Results.Text("{\"Success\":false}", "application/json"));
		refusing.StartAsync().Wait();
		// The auth file, the server URL and the logged-in user are saved so the finally block can
		// put them back for the other tests.
		string auth = Path.Combine(Host.Save, "authinfo.xml"), server = EngineHost.ServerUrl;
		byte[] saved = File.Exists(auth) ? File.ReadAllBytes(auth) : null;
		ApiClient.AuthData user = ApiClient.authData;
		try {
			Start();
			// The start's own login must finish first, otherwise its dialog could hide the one
			// this test is looking for.
			Host.Until(() => !Shown("DialogTransmitting"), "the start's login");
			// The bound URL has no trailing slash, and Api needs one.
			EngineHost.ServerUrl = refusing.Urls.First() + "/";
			File.Delete(auth);	// a first run: the client asks for a new user
			Host.Find("ApiClient").GetComponent<ApiClient>().Login();
			// The dialog is shown at once when Login is called, before any answer arrives.
			Assert.True(Shown("DialogTransmitting"));
			Host.Until(() => !Shown("DialogTransmitting"), "the dialog going away after the refusal");
		} finally {
			EngineHost.ServerUrl = server;
			ApiClient.authData = user;
			if (saved != null) File.WriteAllBytes(auth, saved);
			refusing.StopAsync().Wait();
		}
		Host.NoErrors();
	}
}
