/*
 * Carries a stage across scene loads: the menu and the editor hand over the map bytes, background,
 * player, hints, scene names and title; the play scene keeps the time (in frames), stars, misses,
 * give-up, the flags of objects already taken and the death screenshot here, so that a Retry of the
 * play scene goes on from them and the menu reads the result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Play
{
	public static class Interface
	{
		public	static	byte[]		mapData;
		public	static	Vector2		testStart = new Vector2(-1, -1);	// cell, x < 0: none

		public	static	string		background;
		public	static	string		player;
		public	static	string[]	hintArray;
		public	static	string		sceneStageSelect;
		public	static	string		sceneClear;
		public	static	string		stageName;

		public	static	bool		clear;
		public	static	bool		giveup;
		public	static	int			time;		// frames at 60 per second
		public	static	int			coin;
		public	static	int			miss;
		public	static	Texture2D	textureSS;

		static	HashSet<string>	flags = new HashSet<string>();

		public static void setMapData (byte[] data) {
			setMapData(data, new Vector2(-1, -1));
		}

		public static void setMapData (byte[] data, Vector2 start) {
			mapData = data;
			testStart = start;
			clear = false;
			time = 0;
			coin = 0;
			miss = 0;
			giveup = false;
			flags.Clear();
			Globals.startPoint = new Vector2(-1, -1);
		}

		public static void setBackground (string path) {
			background = path;
		}

		public static void setPlayer (string path) {
			player = path;
		}

		public static void setHintArray (string[] hints) {
			hintArray = hints;
		}

		public static void setSceneName (string stageSelect, string clearScene) {
			sceneStageSelect = stageSelect;
			sceneClear = clearScene;
		}

		public static void setStageName (string name) {
			stageName = name;
		}

		public static bool isFlag (string name) {
			return flags.Contains(name);
		}

		public static void setFlag (string name) {
			flags.Add(name);
		}

		public static int getTime () {
			return time / 60;
		}

		public static int getCoin () {
			return coin;
		}

		public static int getMiss () {
			return miss;
		}

		public static bool isGiveup () {
			return giveup;
		}
	}
}
