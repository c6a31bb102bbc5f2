// The host's part: the prefabs the play scene loads through Resources, with blank art. A part id that a script
// of src/Play serves gets that script, a BoxCollider2D and a blank sprite; any other part is a plain block tagged
// and layered Block. The hint block of the preset stages is part 600, the checkpoint 601, outside the editor's palette.
// The enemies of even part ids take the face of EnemyA, the odd ones that of EnemyB.
using System;
using System.Collections.Generic;
using UnityEngine;
using Play;

/// <summary>
/// Registers a factory with EngineHost for each prefab path the play scene loads. Every object is
/// built from blank sprites and plain components.
/// </summary>
public static class Prefabs {
	/// <summary>
	/// This is the world size of one grid cell. Part sizes every block's box to it, and Taps.Put
	/// multiplies cell coordinates by it.
	/// </summary>
	public const float Cell = 0.48f;
	const int LastPart = 601;

	static Sprite blank;
	/// <summary>
	/// A single 8 by 8 sprite pivoted at its centre, created on first use and shared by every
	/// prefab; it is created again if it has been destroyed.
	/// </summary>
	public static Sprite Blank {
		get {
			if (blank == null) blank = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
			return blank;
		}
	}

	// part id -> the script it carries, and whether its collider is a trigger
	static readonly Dictionary<int, Type> scripts = new Dictionary<int, Type>();
	/// <summary>
	/// This set is consulted only for ids that have a script; ids without one keep a solid
	/// collider.
	/// </summary>
	static readonly HashSet<int> triggers = new HashSet<int> { 1, 5, 83, 94, 95, 98, 99, 104, 105, 106, 107, 108, 119, 152, 260, 601 };

	/// <summary>
	/// Maps each id to the script; a later call for the same id replaces the earlier mapping.
	/// </summary>
	static void Serve(Type script, params int[] ids) {
		foreach (int id in ids) scripts[id] = script;
	}

	/// <summary>
	/// This must run before any scene asks for a prefab, and Scenes.RegisterAll calls it. The
	/// script map is filled first because each part factory reads it when it runs.
	/// </summary>
	public static void RegisterAll() {
		Serve(typeof(BlockStart), 1);
		Serve(typeof(BlockFinish), 5);
		Serve(typeof(BreakStepping), 45, 48, 51, 54, 57);
		Serve(typeof(BlockFalls), 60, 61, 62, 63, 64);
		Serve(typeof(BlockCound), 65, 66, 67);
		Serve(typeof(BlockMoving), 70, 71, 72, 73, 74, 75);
		Serve(typeof(BlockBalloon), 76);
		Serve(typeof(BlockShift), 79, 80);
		Serve(typeof(BlockCannon), 83);
		Serve(typeof(BlockWater), 94, 98);
		Serve(typeof(BlockWave), 95, 99);
		Serve(typeof(BlockWarp), 104, 105, 106, 107, 108);
		Serve(typeof(BlockMine), 119);
		Serve(typeof(BlockCoin), 152);
		Serve(typeof(Enemy256), 256);
		Serve(typeof(Enemy257), 257);
		Serve(typeof(Enemy258), 258);
		Serve(typeof(Enemy259), 259);
		Serve(typeof(Enemy260), 260);
		Serve(typeof(BlockHint), 600);
		Serve(typeof(BlockContinue), 601);
		for (int id = 1; id <= LastPart; id++) {
			// A for loop shares one variable across all its iterations, so each lambda needs its
			// own copy. Without it, every part would be built as id 602, the value left after the
			// loop.
			int part = id;
			EngineHost.RegisterPrefab("Parts/" + part, () => Part(part));
		}

		EngineHost.RegisterPrefab("Player/playerA/Player", () => {
			GameObject model = Sprite2D("Player");
			model.AddComponent<Animator>();
			FaceParts.AddPlayerColor(model);
			FaceParts.AddApplyFace(Child(model, "Face"), ApplyFace.FaceType.PlayerA);
			return model;
		});
		// foreach gives each iteration its own name, so each lambda builds its own effect.
		foreach (string name in new[] { "EffectSmoke_L", "EffectSmoke_M", "EffectSmoke_S", "EffectSparkle" }) {
			EngineHost.RegisterPrefab("Effect/" + name, () => { GameObject go = Sprite2D(name); go.AddComponent<ParticleSystem>(); go.AddComponent<EffectParticle>(); return go; });
		}
		foreach (string name in new[] { "EffectBalloonStart", "EffectBalloonGoal", "EffectBalloonCheckPoint" }) {
			EngineHost.RegisterPrefab("Effect/" + name, () => { GameObject go = Sprite2D(name); go.AddComponent<EffectBalloon>(); return go; });
		}
		for (int n = 0; n < 5; n++) {
			// These names are declared inside the loop body so each lambda keeps its own.
			// EffectHeadButt_0 through _4 get four rigid-body pieces each, and EffectStepping_0
			// through _4 get two.
			string headButt = "EffectHeadButt_" + n, stepping = "EffectStepping_" + n;
			EngineHost.RegisterPrefab("Effect/" + headButt, () => Pieces(headButt, typeof(EffectHeadButt), "R1", "R2", "L1", "L2"));
			EngineHost.RegisterPrefab("Effect/" + stepping, () => Pieces(stepping, typeof(EffectStepping), "R", "L"));
		}
		for (int n = 0; n < 16; n++) {
			string name = "Property_" + n;
			EngineHost.RegisterPrefab("Character/" + name, () => Sprite2D(name));
		}
		EngineHost.RegisterPrefab("BackgroundRender", () => {
			GameObject go = new GameObject("BackgroundRender");
			go.AddComponent<Camera>();
			go.AddComponent<BackgroundRender>();
			return go;
		});
		foreach (string stage in new[] { "Stage1", "Stage2" }) {
			for (int n = 0; n < 16; n++) {
				string name = stage + "Hint" + n;
				EngineHost.RegisterPrefab(stage + "/hint/" + n, () => Sprite2D(name));
			}
		}
	}

	static GameObject Sprite2D(string name) {
		GameObject go = new GameObject(name);
		go.AddComponent<SpriteRenderer>().sprite = Blank;
		return go;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = Sprite2D(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject Pieces(string name, Type script, params string[] pieces) {
		GameObject go = new GameObject(name);
		foreach (string piece in pieces) Child(go, piece).AddComponent<Rigidbody2D>();
		go.AddComponent(script);
		return go;
	}

	/// <summary>
	/// Every id starts as a sprite tagged and layered Block with a Cell-sized solid box. Ids
	/// without a script return here as plain blocks.
	/// </summary>
	static GameObject Part(int id) {
		GameObject go = Sprite2D("Part" + id);
		go.tag = "Block";
		go.layer = LayerMask.NameToLayer("Block");
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(Cell, Cell);
		Type script;
		if (!scripts.TryGetValue(id, out script)) return go;
		box.isTrigger = triggers.Contains(id);
		// Ids 256 to 499 are enemies: they are untagged, on the Enemy layer, and get a body so
		// that Contacts pairs them. They also get an Animator and ground markers at x ±0.2, y
		// -0.26, just below the 0.24 half-height. Even ids take EnemyA's face, so 256, 258 and 260
		// use A while 257 and 259 use B.
		if (id >= 256 && id < 500) {
			go.tag = "Untagged";
			go.layer = LayerMask.NameToLayer("Enemy");
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<Animator>();
			Child(go, "HitGroundL").transform.localPosition = new Vector3(-0.2f, -0.26f, 0);
			Child(go, "HitGroundR").transform.localPosition = new Vector3(0.2f, -0.26f, 0);
			FaceParts.AddApplyFace(Child(go, "Face"), id % 2 == 0 ? ApplyFace.FaceType.EnemyA : ApplyFace.FaceType.EnemyB);
		}
		if (id == 76 || id == 600) go.AddComponent<Animator>();
		if (id == 83) Child(go, "Cannon");
		// The script is added after the object's children already exist.
		Component c = go.AddComponent(script);
		BreakStepping stepping = c as BreakStepping;
		// The ids step by three from 45: 45 gives 0, 48 gives 1, and so on up to 57, which gives
		// 4.
		if (stepping != null) stepping.number = (id - 45) / 3;
		BlockWarp warp = c as BlockWarp;
		// Id 104 gives warpNumber 0, and so on up to 108, which gives 4.
		if (warp != null) warp.warpNumber = id - 104;
		// Any non-public instance field named animated_sprite on the script's type gets a
		// one-frame array holding the blank sprite. The field must accept a Sprite array, or
		// SetValue throws.
		foreach (var field in script.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
			if (field.Name == "animated_sprite") field.SetValue(c, new Sprite[] { Blank });
		return go;
	}
}
