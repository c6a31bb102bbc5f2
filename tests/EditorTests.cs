// The stage editor's jobs, each from its start (EventHandler.OnClickEditCurrentStage on a slot) through
// typed lines on the example's "editor" scene, reading what the game wrote: the slot's map.bytes, meta.xml and
// thumbnail.png, and the PlayerPrefs file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests {
	const int Slot = 4;

	/// <summary>A blank small stage in the slot (as UserStage seeds one), then the slot's edit button.</summary>
	static void OpenEditor(Shared.StageSize size = Shared.StageSize.STAGE_S) {
		Menu.CurrentScene = Menu.SceneStatus.SCENE_NONE;
		Host.Load("Menu");
		UserStage.CurrentSlot = Slot;
		File.WriteAllBytes(UserStage.GetUserStageFilePath(Slot), Resources.Load<TextAsset>(size.ToString()).bytes);
		File.Delete(UserStage.GetUserStageThumbnailFilePath(Slot));
		UserStage.InitiateStageMeta(Slot, size);
		EditSlot();
	}

	/// <summary>The slot's edit button in the menu (EventHandler.OnClickEditCurrentStage).</summary>
	static void EditSlot() {
		Host.Run("tap EditStageButton", "35");
		Assert.Equal("editor", Application.loadedLevelName);
	}

	static MapContentScript View() {
		return Host.Find("MapContent").GetComponent<MapContentScript>();
	}

	/// <summary>The map file decoded: width, height, then the part words and the property words.</summary>
	static int[] Map(out int width, out int height) {
		byte[] b = File.ReadAllBytes(UserStage.GetUserStageFilePath(Slot));
		Func<int, int> word = i => b[i] | b[i + 1] << 8;
		width = word(0) & 0x7FFF;
		height = word(2);
		var words = new System.Collections.Generic.List<int>();
		for (int i = 4; i < b.Length; i += 2) {
			if ((word(0) & 0x8000) == 0) words.Add(word(i));
			else { words.AddRange(Enumerable.Repeat(word(i + 2), word(i))); i += 2; }
		}
		return words.ToArray();
	}

	/// <summary>The part word and the property word of a map cell, as the file holds them.</summary>
	static (int part, int property) Cell(int x, int y) {
		int w, h;
		int[] words = Map(out w, out h);
		return (words[y * w + x], words[w * h + y * w + x]);
	}

	static int Prefs(string key) {
		string line = File.ReadAllLines(Path.Combine(Host.Save, "playerprefs.txt")).First(l => l.StartsWith(key + "\t"));
		return int.Parse(line.Substring(key.Length + 1));
	}

	// The view starts at the slot's origin (0, 2): the block mb_XXxYY shows cell (XX, YY + 2).

	[Fact]
	public void PlaceWithATapAndPaintByDragging() {
		OpenEditor();
		Host.Run("tap tab_12", "20", "tap parts_152", "tap mb_02x02", "10", "drag mb_04x02 mb_05x02 mb_06x02", "10");

		foreach (int x in new[] { 2, 4, 5, 6 }) Assert.Equal((152 + 1, 272), Cell(x, 4));
		Assert.Equal((0, 272), Cell(3, 4));
		Assert.Equal(4, UserStage.LoadUserStageMeta(Slot).StarCount);
		Texture2D thumbnail = new Texture2D(1, 1);
		thumbnail.LoadImage(File.ReadAllBytes(UserStage.GetUserStageThumbnailFilePath(Slot)));
		Assert.Equal((60, 30), (thumbnail.width, thumbnail.height));
		Host.NoErrors();
	}

	[Fact]
	public void EraseWithTheEraserAndWithALongPress() {
		OpenEditor();
		Host.Run("tap tab_12", "20", "tap parts_152", "drag mb_04x02 mb_05x02 mb_06x02", "10");
		Assert.Equal(3, UserStage.LoadUserStageMeta(Slot).StarCount);

		Host.Run("press mb_06x02 60", "10");
		Assert.Equal((0, 272), Cell(6, 4));
		Host.Run("tap tab_0", "20", "tap parts_0", "tap mb_04x02", "10");
		Assert.Equal((0, 272), Cell(4, 4));
		Assert.Equal((153, 272), Cell(5, 4));
		Assert.Equal(1, UserStage.LoadUserStageMeta(Slot).StarCount);
		Host.NoErrors();
	}

	[Fact]
	public void APartThatNeedsAPropertyOpensTheWindowAndOKStoresIt() {
		OpenEditor();
		Host.Run("tap tab_6", "20", "tap parts_70", "tap mb_08x03", "40");
		Assert.Equal(0f, Host.Find("PropertyWindow").transform.localPosition.y, 1);
		Assert.True(Host.Find("DirectionPanel").activeSelf && Host.Find("OKButton1").activeSelf);

		Host.Run("tap DirectionButton2", "tap TimeButton3", "tap LengthButton1", "tap OKButton1", "60");
		// speed 1, direction right, length 3: (1-1)*16 + 1*4 + (3-1) = 6, stored + 273; the move area stays editor-only
		Assert.Equal((70 + 1, 6 + 273), Cell(8, 5));
		Assert.Equal((0, 272), Cell(9, 5));
		Assert.Equal(-700f, Host.Find("PropertyWindow").transform.localPosition.y, 1);

		// the rotating mine's defaults: the second speed stored as index 1: (2-1)*16 + 0*4 + (4-1)
		Host.Run("tap tab_7", "20", "tap parts_267", "tap mb_10x03", "40", "tap OKButton1", "60");
		Assert.Equal((267 + 1, 19 + 273), Cell(10, 5));

		// zoomed out, a mover near the view's right edge moves right 4 cells; a long press erases it and its move area
		MapDataScript data = Host.Find("MapData").GetComponent<MapDataScript>();
		Host.Run("tap ButtonScale", "5", "tap tab_6", "20", "tap parts_70", "tap mb_27x03", "40", "tap OKButton1", "60");
		int x0 = View().baseX + 27, y0 = View().baseY + 3;
		Assert.Equal(MapDataScript.PROPERTY_NO_MOVE_AREA, data.getPropertyData(x0 + 4, y0));
		Host.Run("press mb_27x03 60", "10");
		Assert.All(Enumerable.Range(x0, 5), x => Assert.Equal(-1, data.getPropertyData(x, y0)));
		Host.NoErrors();
	}

	[Fact]
	public void ScrollZoomToolBoxTabsAndHistory() {
		for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("ToolBarScript_historydataNo_" + i, -1);
		OpenEditor();
		MapContentScript view = View();
		Host.Run("tap ButtonScrollRight");
		Assert.Equal(1, view.baseX);
		Host.Run("press ButtonScrollRight 60");
		Assert.InRange(view.baseX, 5, 8);
		int x = view.baseX;
		Host.Run("hold D");
		Host.Until(() => view.baseX > x, "the held D key scrolling right (on the real clock)");
		Host.Run("release D");
		Host.Run("tap ButtonScroll", "swipe MapScrollPanel 100 -100", "tap ButtonScroll");
		Assert.Equal((0, 12), (view.baseX, view.baseY));

		Host.Run("tap ButtonMenu", "30");
		Assert.Equal(180f, Host.Find("PanelToolBox").transform.localPosition.x, 1);
		Host.Run("swipe RadarView 60 -40");
		Assert.True(view.baseX > 0 && view.baseY < 12);
		Host.Run("tap ButtonRadar", "40");
		Assert.Equal(3.9f, Host.Find("RadarView").transform.localScale.x, 2);
		Host.Run("tap ButtonMenu", "40");
		Assert.Equal(-180f, Host.Find("PanelToolBox").transform.localPosition.x, 1);
		Assert.Equal(1.4f, Host.Find("RadarView").transform.localScale.x, 2);

		Host.Run("tap ButtonScale", "5");
		Assert.Equal(2, view.getNowScale());
		Assert.Equal(0.5f, Host.Find("mb_00x00").transform.localScale.x);
		// zoomed in and out again with the tool box open: the view is the box's 10 columns x 2 wide, up to the map's edge
		Host.Run("tap ButtonMenu", "30", "tap ButtonScale", "5", "tap ButtonScale", "5", "press ButtonScrollRight 900");
		Assert.Equal(60 - 20, view.baseX);
		Assert.Equal(0f, Host.Find("ButtonScrollRight").GetComponent<UnityEngine.UI.Image>().color.a);
		Host.Run("tap ButtonMenu", "40");

		Host.Run("tap tab_3", "20");
		Assert.NotNull(Host.Find("parts_40"));
		Host.Run("tap tab_12", "20", "tap parts_152", "tap mb_01x01", "tap parts_153", "tap mb_02x01", "tap ButtonBack", "20");
		Assert.Equal((153, 152, -1), (Prefs("ToolBarScript_historydataNo_0"), Prefs("ToolBarScript_historydataNo_1"), Prefs("ToolBarScript_historydataNo_2")));
		EditSlot();
		Assert.Equal(153, Host.Find("toolbarhistory_0").GetComponent<PartsBlockScript>().partsNo);
		Host.NoErrors();
	}

	[Fact]
	public void TestPlayNeedsAStartAndAGoalAndStartsFromTheTestStart() {
		OpenEditor();
		Transform window = Host.Find("PropertyWindow").transform;
		Host.Run("tap ButtonTestPlay", "40");
		Assert.Equal(0f, window.localPosition.y, 1);
		Assert.NotNull(Host.Find("ErrorParts6"));	// the missing-goal layout
		Host.Run("tap OKButton2", "60");
		Assert.Equal(-700f, window.localPosition.y, 1);
		Host.Run("tap tab_1", "20", "tap parts_7", "tap mb_06x02", "10", "tap ButtonTestPlay", "40");
		Assert.Equal(0f, window.localPosition.y, 1);
		Assert.NotNull(Host.Find("ErrorParts4"));	// the missing-start layout
		Assert.Equal("editor", Application.loadedLevelName);

		Host.Run("tap OKButton2", "60", "tap parts_3", "tap mb_02x02", "tap tab_0", "20", "tap parts_505", "tap mb_10x02", "10");
		Assert.Equal((10, 4), (Prefs("TEST_X"), Prefs("TEST_Y")));
		Assert.Equal((0, 272), Cell(10, 4));
		Host.Run("tap ButtonTestPlay", "5");
		Assert.Equal("play", Application.loadedLevelName);
		Assert.Equal(10 * Prefabs.Cell, Host.Find("Player").transform.position.x, 2);	// at the test start, not the gate (2, 4)
		Assert.Equal(File.ReadAllBytes(UserStage.GetUserStageFilePath(Slot)), Play.Interface.mapData);
		Host.NoErrors();
	}

	[Fact]
	public void BackToTheMenuSavesTheMapAndTheViewOrigin() {
		OpenEditor();
		Host.Run("tap tab_12", "20", "tap parts_152", "tap mb_02x01", "10", "tap ButtonScrollRight", "tap ButtonScrollRight", "tap ButtonScrollUp");
		Host.Run("tap ButtonBack", "20");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal((153, 272), Cell(2, 3));
		StageMetaItem meta = UserStage.LoadUserStageMeta(Slot);
		Assert.Equal((2, 3, 1), (meta.EDITOR_BASE_X, meta.EDITOR_BASE_Y, meta.StarCount));
		PlayerPrefs.SetInt("BASE_X", 0);	// the edit button takes the origin from the meta
		EditSlot();
		Assert.Equal((2, 3), (View().baseX, View().baseY));
		Host.NoErrors();
	}

	// Rules the jobs rest on.

	[Fact]
	public void TheSavedMapLoadsBackAsItWasFromTheRunLengthBlankOn() {
		OpenEditor(Shared.StageSize.STAGE_M);
		Host.Run("tap tab_10", "20", "tap parts_83", "tap mb_05x03", "40", "tap OKButton1", "60", "tap ButtonBack", "20");
		byte[] saved = File.ReadAllBytes(UserStage.GetUserStageFilePath(Slot));
		int w, h;
		int[] words = Map(out w, out h);
		Assert.Equal((120, 60, 4 + 4 * 120 * 60), (w, h, saved.Length));
		Assert.Equal(2 * 120 * 60 - 2, words.Count(v => v == 0 || v == 272));
		Assert.Equal((83 + 1, 69 + 273), Cell(5, 30));

		EditSlot();
		Assert.Equal(501, Host.Find("MapData").GetComponent<MapDataScript>().getMapData(4, 30));
		Host.Run("tap ButtonBack", "20");
		Assert.Equal(saved, File.ReadAllBytes(UserStage.GetUserStageFilePath(Slot)));
		Host.NoErrors();
	}
}
