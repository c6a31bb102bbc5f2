// Playing a stage: one test per job, through the Menu, editor, play and GameOver scenes of the example,
// then the rules of SceneController and Interface the jobs rest on. The engine stand-in has no physics: the
// player is moved with the typed line "put Player x y" (a cell) and the play scene's Contacts sends the contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Play;

public class PlayTests {
	const float Cell = Prefabs.Cell;

	// ---- input: stages in the editor's map format, started the way the game starts them ----

	/// <summary>A w x h map: floor rows 0-1 (part 9), start gate at cells (2..3, 2..3), goal at (w-4..w-3, 2..3),
	/// then the given parts as (id, x, y, property or -1). Plain words, as the editor saves.</summary>
	internal static byte[] Map(int w, int h, params int[] parts) {
		int[] part = new int[w * h], prop = Enumerable.Repeat(-1, w * h).ToArray();
		for (int x = 0; x < w; x++) part[x] = part[w + x] = 9;
		int[] gates = { 1, 2, 3, 2, 3, 3, 3, 2, 2, 4, 3, 2, 5, w - 4, 3, 6, w - 3, 3, 7, w - 4, 2, 8, w - 3, 2 };
		for (int i = 0; i < gates.Length; i += 3) part[gates[i + 2] * w + gates[i + 1]] = gates[i];
		for (int i = 0; i < parts.Length; i += 4) {
			part[parts[i + 2] * w + parts[i + 1]] = parts[i];
			prop[parts[i + 2] * w + parts[i + 1]] = parts[i + 3];
		}
		List<int> words = new List<int> { w, h };
		words.AddRange(part.Select(p => p == 0 ? 0 : p + 1));
		words.AddRange(prop.Select(p => p + 273));
		return words.SelectMany(v => new[] { (byte)v, (byte)(v >> 8) }).ToArray();
	}

	/// <summary>The same map run-length encoded: (count, value) pairs over both layers, bit 15 of the width set.</summary>
	static byte[] Rle(byte[] plain) {
		List<int> words = new List<int>();
		for (int i = 0; i < plain.Length; i += 2) words.Add(plain[i] | plain[i + 1] << 8);
		List<int> output = new List<int> { words[0] | 0x8000, words[1] };
		for (int i = 2; i < words.Count;) {
			int n = 1;
			while (i + n < words.Count && words[i + n] == words[i]) n++;
			output.Add(n);
			output.Add(words[i]);
			i += n;
		}
		return output.SelectMany(v => new[] { (byte)v, (byte)(v >> 8) }).ToArray();
	}

	static void StartPreset(string stageId) {
		Host.Load("Menu");
		Menu.StartPresetPlay(stageId);
		Host.Run("frames 3");
		Assert.Equal("play", Application.loadedLevelName);
	}

	/// <summary>A downloaded stage: its meta in the cache as the search keeps it, then the menu's start.</summary>
	internal static void StartUserStage(string stageId, byte[] map) {
		Host.Load("Menu");
		OtherUserStage.AddMeta(new StageMetaItem { StageID = stageId, StageName = stageId, BGID = "Stage1" });
		Menu.StartOtherUserStagePlay(stageId, map);
		Host.Run("frames 3");
		Assert.Equal("play", Application.loadedLevelName);
	}

	static void UntilScene(string scene) {
		Host.Until(() => Application.loadedLevelName == scene, "scene " + scene, 600);
		Host.Run("frames 2");
	}

	/// <summary>What the typed lines printed (the ad and analytics stand-ins print what they are asked), until the scene.</summary>
	static string PrintedUntil(string scene, params string[] lines) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			Host.Run(lines);
			UntilScene(scene);
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static string Name(int x, int y) { return ((y << 16) | x).ToString(); }

	static Vector2 At(string name) {
		GameObject go = GameObject.Find(name);
		Assert.NotNull(go);
		return go.transform.position;
	}

	static void Near(Vector2 expected, Vector2 actual) {
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
	}

	// ---- the jobs ----

	[Fact]
	public void StartPresetStageFromItsDetailPanel() {
		Host.Load("Menu");
		Interface.setPlayer(null);
		Host.Run("tap SelectPlayerA");	// the dialog waits off the screen, no start has handed it a callback yet
		Assert.Equal(("Menu", "Player/playerA/Player"), (Application.loadedLevelName, Interface.player));
		Host.Run("tap PlayButton", "tap StartButton", "tap SelectPlayerA", "frames 3");

		Assert.Equal("play", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find(Name(10, 2)).GetComponent<BlockCoin>());		// Stage1's first star
		Near(new Vector2(10 * Cell, 2 * Cell), At(Name(10, 2)));
		Near(new Vector2(0, 0), At(Name(0, 0)));
		Near(new Vector2(2.5f * Cell, 2.5f * Cell), At("Player"));					// the middle of the start gate
		Assert.Equal("00:00:00", Host.TextOf("TextTime"));
		Host.Run("frames 130");
		Assert.Equal("00:00:02", Host.TextOf("TextTime"));
		Host.NoErrors();
	}

	[Fact]
	public void CollectAStar() {
		StartPreset("Stage1");
		Host.Run("put Player 10 2", "frames 3");

		Assert.Equal("1", Host.TextOf("TextCoin"));
		Assert.Equal(0, SceneController.getMapNo(10, 2));
		Assert.Null(GameObject.Find(Name(10, 2)));

		Host.Run("put Player 10 -2");
		UntilScene("GameOver");
		Host.Run("tap ButtonRetry");
		UntilScene("play");
		Assert.Equal("1", Host.TextOf("TextCoin"));
		Assert.Null(GameObject.Find(Name(10, 2)));
		Assert.NotNull(GameObject.Find(Name(18, 2)));
		Host.NoErrors();
	}

	[Fact]
	public void ReachTheGoal() {
		File.Delete(Path.Combine(Host.Save, "MyScore.xml"));
		StartPreset("Stage1");
		Host.Run("put Player 10 2", "frames 200", "put Player 36 2");
		UntilScene("Menu");
		Host.Run("frames 300");
		Assert.Equal("00:00:05", Host.TextOf("ScoreClearTime"));
		Assert.Equal("1 / 3", Host.TextOf("ScoreStarCount"));
		Assert.Equal("0", Host.TextOf("ScoreRetryCount"));
		Assert.NotNull(GameObject.Find("ClearTimeMedal"));
		Assert.Null(GameObject.Find("StarCountMedal"));
		Assert.NotNull(GameObject.Find("RetryCountMedal"));

		// a quicker run without the star and with a miss: the best of each is kept
		Menu.StartPresetPlay("Stage1");
		Host.Run("frames 3", "put Player 5 -2");
		UntilScene("GameOver");
		Host.Run("tap ButtonRetry", "put Player 36 2");
		UntilScene("Menu");
		Assert.Equal(1, Interface.getMiss());
		Assert.True(Interface.getTime() < 5);
		string score = File.ReadAllText(Path.Combine(Host.Save, "MyScore.xml"));
		Assert.Contains("<Time>" + Interface.getTime() + "</Time>", score);
		Assert.Contains("<Star>1</Star>", score);
		Assert.Contains("<Retry>0</Retry>", score);
		Host.NoErrors();
	}

	[Fact]
	public void DieAndRetryFromTheCheckpoint() {
		// checkpoint (601) at (8,2), rabbit (256) at (14,2)
		StartUserStage("die", Map(40, 14, 601, 8, 2, -1, 256, 14, 2, -1));
		string printed = PrintedUntil("GameOver", "put Player 8 2", "frames 2", "put Player 14 2");
		Assert.Equal("TRY  1", Host.TextOf("TextTry"));
		Assert.Contains("AdfurikunUtility.showBannerAd 0", printed);
		Assert.Contains("AdfurikunUtility.showBannerAd 1", printed);

		Host.Run("tap ButtonRetry");
		UntilScene("play");
		Near(new Vector2(8 * Cell, 2 * Cell), At("Player"));
		Assert.Null(GameObject.Find(Name(8, 2)));
		Assert.NotNull(GameObject.Find(Name(14, 2)));

		Host.Run("put Player 20 -2");
		UntilScene("GameOver");
		Assert.Equal("TRY  2", Host.TextOf("TextTry"));
		Host.Run("tap ButtonStageSelect");
		UntilScene("Menu");
		Host.NoErrors();
	}

	[Fact]
	public void GiveUpFromTheHud() {
		StartPreset("Stage1");
		Host.Run("frames 70");
		Assert.Contains("action=giveup", PrintedUntil("GameOver", "tap ButtonGiveup"));
		Assert.Equal("TRY  1", Host.TextOf("TextTry"));
		Host.NoErrors();
	}

	[Fact]
	public void WarpToTheExit() {
		// warp entrance 1 (104) at (8,2), its exit (109) at (30,6)
		StartUserStage("warp", Map(40, 14, 104, 8, 2, -1, 109, 30, 6, -1));
		Host.Run("frames 70", "put Player 8 2", "frames 120");
		Near(new Vector2(30 * Cell, 6 * Cell), At("Player"));
		Assert.False(Globals.playerIsWarp);
		Host.NoErrors();
	}

	[Fact]
	public void HeadButtAHintBlock() {
		StartPreset("Stage2");
		Host.Run("frames 70", "put Player 8 3", "frames 10");
		Assert.NotNull(GameObject.Find("Stage2Hint0(Clone)"));
		Assert.Null(GameObject.Find("ButtonGiveup"));

		// a hint window with an end button: it holds the input until the end, then gives it back for good
		StartPreset("Stage1");
		HintScript7_3 window = new GameObject("HintWithAnEndButton").AddComponent<HintScript7_3>();
		window.warpPrefab = new GameObject("WarpPlate");
		Host.Run("frames 2");
		Assert.True(Globals.inputDisable);
		window.onClickEnd();
		Host.Run("frames 30");
		Assert.Null(GameObject.Find("HintWithAnEndButton"));
		Assert.False(Globals.inputDisable);
		Host.NoErrors();
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void RunLengthAndPlainMapsBuildTheSameStage() {
		byte[] plain = Map(30, 12, 152, 12, 3, -1, 70, 6, 5, 21);
		StartUserStage("plain", plain);
		int[] parts = new int[30 * 12], props = new int[30 * 12];
		for (int i = 0; i < parts.Length; i++) {
			parts[i] = SceneController.getMapNo(i % 30, i / 30);
			props[i] = SceneController.getProparties(i % 30, i / 30);
		}
		Assert.Equal(152, parts[3 * 30 + 12]);
		Assert.Equal(21 + 273, props[5 * 30 + 6]);
		Assert.Equal(272, props[0]);

		StartUserStage("rle", Rle(plain));
		for (int i = 0; i < parts.Length; i++) {
			Assert.Equal(parts[i], SceneController.getMapNo(i % 30, i / 30));
			Assert.Equal(props[i], SceneController.getProparties(i % 30, i / 30));
		}
		Assert.NotNull(GameObject.Find(Name(12, 3)).GetComponent<BlockCoin>());
		Host.NoErrors();
	}

	[Fact]
	public void CellsLeavingTheViewGoAndASavedObjectComesBackOnlyWhenRestored() {
		// a rabbit (256) walking right (property 4) from cell (14,2)
		StartUserStage("view", Map(60, 14, 256, 14, 2, 4));
		Host.Run("frames 150");
		Assert.Equal(0, SceneController.getMapNo(14, 2));			// it saved its cell
		Assert.NotNull(GameObject.Find(Name(0, 0)));

		// its cell leaves the view and comes back while the rabbit is still in view: not built again
		Host.Run("put Player 28 2", "frames 3");
		Assert.Null(GameObject.Find(Name(0, 0)));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemy256>());
		Host.Run("put Player 4 2", "frames 3");
		Assert.NotNull(GameObject.Find(Name(0, 0)));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemy256>());

		// the rabbit leaves the view: its cell is restored, and built again as it comes back
		Host.Run("put Player 55 2", "frames 3");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Enemy256>());
		Assert.Equal(256, SceneController.getMapNo(14, 2));
		Host.Run("put Player 4 2", "frames 3");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemy256>());
		Assert.Equal(Name(14, 2), UnityEngine.Object.FindObjectOfType<Enemy256>().name);
		Host.NoErrors();
	}

	[Fact]
	public void ANewStartClearsWhatARetryKeeps() {
		byte[] map = Map(40, 14, 152, 6, 2, -1, 601, 8, 2, -1);
		StartUserStage("again", map);
		Host.Run("frames 70", "put Player 6 2", "frames 2", "put Player 8 2", "frames 2", "put Player 8 -2");
		UntilScene("GameOver");
		Host.Run("tap ButtonRetry");
		UntilScene("play");
		Assert.Equal("1", Host.TextOf("TextCoin"));
		Near(new Vector2(8 * Cell, 2 * Cell), At("Player"));

		StartUserStage("again", map);
		Assert.Equal("0", Host.TextOf("TextCoin"));
		Assert.Equal(0, Interface.getMiss());
		Assert.NotNull(GameObject.Find(Name(6, 2)));
		Assert.NotNull(GameObject.Find(Name(8, 2)));
		Near(new Vector2(2.5f * Cell, 2.5f * Cell), At("Player"));
		Host.NoErrors();
	}
}
