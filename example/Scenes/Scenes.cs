// The host's part: registers the builders of the scenes the scripts load by name.
using UnityEngine;

public static class Scenes {
	public static void RegisterAll() {
		EngineHost.RegisterScene("Menu", MenuScene.Build);
		EngineHost.RegisterScene("editor", EditorScene.Build);
		EngineHost.RegisterScene("play", PlayScene.Build);
		EngineHost.RegisterScene("GameOver", PlayScene.BuildGameOver);
		EngineHost.RegisterScene("WebCam", WebCamScene.Build);
		Prefabs.RegisterAll();
	}
}
