// Test helper: one engine, one save folder and one game server stand-in for the whole test run, set before the
// first script class is touched (the scripts read persistentDataPath in static initializers).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host {
	public static readonly string Save = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	public static readonly string Keys = Save + "-keys";
	static Microsoft.AspNetCore.Builder.WebApplication server;

	static Host() {
		Directory.CreateDirectory(Save);
		Directory.CreateDirectory(Keys);
		EngineHost.PersistentDataPath = Save;
		server = GameServerApp.Build("http://127.0.0.1:0", Keys);
		server.StartAsync().Wait();
		EngineHost.ServerUrl = server.Urls.First() + "/";
		Scenes.RegisterAll();
	}

	/// <summary>Runs the static constructor as the test assembly loads, before any test touches a script class.</summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init() { }

	/// <summary>Loads the scene as the game's start does, and runs its first frames.</summary>
	public static void Load(string scene) {
		EngineHost.Errors.Clear();
		EngineHost.LoadScene(scene);
		EngineHost.Step(3);
	}

	/// <summary>Typed lines, as the example reads them.</summary>
	public static void Run(params string[] lines) {
		foreach (string line in lines) Taps.Run(line);
	}

	/// <summary>Runs frames until the condition holds (the server answers in real time), or fails.</summary>
	public static void Until(Func<bool> condition, string what, int frames = 1200) {
		for (int i = 0; i < frames; i++) {
			if (condition()) return;
			EngineHost.Step(1);
			Thread.Sleep(2);
		}
		Assert.Fail("timed out waiting for " + what);
	}

	public static GameObject Find(string name) {
		return GameObject.Find(name);
	}

	public static string TextOf(string name) {
		GameObject go = GameObject.Find(name);
		Assert.NotNull(go);
		return go.GetComponent<UnityEngine.UI.Text>().text;
	}

	/// <summary>No script threw since the scene was loaded.</summary>
	public static void NoErrors() {
		Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors.Select(e => e.ToString())));
	}
}
