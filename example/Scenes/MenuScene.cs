// The host's part: the "Menu" scene as Unity's scene file would hold it - the managers that Compo finds by name,
// the cover, main, result and option panels (Menu.PanelList), the title bar, the scroll view with its item
// templates, the detail view, the dialogs - with their serialized links and the handlers the inspector wires
// to the buttons (persistent listeners, as Unity keeps them through RemoveAllListeners).
// A button label written "$key" is a localizedata key turned into its text by a Localize component.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene in one pass: plain named objects for the managers, then a single canvas
/// whose panels, layouts and dialogs are filled by the small helpers below, each link set straight
/// on the component that needs it, and the Menu manager added last, once every panel it lists
/// exists.
/// </summary>
public static class MenuScene {
	static readonly Vector3 Away = new Vector3(0, 1000, 0);	// where a dialog or a layout waits off screen
	/// <summary>
	/// Index k holds the label key for user tag id k+1; both the category buttons and
	/// UserTagIDSelector pair them this way, so the order and the count of six must match those
	/// ids.
	/// </summary>
	static readonly string[] CategoryKeys = { "btnCategoryBeginer", "btnCategoryGigantic", "btnCategoryDotpic",
		"btnCategoryAuto", "btnCategoryUnfair", "btnCategoryOther" };

	public static void Build() {
		// Tagged MainCamera so that Camera.main returns it.
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		// Managers first: their Start runs before Menu.Start, which turns the BGM on and lists the presets.
		Manager<LocalizeMaster>("LocalizeMaster").CSVFile = Resources.Load<TextAsset>("localizedata");
		AudioMaster audio = Manager<AudioMaster>("AudioMaster");
		audio.BGMClip = Clip("BGM");
		// The sound-effect list holds one clip, at index 0.
		audio.SEClip = new[] { Clip("SE23_Button") };
		Manager<MyScore>("MyScore");
		Manager<GameData>("GameData");
		Manager<AdfurikunUtility>("AdfurikunUtility");
		// The event handler is kept because most buttons below bind to its methods; the API client
		// is kept only to receive the transmitting dialog further down.
		EventHandler eh = Manager<EventHandler>("EventHandler");
		ApiClient api = Manager<ApiClient>("ApiClient");
		Transform canvas = Obj("MainCanvas", null, typeof(Canvas)).transform;

		// Cover panel
		Transform cover = Obj("CoverPanel", canvas, typeof(Image)).transform;
		// The label "$btnPlay" becomes the text "btnPlay" with a Localize component, and the
		// method group becomes a persistent listener on the button's onClick.
		Btn("PlayButton", cover, "$btnPlay", eh.OnClickPlayButtonAtMainPanel);
		Btn("EditButton", cover, "$btnEdit", eh.OnClickEditButton);
		Btn("SearchButton", cover, "$btnSearch", () => eh.OnClickSearchButton(true));
		Btn("OptionButton", cover, "$btnOption", eh.OnClickOptionButton);
		Btn("ShareAppButton", cover, "$btnShare", eh.OnClickShareButton);
		// The photo button is kept so it can get ShowOnlyInMobile and a WebCamNoEntry image as its
		// child.
		Button photo = Btn("TakePictureButton", cover, "$btnTakePicture", eh.OnClickTakePictureButton);
		photo.gameObject.AddComponent<ShowOnlyInMobile>();
		Obj("WebCamNoEntry", photo.transform, typeof(RawImage));
		Obj("DevelSigin", cover, typeof(Image), typeof(Devel));
		Obj("StageAd", cover, typeof(RawImage), typeof(Button), typeof(StageAd));
		Transform recent = Obj("RecentInformationLayout", cover, typeof(Image)).transform;
		// Text and Button are added before InformationLoader; the loader's own click handler is
		// then wired to that Button.
		InformationLoader recentText = Add<InformationLoader>("RecentInformationText", recent, typeof(Text), typeof(Button));
		recentText.type = InformationLoader.InformationType.RECENT_INFORMATION;
		On(recentText.GetComponent<Button>(), recentText.OnClickInfomtion);

		// Main panel: title bar, the stage list, the detail view
		MainPanel main = Add<MainPanel>("MainPanel", canvas, typeof(Image));
		// The chained assignment stores the same TitleBar in the main panel and in bar.
		TitleBar bar = main.TitleBar = Add<TitleBar>("TitleBar", main.transform);
		bar.TitleBackImage = Add<Image>("TitleBackImage", bar.transform);
		// Label returns the Text that Btn made; "Menu" has no "$", so it stays as typed and gets
		// no Localize.
		bar.GameTitle = Label(Btn("GameTitle", bar.transform, "Menu", eh.OnClickGameTitle));
		bar.PanelTitle = Txt("PanelTitle", bar.transform, "");
		bar.ForEditorLayout = Layout("ForEditorLayout", bar.transform);
		bar.ForSearchLayout = Layout("ForSearchLayout", bar.transform);
		Transform search = bar.ForSearchLayout.transform;
		// Each lambda passes its own constant ("new", "popular", "good") to the one handler.
		Btn("RecommendNewButton", search, "New", () => eh.OnClickRecommendButton("new"));
		Btn("RecommendPopularButton", search, "Popular", () => eh.OnClickRecommendButton("popular"));
		Btn("RecommendGoodButton", search, "Most liked", () => eh.OnClickRecommendButton("good"));
		Btn("CategoryButton", search, "Category", eh.OnClickSelectCategoryPanel);
		Btn("FreewordButton", search, "Free word", eh.OnClickFreewordButton);

		ScrollRect scrollRect = Add<ScrollRect>("ScrollArea", main.transform, typeof(Image));
		ScrollView scroll = main.ScrollView = Add<ScrollView>("ScrollView", scrollRect.transform);
		// The ScrollRect scrolls the ScrollView's RectTransform, and the ScrollView points back at
		// the ScrollRect.
		scrollRect.content = Rect(scroll);
		scroll.ScrollRect = scrollRect;
		scroll.ScrollItemViewPrefab = ItemTemplate();
		// A null handler makes Btn add no listener, so the template's button carries none.
		scroll.NextFindPrefab = EngineHost.MakeAsset(() => Btn("NextFind", null, "Next", null).gameObject);

		DetailView detail = main.DetailView = Add<DetailView>("DetailView", main.transform);
		StageDetailPanel stageDetail = DetailPanel(detail.transform, eh);
		Transform categories = Obj("SelectCategoryPanel", detail.transform, typeof(Image)).transform;
		for (int i = 1; i <= 6; i++) {
			// A fresh variable in each pass gives each lambda its own id; capturing i instead
			// would make every button pass "7". For i = 3 the button is "Category3", its label key
			// is CategoryKeys[2] ("btnCategoryDotpic") and a click passes "3".
			string userTagId = i.ToString();
			Btn("Category" + userTagId, categories, "$" + CategoryKeys[i - 1], () => eh.OnClickCategoryButton(userTagId));
		}
		FreewordPanel freeword = Add<FreewordPanel>("FreewordPanel", detail.transform, typeof(Image));
		freeword.FreewordInputField = Add<InputField>("FreewordInputField", freeword.transform, typeof(Image));
		Btn("FreewordSearchButton", freeword.transform, "$btnSearch", eh.OnSubmitFreewordSearch);
		// The order of this list is stage detail, category selection, free word.
		detail.PanelList = new[] { Rect(stageDetail), Rect(categories), Rect(freeword) };

		// Result panel (its OK button is wired by Menu.Start) and option panel
		ResultPanel result = Add<ResultPanel>("ResultPanel", canvas, typeof(RawImage));
		result.ScoreClearTime = Txt("ScoreClearTime", result.transform, "");
		result.ScoreStarCount = Txt("ScoreStarCount", result.transform, "");
		result.ScoreRetryCount = Txt("ScoreRetryCount", result.transform, "");
		result.OKButton = Btn("ResultOKButton", result.transform, "$btnOK", result.OnClickOk);
		result.ShareButton = Btn("ResultShareButton", result.transform, "$btnShare", result.OnClickSocialOk);
		result.ClearTimeMedal = Medal("ClearTimeMedal", result.transform, "Clear time medal");
		result.StarCountMedal = Medal("StarCountMedal", result.transform, "Star medal");
		result.RetryCountMedal = Medal("RetryCountMedal", result.transform, "No miss medal");

		OptionPanel option = Add<OptionPanel>("OptionPanel", canvas, typeof(Image));
		option.BGMEnabledSlider = Toggle("BGMSlider", option.transform);
		Txt("BGMLabel", option.transform, "Music");
		// The slider's Handle child gets the slider it belongs to.
		Add<SilderHandle>("Handle", option.BGMEnabledSlider.transform, typeof(Image)).MySlider = option.BGMEnabledSlider;
		Btn("OptionOKButton", option.transform, "$btnOK", eh.OnClickOptionOk);
		Btn("ExitButton", option.transform, "$btnExit", eh.OninquiryQuit);
		Btn("PrivacyPolicyButton", option.transform, "Privacy policy", eh.OnClickPrivacyPolicy);
		Btn("TwitterButton", option.transform, "News", eh.OnClickGoTwitter);
		Btn("ContactButton", option.transform, "Contact", eh.OnClickInfomation);
		// Unlike the recent-information text on the cover, this loader has no Button and no click
		// handler.
		Add<InformationLoader>("InformationText", option.transform, typeof(Text)).type = InformationLoader.InformationType.FULL_INFORMATION;

		// Dialogs: off screen until UIPlace brings them to the origin
		DialogStageCreate create = Dialog<DialogStageCreate>("DialogStageCreate", canvas);
		Transform sizeView = Obj("CreateOrReset", create.transform).transform;
		Transform publishView = Obj("Publish", create.transform).transform;
		// The size view comes first in the view list, then the publish view.
		create.ViewList = new[] { Rect(sizeView), Rect(publishView) };
		// Each name doubles as its label key, so the button "STAGE_S" shows the localized text of
		// "STAGE_S".
		create.SizeSelector = Selector("SizeSelector", sizeView, new[] { "STAGE_S", "STAGE_M", "STAGE_L" }, new[] { "STAGE_S", "STAGE_M", "STAGE_L" });
		Btn("CreateOKButton", sizeView, "$btnOK", create.OnSubmitCreateOrReset);
		Btn("CreateCancelButton", sizeView, "$btnCancel", eh.OnClickCancelCloseDialog);
		create.StageNameInputField = Add<InputField>("StageNameInputField", publishView, typeof(Image));
		// InputField.onEndEdit passes the edited string, so OnEndEdit receives the final text.
		EngineHost.AddPersistentListener(create.StageNameInputField.onEndEdit, create.OnEndEdit);
		// The same ids "1" to "6" and the same keys as the category buttons.
		create.UserTagIDSelector = Selector("UserTagIDSelector", publishView, new[] { "1", "2", "3", "4", "5", "6" }, CategoryKeys);
		// Empty arrays give this group no buttons of its own; the BgScrollView added next receives
		// the item template instead.
		create.BgSelector = Selector("BgSelector", publishView, new string[0], new string[0]);
		create.BgSelector.gameObject.AddComponent<BgScrollView>().BackgroundItemPrefab =
			EngineHost.MakeAsset(() => Obj("BgItem", null, typeof(Image), typeof(Button)));
		create.PublicSelect = Toggle("PublicSelect", publishView);
		// SubmitButtonText holds the button's label Text, not the Button.
		create.SubmitButtonText = Label(Btn("SubmitButton", publishView, "$btnPublishB", create.OnSubmitPublish));
		create.ResetButton = Btn("ResetButton", publishView, "$btnReset", eh.OnClickResetStage).gameObject;
		Btn("PublishCancelButton", publishView, "$btnCancel", create.CancelClose);
		create.NGWord = new TextAsset("");

		DialogCharacterSelect chara = Dialog<DialogCharacterSelect>("DialogCharacterSelect", canvas);
		// The resource path string is passed to OnSelect when this button is clicked.
		Button playerA = Btn("SelectPlayerA", chara.transform, "$btnStart", () => chara.OnSelect("Player/playerA/Player"));
		chara.PlayerFaceImage = Add<RawImage>("PlayerFaceImage", playerA.transform);
		chara.CharacterImageOriginal = Add<Image>("CharacterImageOriginal", playerA.transform);
		chara.StageMapEnabledSelect = Toggle("StageMapEnabledSelect", chara.transform);
		// Slider.onValueChanged passes a float, which this lambda ignores before calling
		// OnClickUseStageMap.
		EngineHost.AddPersistentListener(chara.StageMapEnabledSelect.onValueChanged, v => chara.OnClickUseStageMap());
		Btn("CharacterCancelButton", chara.transform, "$btnCancel", chara.Close);

		DialogConfirm confirm = Dialog<DialogConfirm>("DialogConfirm", canvas);
		confirm.Title = Txt("ConfirmTitle", confirm.transform, "");
		confirm.Description = Txt("ConfirmDescription", confirm.transform, "");
		confirm.OKButton = Btn("ConfirmOKButton", confirm.transform, "$btnOK", confirm.OnClickOK);
		confirm.CancelButton = Btn("ConfirmCancelButton", confirm.transform, "$btnCancel", confirm.OnClickCancel);

		DialogSocial social = Dialog<DialogSocial>("DialogSocial", canvas);
		social.StageIDLabel = Txt("StageIDLabel", social.transform, "");
		Add<InputField>("StageIDInputField", social.transform, typeof(Image));
		Btn("SocialShareButton", social.transform, "$btnShare", social.OnClickSocialOk);
		Btn("SocialCloseButton", social.transform, "$btnCancel", social.Close);

		DialogThumbnail thumbnail = Dialog<DialogThumbnail>("DialogThumbnail", canvas);
		thumbnail.BackgroundThumbnail = Add<Image>("BackgroundThumbnail", thumbnail.transform);
		thumbnail.StageThumbnail = Add<RawImage>("LargeThumbnail", thumbnail.transform, typeof(Button));

		DialogTransmitting transmitting = Dialog<DialogTransmitting>("DialogTransmitting", canvas);
		api.DialogTransmitting = transmitting;

		StageLoadingPanel loading = Dialog<StageLoadingPanel>("StageLoadingPanel", canvas);
		// CenterText is stored as a GameObject, so the Text's object is taken.
		loading.CenterText = Txt("CenterText", loading.transform, "Loading").gameObject;
		loading.TitleText = Txt("LoadingTitle", loading.transform, "");

		// The main panel gets all seven dialogs in the order they were built.
		main.Dialogs = new[] { create.gameObject, chara.gameObject, confirm.gameObject, social.gameObject,
			thumbnail.gameObject, transmitting.gameObject, loading.gameObject };

		Menu menu = Manager<Menu>("Menu");
		// The order of this list is cover, main, result, option.
		menu.PanelList = new[] { Rect(cover), Rect(main), Rect(result), Rect(option) };
		menu.ResultPanel = result;
		// Inactive at start: the locked overlay until a preset is shown, the medals until ResultPanel.ShowMedal.
		stageDetail.LockedPresetColor.SetActive(false);
		result.ClearTimeMedal.SetActive(false);
		result.StarCountMedal.SetActive(false);
		result.RetryCountMedal.SetActive(false);
	}

	/// <summary>
	/// Builds the stage detail panel under the detail view and returns it for the detail view's
	/// PanelList; three sibling layouts hold the preset, editor and search buttons.
	/// </summary>
	static StageDetailPanel DetailPanel(Transform parent, EventHandler eh) {
		StageDetailPanel d = Add<StageDetailPanel>("StageDetailPanel", parent, typeof(Image));
		Transform t = d.transform;
		d.Thumbnail = Add<Image>("Thumbnail", t);
		d.StageThumbnail = Add<RawImage>("StageThumbnail", t, typeof(Button));
		d.StageThumbnail.texture = new Texture2D(1, 1);	// ShowMyStage reads its size
		On(d.StageThumbnail.GetComponent<Button>(), d.OnClickLargeThumbnail);
		d.PublicStatusIcon = Add<Image>("PublicStatusIcon", t);
		d.Title = Txt("Title", t, "");
		d.LockedPresetColor = Obj("LockedPresetColor", t, typeof(Image));
		Txt("LockedLabel", d.LockedPresetColor.transform, "Locked");

		// ClearData groups the best-time, star and death counts with their icons under one object.
		d.ClearData = Obj("ClearData", t);
		Transform c = d.ClearData.transform;
		d.ClearTimeIcon = Add<Image>("ClearTimeIcon", c);
		d.ClearTime = Txt("ClearTime", c, "");
		d.StarCountIcon = Add<Image>("StarCountIcon", c);
		d.StarCount = Txt("StarCount", c, "");
		d.DeathCountIcon = Add<Image>("DeathCountIcon", c);
		d.DeathCount = Txt("DeathCount", c, "");

		d.StageInformation = Obj("StageInformation", t);
		Transform s = d.StageInformation.transform;
		d.CategoryAndSize = Txt("CategoryAndSize", s, "");
		d.PlayCount = Txt("PlayCount", s, "");
		d.ClearCount = Txt("ClearCount", s, "");
		d.ClearPerPlay = Txt("ClearPerPlay", s, "");
		d.IineCount = Txt("IineCount", s, "");

		// Each layout starts off screen through Layout, so only the one placed at the origin shows
		// its buttons.
		d.ForPresetLayout = Layout("ForPresetLayout", t);
		Btn("StartButton", d.ForPresetLayout.transform, "$btnStart", eh.OnClickStartStage);
		d.ForEditorLayout = Layout("ForEditorLayout", t);
		Transform e = d.ForEditorLayout.transform;
		Btn("EditStageButton", e, "$btnEditStage", eh.OnClickEditCurrentStage);
		Btn("StageSettingButton", e, "$btnSetting", eh.OnClickMyStageSetting);
		Btn("ResetStageButton", e, "$btnReset", eh.OnClickResetStage);
		Btn("PublishButton", e, "$btnPublishB", eh.OnClickUploadStage);
		Btn("CloseStageButton", e, "$btnClose", eh.OnClickCloseStage);
		d.ForSearchLayout = Layout("ForSearchLayout", t);
		Transform p = d.ForSearchLayout.transform;
		Btn("PlayUserStageButton", p, "$btnPlay", eh.OnClickPlayUserStage);
		Btn("GoodButton", p, "Like", eh.OnClickPutGood);
		Btn("ReportButton", p, "Report", eh.OnClickPutReport);
		Btn("SimilarButton", p, "Similar stages", eh.OnClickSimmulerSearchButton);
		return d;
	}

	// The list item ScrollView instantiates: GetButton() is MainThumbnail's grandparent, the frame Image the root's.
	static GameObject ItemTemplate() {
		// The template is built with no parent and handed to MakeAsset; the ScrollView makes its
		// copies from it.
		return EngineHost.MakeAsset(() => {
			ScrollItemView v = Add<ScrollItemView>("ScrollItemView", null, typeof(Image), typeof(Button));
			Transform frame = Obj("Frame", v.transform).transform;
			v.MainThumbnail = Add<Image>("MainThumbnail", frame);
			v.StageThumbnail = Add<RawImage>("StageThumbnail", frame);
			v.StageThumbnail.texture = new Texture2D(1, 1);	// LoadStageThumbnail reads its size
			v.RightUpIcon = Add<Image>("RightUpIcon", v.transform);
			v.LeftUpIcon = Add<Image>("LeftUpIcon", v.transform);
			v.RecommendIcon = Add<Image>("RecommendIcon", v.transform);
			v.Flag = Add<Image>("Flag", v.transform);
			v.MiniFlag = Add<Image>("MiniFlag", v.transform);
			v.Info1 = Txt("Info1", v.transform, "");
			return v.gameObject;
		});
	}

	/// <summary>
	/// RectTransform always comes first, then the given types in order; for Image and Button the
	/// list is RectTransform, Image, Button. SetParent with false keeps the local position,
	/// rotation and scale unchanged.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params System.Type[] components) {
		System.Type[] types = new System.Type[components.Length + 1];
		types[0] = typeof(RectTransform);
		components.CopyTo(types, 1);
		GameObject go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// The "before" components are added first and T last, so T is added to an object that already
	/// has them; for example, Btn adds its Image before its Button.
	/// </summary>
	static T Add<T>(string name, Transform parent, params System.Type[] before) where T : Component {
		return Obj(name, parent, before).AddComponent<T>();
	}

	/// <summary>
	/// A manager is a root object with a plain Transform and no parent; it is found later by its
	/// name.
	/// </summary>
	static T Manager<T>(string name) where T : Component {
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// Every object from Obj has a RectTransform, so for these objects this returns their own rect.
	/// </summary>
	static RectTransform Rect(Component c) { return c.GetComponent<RectTransform>(); }

	static Text Txt(string name, Transform parent, string text) {
		Text label = Add<Text>(name, parent);
		// Only a leading "$" marks a key: "$btnOK" becomes text "btnOK" plus Localize, while
		// "Menu" or an empty label is kept as written.
		if (text.StartsWith("$")) {
			label.text = text.Substring(1);
			label.gameObject.AddComponent<Localize>();
		} else {
			label.text = text;
		}
		return label;
	}

	/// <summary>A button with its label (a child named after it + "Text") and its inspector-wired handler.</summary>
	static Button Btn(string name, Transform parent, string label, UnityAction onClick) {
		// The Image is added before the Button.
		Button b = Add<Button>(name, parent, typeof(Image));
		Txt(name + "Text", b.transform, label);
		// On skips a null handler, so template and selector buttons get no listener.
		On(b, onClick);
		return b;
	}

	/// <summary>
	/// The button itself has no Text, so this returns the label child made by Txt.
	/// </summary>
	static Text Label(Button b) { return b.GetComponentInChildren<Text>(); }

	static void On(Button b, UnityAction call) {
		if (call != null) EngineHost.AddPersistentListener(b.onClick, call);
	}

	static GameObject Layout(string name, Transform parent) {
		// UIPlace is added, then the layout is moved to Away relative to its parent.
		GameObject go = Obj(name, parent, typeof(UIPlace));
		go.transform.localPosition = Away;
		return go;
	}

	static T Dialog<T>(string name, Transform parent) where T : Component {
		// Image and UIPlace are added before the dialog's own component, which then goes off
		// screen like a layout.
		T dialog = Add<T>(name, parent, typeof(Image), typeof(UIPlace));
		dialog.transform.localPosition = Away;
		return dialog;
	}

	static ToggleButtonGroup Selector(string name, Transform parent, string[] buttons, string[] labelKeys) {
		ToggleButtonGroup group = Add<ToggleButtonGroup>(name, parent);
		group.Buttons = new List<Button>();
		// labelKeys needs an entry for every button name, else the index goes out of range; each
		// button gets its name's paired key with a "$" and no click handler.
		for (int i = 0; i < buttons.Length; i++) group.Buttons.Add(Btn(buttons[i], group.transform, "$" + labelKeys[i], null));
		return group;
	}

	/// <summary>A 0..1 slider; a tap flips it, as a touch on the far end of so short a slider does.</summary>
	static Slider Toggle(string name, Transform parent) {
		Slider slider = Add<Slider>(name, parent, typeof(Image));
		// With whole numbers the value is only 0 or 1; it starts at 1, and each click sets 1 -
		// value, so 1 becomes 0 and 0 becomes 1.
		slider.wholeNumbers = true;
		slider.value = 1;
		Wiring.On(slider.gameObject).click.AddListener(() => slider.value = 1 - slider.value);
		return slider;
	}

	static GameObject Medal(string name, Transform parent, string label) {
		// The medal object holds a child "Medal" with an Image, and that child holds the label
		// Text named after the medal plus "Label".
		GameObject medal = Obj(name, parent);
		Txt(name + "Label", Obj("Medal", medal.transform, typeof(Image)).transform, label);
		return medal;
	}

	/// <summary>
	/// A one-second mono clip at 44100 Hz.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }
}
