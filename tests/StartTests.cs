// The start: the example's program opens the cover panel with the preset stages listed,
// and a typed tap on a preset opens its detail panel with the stage's title.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void TheStartListsThePresetsAndATapOpensADetail() {
		Menu.CurrentScene = Menu.SceneStatus.SCENE_NONE;
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		StringWriter screen = new StringWriter();
		try {
			Console.SetIn(new StringReader("texts\ntap First Steps\ntexts\n"));
			Console.SetOut(screen);
			Program.Main(new string[0]);
		} finally {
			Console.SetIn(input);
			Console.SetOut(output);
		}
		string printed = screen.ToString();
		int tap = printed.IndexOf("Title: ");
		Assert.Contains("Info1: First Steps", printed);
		Assert.Contains("Info1: Little Hill", printed);
		Assert.True(tap > 0, printed);
		Assert.StartsWith("Title: First Steps", printed.Substring(tap));
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
