// The host's part: the "editor" scene as the scene file holds it - the map view (MapContent, parent of the map
// blocks, with its frame, scroll buttons and the drag panel), the tool bar (menu, eraser, zoom, scroll mode, test
// play, back, and the history buttons the script adds), the tool box (palette, tab row, radar over the mini-map),
// the property window that is also the error window, the sound controller and the BGM speaker; the templates the
// scripts instantiate, with their wiring (EventTrigger entries as Wiring, long press as UGuiLongPress, clicks as
// Button.onClick) pointing at the template's own components so that each copy is wired to itself.
// Typed taps: map blocks "mb_XXxYY" (column, row of the view), palette blocks "parts_<part id>", tabs "tab_<n>".
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class EditorScene {
	public static void Build() {
		// The objects that carry the scripts, then the scripts in the order their Start must run (the project's
		// execution order: MapDataScript, MapContentScript, RadarViewScript).
		GameObject sound = new GameObject("SoundController", typeof(AudioSource));
		GameObject canvas = Ui("Canvas", null, 0, 0, 1136, 640);
		canvas.AddComponent<Canvas>();
		GameObject mapData = new GameObject("MapData");
		GameObject view = Ui("MapScrollView", canvas, -480, 0, 1050, 630);
		GameObject content = Ui("MapContent", view, 0, -315);
		GameObject mask = Img("MaskToolBox", canvas, -388, 0, 360, 640);
		GameObject toolBox = Img("PanelToolBox", mask, -180, 0, 360, 640);
		GameObject radarView = Ui("RadarView", toolBox, 2, -201, 120, 60);
		radarView.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
		GameObject miniMap = Img("MiniMap", radarView, 0, 0, 120, 60);
		GameObject partsView = Ui("PartsScrollView", toolBox, 0, 100, 340, 255);
		GameObject parts = Ui("PartsContent", partsView, 0, 0, 340, 255);
		GameObject tabView = Ui("TabScrollView", toolBox, 0, 260, 340, 80);
		GameObject tabs = Ui("TabContent", tabView, 0, 0, 1105, 80);
		GameObject toolBarPanel = Img("ToolBar", canvas, -528, 0, 80, 640);
		GameObject toolBar = Ui("ToolBarContent", toolBarPanel, 0, 320, 80, 640);
		GameObject fade = Img("ScreenFade", canvas, 0, 0, 1136, 640);
		GameObject window = Img("PropertyWindow", canvas, 0, -700, 570, 330);
		GameObject panel = Ui("MapScrollPanel", view, 0, 0);
		GameObject back = Img("ButtonBack", toolBar, 0, -600, 64, 64);
		GameObject bgmSpeaker = new GameObject("BGMSpeaker", typeof(AudioSource));

		sound.AddComponent<SoundController>();
		MapDataScript data = mapData.AddComponent<MapDataScript>();
		MapContentScript mcs = content.AddComponent<MapContentScript>();
		RadarViewScript radar = radarView.AddComponent<RadarViewScript>();
		MiniMapScript mini = miniMap.AddComponent<MiniMapScript>();
		PartsContentScript pcs = parts.AddComponent<PartsContentScript>();
		TabContentScript tcs = tabs.AddComponent<TabContentScript>();
		ToolBarScript tbs = toolBar.AddComponent<ToolBarScript>();
		PropatyWindowScript pws = window.AddComponent<PropatyWindowScript>();
		ErrorWindowScript ews = window.AddComponent<ErrorWindowScript>();
		panel.AddComponent<MapScrollInputScript>();
		MenuButtonScript menuButton = back.AddComponent<MenuButtonScript>();
		BGMSpeakerScript bgm = bgmSpeaker.AddComponent<BGMSpeakerScript>();

		// Sounds: the scene's clips (nothing is played aloud).
		bgmSpeaker.GetComponent<AudioSource>().loop = true;
		bgm.bgm = new AudioClip[] { AudioClip.Create("bgm_edit", 44100 * 60, 2, 44100, false) };
		AudioClip click = Clip("se_button"), select = Clip("se_select"), open = Clip("se_window");
		data.buttonClickSE = click;
		menuButton.buttonClickSE = click;
		tbs.buttonClickSE = click;
		mcs.mapScrollSE = Clip("se_scroll");
		mcs.partsPutSE = Clip("se_put");
		radar.radarOpenSE = Clip("se_radar_open");
		radar.radarCloseSE = Clip("se_radar_close");
		pws.partsSelectSE = select; pws.windowOpenSE = open; pws.buttonClickSE = click;
		ews.windowOpenSE = open; ews.buttonClickSE = click;

		// The map view: frame, drag panel (sized by the script in scroll mode), tween stand-in, scroll buttons
		// (a tap scrolls one cell, a held press keeps scrolling).
		GameObject frameUp = Img("MapFrameUp", view, 0, 0, 1050, 4), frameDown = Img("MapFrameDown", view, 0, 0, 1050, 4);
		GameObject frameLeft = Img("MapFrameLeft", view, 0, 0, 4, 630), frameRight = Img("MapFrameRight", view, 0, 0, 4, 630);
		GameObject tween = Ui("TweenDummy", view, 0, 0);
		GameObject up = ScrollButton("ButtonScrollUp", canvas, mcs.pushScrollButtonUp);
		GameObject right = ScrollButton("ButtonScrollRight", canvas, mcs.pushScrollButtonRight);
		GameObject down = ScrollButton("ButtonScrollDown", canvas, mcs.pushScrollButtonDown);
		GameObject left = ScrollButton("ButtonScrollLeft", canvas, mcs.pushScrollButtonLeft);
		Set(panel.GetComponent<MapScrollInputScript>(), "mapContentObject", content);

		// The tool box: palette (selection effect, history border), tab row (selection effect, scroll hints),
		// radar (mini-map, its blink layer, the frame of the edited area) and the radar's switch.
		GameObject selectEffect = Img("SelectEffect", parts, 0, 0, 85, 85);
		GameObject historyBorder = Img("HistoryBorder", parts, 0, 0, 340, 4);
		Img("TabSelectEffect", tabs, 0, 0, 85, 80);
		GameObject rollLeft = Img("RollLeft", tabView, -160, 0, 20, 80), rollRight = Img("RollRight", tabView, 160, 0, 20, 80);
		GameObject blink = Img("MiniMapBlink", radarView, 0, 0, 120, 60);
		GameObject radarArea = Img("RadarArea", radarView, 0, 0);
		GameObject radarSwitch = Btn("ButtonRadar", toolBox, 130, -201, radar.switchRadarArea);
		Set(mini, "miniMapColor", new Texture2D(506, 1), "mapDataObj", mapData, "miniMapBlinkObj", blink);
		Set(radar, "radarAreaObj", radarArea, "mapContentObj", content, "mapDataObj", mapData, "switchButton", radarSwitch, "maskToolBoxObject", mask);

		// The tool bar.
		GameObject menu = Btn("ButtonMenu", toolBar, 0, -40, tbs.ClickMenu);
		GameObject scale = Btn("ButtonScale", toolBar, 0, -400, tbs.ClickScale);
		GameObject scroll = Btn("ButtonScroll", toolBar, 0, -470, tbs.ClickScroll);
		Btn("ButtonTestPlay", toolBar, 0, -530, data.testPlay);
		EngineHost.AddPersistentListener(back.AddComponent<Button>().onClick, menuButton.pushBackButton);

		// The property window, which is also the error window: direction / time / length rows of four buttons,
		// the error row of seven tiles, OK of each (one shown at a time) and the dark backdrop behind it.
		string[] rows = { "Direction", "Time", "Length" };
		UnityAction[][] push = {
			new UnityAction[] { pws.pushDirectionButton1, pws.pushDirectionButton2, pws.pushDirectionButton3, pws.pushDirectionButton4 },
			new UnityAction[] { pws.pushTimeButton1, pws.pushTimeButton2, pws.pushTimeButton3, pws.pushTimeButton4 },
			new UnityAction[] { pws.pushLengthButton1, pws.pushLengthButton2, pws.pushLengthButton3, pws.pushLengthButton4 } };
		GameObject[] rowPanels = new GameObject[3], icons = new GameObject[3];
		GameObject[][] rowButtons = new GameObject[3][], rowTexts = new GameObject[3][];
		for (int k = 0; k < 3; k++) {
			rowPanels[k] = Ui(rows[k] + "Panel", window, 0, 120 - 80 * k, 540, 70);
			icons[k] = Img(rows[k] + "Icon", rowPanels[k], -230, 0, 60, 60);
			rowButtons[k] = new GameObject[4];
			rowTexts[k] = new GameObject[4];
			for (int i = 0; i < 4; i++) {
				rowButtons[k][i] = Btn(rows[k] + "Button" + (i + 1), rowPanels[k], -120 + 110 * i, 0, push[k][i]);
				rowTexts[k][i] = Img(rows[k] + "Text" + (i + 1), rowButtons[k][i], 0, 0, 100, 60);
			}
		}
		GameObject errorPanel = Ui("ErrorPanel", window, 0, 30, 540, 120);
		GameObject[] errorParts = new GameObject[7];
		for (int i = 0; i < 7; i++) errorParts[i] = Img("ErrorParts" + i, errorPanel, -200 + 200 * (i % 3), i < 3 ? 0 : 40, 100, 100);
		GameObject ok1 = Btn("OKButton1", window, 0, -130, pws.closeWindow), ok2 = Btn("OKButton2", window, 0, -60, ews.closeWindow);
		Set(pws, "mapContentObj", content, "mapDataObj", mapData, "screenFadeObj", fade, "partsContentObj", parts,
			"directionPanelObj", rowPanels[0], "timePanelObj", rowPanels[1], "lengthPanelObj", rowPanels[2], "errorPanelObj", errorPanel,
			"OKBtn1Obj", ok1, "OKBtn2Obj", ok2, "directionButtonObj", rowButtons[0], "timeButtonObj", rowButtons[1], "lengthButtonObj", rowButtons[2],
			"directionTextObj", rowTexts[0], "timeTextObj", rowTexts[1], "lengthTextObj", rowTexts[2],
			"directionIcon", icons[0], "timeIcon", icons[1], "lengthIcon", icons[2]);
		Set(ews, "screenFadeObj", fade, "directionPanelObj", rowPanels[0], "timePanelObj", rowPanels[1], "lengthPanelObj", rowPanels[2],
			"errorPanelObj", errorPanel, "errorPartsObj", errorParts, "OKBtn1Obj", ok1, "OKBtn2Obj", ok2);

		// Templates: effects, then the palette block (also the history buttons and, as a prefab instance in the
		// scene, the tool bar's eraser), the tab and the map block.
		GameObject cannonParts = EngineHost.MakeAsset(() => Img("CannonParts", null, 0, 0, 210, 70));
		GameObject propertyCircle = EngineHost.MakeAsset(() => Img("PropertyCircle", null, 0, 0, 770, 770));
		GameObject shotMark = EngineHost.MakeAsset(() => Img("ShotMark", null, 0, 0, 70, 70));
		GameObject boxEffect = EngineHost.MakeAsset(() => { GameObject e = Img("BoxEffect", null, 0, 0, 70, 70); e.AddComponent<BoxEffectScript>(); return e; });
		GameObject putEffect = EngineHost.MakeAsset(() => { GameObject e = Img("PutEffect", null, 0, 0, 70, 70); e.AddComponent<PartsPutEffectScript>(); return e; });
		GameObject partsBlock = EngineHost.MakeAsset(() => {
			GameObject b = Img("PartsBlock", null, 0, 0, 80, 80);
			GameObject image = Img("PartsImage", b, 0, 0, 70, 70), selected = Img("SelectedMaker", b, 0, 0, 85, 85), tabMaker = Img("TabMaker", b, 28, -28, 30, 30);
			selected.SetActive(false);
			tabMaker.SetActive(false);
			PartsBlockScript s = b.AddComponent<PartsBlockScript>();
			Set(s, "partsImage", image, "selectedMakerObj", selected, "tabMakerObj", tabMaker, "cannnonPartsPrefab", cannonParts);
			s.partsSelectSE = select;
			b.AddComponent<EditorTapName>();
			EngineHost.AddPersistentListener(b.AddComponent<Button>().onClick, s.partsTouch);
			return b;
		});
		GameObject tabBlock = EngineHost.MakeAsset(() => {
			GameObject t = Img("TabBlock", null, 0, 0, 80, 80);
			GameObject image = Img("TabImage", t, 0, 0, 80, 80), selected = Img("SelectedMaker", t, 0, 0, 80, 80);
			selected.SetActive(false);
			TabBlockScript s = t.AddComponent<TabBlockScript>();
			Set(s, "tabImage", image, "selectedMakerObj", selected);
			s.tabSelectSE = select;
			t.AddComponent<EditorTapName>();
			EngineHost.AddPersistentListener(t.AddComponent<Button>().onClick, s.tabSelect);
			return t;
		});
		GameObject mapBlock = EngineHost.MakeAsset(() => {
			GameObject b = Img("MapBlock", null, 0, 0, 70, 70);
			GameObject image = Img("PartsImage", b, 0, 0, 70, 70), icon = Img("PropertyIcon", b, 20, 20, 30, 30);
			GameObject text = Ui("Text", b, 0, 0, 70, 70), setEffect = Img("SetEffect", b, 0, 0, 70, 70), propertyEffect = Img("PropertyEffect", b, 0, 0, 70, 70);
			text.AddComponent<Text>();
			icon.SetActive(false);
			setEffect.SetActive(false);
			propertyEffect.SetActive(false);
			MapBlockScript s = b.AddComponent<MapBlockScript>();
			Set(s, "mapDataObj", mapData, "partsContentObj", parts, "partsImage", image, "propertyIcon", icon, "text", text,
				"setEffectObj", setEffect, "propertyEffectObj", propertyEffect, "cannnonPartsPrefab", cannonParts,
				"propertyCirclePrefab", propertyCircle, "shotMarkPrefab", shotMark, "boxEffectPrefab", boxEffect, "putEffectPrefab", putEffect);
			// EventTrigger: pointer down / up also reach the map (MapContentScript), enter / exit / click the block.
			Wiring w = Wiring.On(b);
			EngineHost.AddPersistentListener(w.down, mcs.setMouseDown);
			EngineHost.AddPersistentListener(w.down, s.setPartsFirst);
			EngineHost.AddPersistentListener(w.up, mcs.resetMouseDown);
			EngineHost.AddPersistentListener(w.enter, s.setPartsAfter);
			EngineHost.AddPersistentListener(w.exit, s.setPartsExit);
			EngineHost.AddPersistentListener(w.click, s.setPartsClick);
			EngineHost.AddPersistentListener(b.AddComponent<UGuiLongPress>().onLongPress, s.deleteParts);
			return b;
		});
		GameObject eraser = (GameObject)UnityEngine.Object.Instantiate(partsBlock);
		eraser.name = "ButtonDelete";
		eraser.transform.SetParent(toolBar.transform, false);
		((RectTransform)eraser.transform).anchoredPosition = new Vector2(0, -300);
		eraser.GetComponent<PartsBlockScript>().partsNo = 0;
		eraser.GetComponent<PartsBlockScript>().toolbar = true;

		// The scripts' links.
		Set(data, "mapContentObj", content, "toolBarObject", toolBar, "propatyWindowlObj", window, "miniMapObj", miniMap);
		Set(mcs, "mapScrollViewObj", view, "mapBlockPrefab", mapBlock, "mapDataObj", mapData, "partsContentObj", parts,
			"miniMapObj", miniMap, "radarViewObj", radarView, "propatyWindowlObj", window,
			"scrollButtonUpObj", up, "scrollButtonRightObj", right, "scrollButtonDownObj", down, "scrollButtonLeftObj", left,
			"mapFrameUpObj", frameUp, "mapFrameRightObj", frameRight, "mapFrameDownObj", frameDown, "mapFrameLeftObj", frameLeft,
			"mapScrollPanelObject", panel, "tweenDmyObject", tween, "toolBarObj", toolBar, "shotMarkPrefab", shotMark);
		Set(pcs, "partsBlockPrefab", partsBlock, "tabContentObj", tabs, "historyBorder", historyBorder);
		pcs.toolBarObject = toolBar;
		Set(tcs, "tabBlockPrefab", tabBlock, "partsContentObj", parts, "rollLeft", rollLeft, "rollRight", rollRight);
		Set(tbs, "toolBarGameObject", toolBarPanel, "maskToolBoxGameObject", mask, "toolBoxGameObject", toolBox,
			"menuButtonObject", menu, "deleteButtonObject", eraser, "scaleButtonObject", scale, "scrollButtonObject", scroll,
			"partsContentObject", parts, "radarViewObject", radarView, "partsBlockPrefab", partsBlock, "mapContentObject", content);
		Set(menuButton, "mapDataObj", mapData, "toolBarObject", toolBar);

		// Hidden at the start: the eraser (ToolBarScript shows it), the error row and its OK.
		eraser.SetActive(false);
		errorPanel.SetActive(false);
		ok2.SetActive(false);
	}

	static GameObject Ui(string name, GameObject parent, float x, float y, float w = 0, float h = 0) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform, false);
		RectTransform rt = (RectTransform)go.transform;
		rt.anchoredPosition = new Vector2(x, y);
		rt.sizeDelta = new Vector2(w, h);
		return go;
	}

	static GameObject Img(string name, GameObject parent, float x, float y, float w = 0, float h = 0) {
		GameObject go = Ui(name, parent, x, y, w, h);
		go.AddComponent<Image>();
		return go;
	}

	static GameObject Btn(string name, GameObject parent, float x, float y, UnityAction onClick) {
		GameObject go = Img(name, parent, x, y, 64, 64);
		Button button = go.AddComponent<Button>();
		if (onClick != null) EngineHost.AddPersistentListener(button.onClick, onClick);
		return go;
	}

	static GameObject ScrollButton(string name, GameObject parent, UnityAction push) {
		GameObject go = Btn(name, parent, 0, 0, push);
		UGuiLongPress hold = go.AddComponent<UGuiLongPress>();
		hold.repeatInterval = 0.1f;
		EngineHost.AddPersistentListener(hold.onLongPress, push);
		return go;
	}

	static AudioClip Clip(string name) {
		return AudioClip.Create(name, 11025, 1, 44100, false);
	}

	/// <summary>Sets serialized fields (private ones too) as the scene file does: name, value, name, value ...</summary>
	static void Set(object target, params object[] pairs) {
		for (int i = 0; i < pairs.Length; i += 2) {
			FieldInfo field = null;
			for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
				field = t.GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field == null) throw new MissingFieldException(target.GetType().Name, (string)pairs[i]);
			field.SetValue(target, pairs[i + 1]);
		}
	}
}

/// <summary>
/// The host's part: names the palette's and the tab row's copies after what they hold ("parts_83", "tab_3") so that
/// a typed tap can reach them, as a finger reaches them on the screen. The tool bar's buttons keep their names.
/// </summary>
public class EditorTapName : MonoBehaviour {
	void Start() {
		PartsBlockScript parts = GetComponent<PartsBlockScript>();
		if (parts != null && !parts.toolbar) name = "parts_" + parts.partsNo;
		TabBlockScript tab = GetComponent<TabBlockScript>();
		if (tab != null) name = "tab_" + tab.tabNo;
	}
}
