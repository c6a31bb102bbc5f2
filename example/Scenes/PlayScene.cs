// The host's part: the "play" scene (stage, player, camera, HUD, sound, pad, background, faces) and the
// "GameOver" scene, with their links as the Unity scenes hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Play;

/// <summary>
/// Builds the play and game-over scenes in code by creating GameObjects, adding components and
/// filling in the references that each scene's scripts read. Build sets up the camera, sound, a
/// scene controller carrying the Contacts pass, the player with its marker children, the HUD
/// canvas, the pad and the background. BuildGameOver sets up a camera, sound, and a canvas with a
/// screenshot image and three buttons whose clicks call GameOver's methods. The helpers parent each
/// new object with worldPositionStays false, so the local position they are given holds under the
/// parent. Contacts then runs on every physics step, pairing overlapping box colliders and sending
/// Unity's contact messages to both objects.
/// </summary>
public static class PlayScene {
	public static void Build() {
		GameObject cam = new GameObject("PlayerCamera");
		// The MainCamera tag is what Camera.main looks up.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// At z -10 the camera, which looks along +z by default, sees the sprites placed at z 0.
		cam.transform.position = new Vector3(0, 0, -10);

		GameObject sound = new GameObject("SoundManager");
		AddSound(sound);

		GameObject scene = new GameObject("SceneController");
		scene.AddComponent<SceneController>();
		// Contacts sits on this one object, so the overlap pass runs once per physics step for the
		// whole scene rather than once per object.
		scene.AddComponent<Contacts>();

		GameObject player = new GameObject("Player");
		Rigidbody2D body = player.AddComponent<Rigidbody2D>();
		// The player's body falls at three times the project's gravity.
		body.gravityScale = 3;
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.36f, 0.44f);
		// These are empty marker children at fixed offsets from the player's centre. The box's
		// half-extents are 0.18 by 0.22, so HitHeadL at (-0.14, 0.26) lies just above the top edge
		// and the ground markers at y -0.25 lie just below the bottom edge. They have no collider,
		// so Contacts never pairs them.
		Hit(player, "HitHeadL", -0.14f, 0.26f);
		Hit(player, "HitHeadR", 0.14f, 0.26f);
		Hit(player, "HitGroundL", -0.14f, -0.25f);
		Hit(player, "HitGroundR", 0.14f, -0.25f);
		Hit(player, "HitBody", 0, 0);
		Hit(player, "HitHead", 0, 0.22f);
		Hit(player, "HitFoot", 0, -0.22f);
		player.AddComponent<PlayerController>();

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		HDU hdu = canvas.AddComponent<HDU>();
		// The labels start with no text, so Taps.Texts leaves them out until something writes to
		// them.
		hdu.textTime = Label(canvas, "TextTime", "");
		hdu.textCoin = Label(canvas, "TextCoin", "");
		// The child label "GIVE UP" lets the typed line "tap GIVE UP" reach the button by its
		// shown text.
		hdu.giveupButton = MakeButton(canvas, "ButtonGiveup", "GIVE UP");

		new GameObject("VRPad").AddComponent<VRPadController>();
		GameObject bg = new GameObject("Background");
		bg.AddComponent<SpriteRenderer>();
		bg.AddComponent<BackgroundController>();
		FaceParts.BuildFaceMaterial();
	}

	public static void BuildGameOver() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		AddSound(new GameObject("SoundManager"));
		new GameObject("AdfurikunUtility").AddComponent<AdfurikunUtility>();

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		// ScreenShot is the canvas's first child, so the labels and buttons added after it are
		// drawn above it.
		GameObject shot = new GameObject("ScreenShot", typeof(RectTransform));
		shot.transform.SetParent(canvas.transform, false);
		shot.AddComponent<RawImage>();
		Label(canvas, "TextTry", "");
		// These buttons get empty labels, so typed lines can reach them only by their object
		// names.
		Button back = MakeButton(canvas, "ButtonStageSelect", "");
		Button retry = MakeButton(canvas, "ButtonRetry", "");
		Button share = MakeButton(canvas, "ButtonShare", "");

		GameObject go = new GameObject("GameOver");
		GameOver gameOver = go.AddComponent<GameOver>();
		// GameOver is handed the screenshot image and each button's GameObject. The click
		// listeners below are added at run time with AddListener, not as persistent listeners.
		gameOver.ScreenShot = shot;
		gameOver.googleAnalytics = go.AddComponent<GoogleAnalyticsV3>();
		gameOver.BackButton_ = back.gameObject;
		gameOver.RetryButton_ = retry.gameObject;
		gameOver.ShareButton_ = share.gameObject;
		back.onClick.AddListener(gameOver.StageSelect);
		retry.onClick.AddListener(gameOver.Retry);
		share.onClick.AddListener(gameOver.ShareButton);
	}

	/// <summary>
	/// Fills SoundManager with generated clips that hold no sound data. There are 26 effect clips
	/// of 4410 mono samples at 44100 Hz, 0.1 s each, and one stereo music clip of 441000 samples,
	/// 10 s long.
	/// </summary>
	static void AddSound(GameObject go) {
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.seClips = new AudioClip[26];
		for (int i = 0; i < sound.seClips.Length; i++) sound.seClips[i] = AudioClip.Create("SE" + i, 4410, 1, 44100, false);
		sound.bgmClip = AudioClip.Create("BGM", 441000, 2, 44100, false);
	}

	/// <summary>
	/// Creates an empty child of the player at the given local offset; worldPositionStays false
	/// keeps that offset relative to the parent.
	/// </summary>
	static void Hit(GameObject player, string name, float x, float y) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(player.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
	}

	public static Text Label(GameObject parent, string name, string text) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		Text t = go.AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// The label lives in a child named Text, so Taps.Named, when it matches the shown text, walks
	/// up from that child to this Button as the nearest tappable parent.
	/// </summary>
	public static Button MakeButton(GameObject parent, string name, string label) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		Label(go, "Text", label);
		return b;
	}
}

/// <summary>
/// The host's part of the physics engine: sends the contact messages (OnTriggerEnter2D/Stay2D/Exit2D when either
/// collider is a trigger, else OnCollisionEnter2D/Stay2D/Exit2D) to both objects of each pair of overlapping
/// enabled BoxCollider2Ds of which one has a Rigidbody2D. Nothing is moved.
/// </summary>
public class Contacts : MonoBehaviour {
	/// <summary>
	/// Holds the pairs found overlapping in the previous physics step. Checking against it tells
	/// Enter from Stay, and any pair missing from the new set gets Exit.
	/// </summary>
	HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>> touching = new HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>>();

	/// <summary>
	/// A collider takes part only while it exists, is enabled, and its object is active in the
	/// hierarchy.
	/// </summary>
	static bool Live(BoxCollider2D c) {
		return c != null && c.enabled && c.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Returns true when t is root or lies below it. It is used to skip pairs inside one hierarchy,
	/// such as a body and its own child colliders.
	/// </summary>
	static bool Within(Transform t, Transform root) {
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	/// <summary>
	/// Builds the world box. The size is multiplied by the absolute localScale, and the centre is
	/// the position plus the offset times the signed scale, so a negative x scale mirrors the
	/// offset but not the size. For example, size 0.36 by 0.44 at scale 1 and position (2, 3) gives
	/// xMin 1.82 and yMin 2.78. Rotation and parent scale are not applied.
	/// </summary>
	static Rect Box(BoxCollider2D c) {
		Vector3 s = c.transform.localScale;
		Vector2 size = new Vector2(c.size.x * Mathf.Abs(s.x), c.size.y * Mathf.Abs(s.y));
		Vector2 centre = (Vector2)c.transform.position + new Vector2(c.offset.x * s.x, c.offset.y * s.y);
		return new Rect(centre.x - size.x / 2, centre.y - size.y / 2, size.x, size.y);
	}

	/// <summary>
	/// The 0.01 skin counts boxes that touch, or sit less than 0.01 apart, as overlapping. For
	/// example, a.xMax 1.0 and b.xMin 1.005 pass, since 1.005 &lt; 1.01.
	/// </summary>
	static bool Overlap(Rect a, Rect b) {
		const float skin = 0.01f;
		return a.xMin < b.xMax + skin && b.xMin < a.xMax + skin && a.yMin < b.yMax + skin && b.yMin < a.yMax + skin;
	}

	static void Send(BoxCollider2D a, BoxCollider2D b, string phase) {
		// If either side is a trigger, both objects get the trigger message carrying the other
		// collider. Otherwise both get the collision message carrying what EngineHost.Collision
		// builds from the other collider. DontRequireReceiver lets objects without that method
		// ignore the message.
		bool trigger = a.isTrigger || b.isTrigger;
		string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
		if (a != null && a.gameObject.activeInHierarchy)
			a.gameObject.SendMessage(message, trigger ? (object)b : EngineHost.Collision(b), SendMessageOptions.DontRequireReceiver);
		if (b != null && b.gameObject.activeInHierarchy)
			b.gameObject.SendMessage(message, trigger ? (object)a : EngineHost.Collision(a), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Rebuilds the overlap set on every step by checking each pair of live colliders whose first
	/// member has a Rigidbody2D. It then sends Enter for new pairs, Stay for pairs that were in the
	/// previous set, and Exit for previous pairs no longer found.
	/// </summary>
	void FixedUpdate() {
		List<BoxCollider2D> all = new List<BoxCollider2D>();
		foreach (BoxCollider2D c in FindObjectsOfType<BoxCollider2D>()) if (Live(c)) all.Add(c);
		HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>> now = new HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>>();
		foreach (BoxCollider2D a in all) {
			if (a.GetComponent<Rigidbody2D>() == null) continue;
			Rect box = Box(a);
			foreach (BoxCollider2D b in all) {
				if (b == a || Within(b.transform, a.transform) || Within(a.transform, b.transform)) continue;
				// When both colliders have bodies, only the order with the lower instance ID first
				// is kept, so each body pair is recorded and messaged once. A pair of a body and a
				// collider without a body always keeps the body as Key.
				if (b.GetComponent<Rigidbody2D>() != null && b.GetInstanceID() < a.GetInstanceID()) continue;
				if (Overlap(box, Box(b))) now.Add(new KeyValuePair<BoxCollider2D, BoxCollider2D>(a, b));
			}
		}
		// Matching against the previous set depends on the same pair order, which the instance-ID
		// rule keeps stable between steps.
		foreach (var pair in now) Send(pair.Key, pair.Value, touching.Contains(pair) ? "Stay" : "Enter");
		// A pair whose collider has been destroyed gets no Exit. A pair that only became disabled
		// or inactive does get one, though Send then skips the inactive object.
		foreach (var pair in touching)
			if (!now.Contains(pair) && pair.Key != null && pair.Value != null) Send(pair.Key, pair.Value, "Exit");
		// Replacing the set ensures each Exit is sent once.
		touching = now;
	}
}
