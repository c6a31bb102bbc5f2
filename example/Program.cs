// The start: the host's part of the game (settings come from the environment, see EngineHost), the scenes'
// objects and links, frames and typed taps read from standard input.
using System;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		Scenes.RegisterAll();
		EngineHost.LoadScene("Menu");
		EngineHost.Step(3);
		Console.WriteLine("ready: type 'help' for the lines this screen takes");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			try {
				Taps.Run(line);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}
}
