// The host's part: the touch screen's plain stand-in. Each typed line is a tap, a key, frames to run or a look
// at the screen's texts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Turns each typed line into pointer events, key states or frame steps on the live scene,
/// advancing time through EngineHost.Step.
/// </summary>
public static class Taps {
	public const string Help =
		"tap <name or shown text> [n] a tap (Button.onClick, or the handlers the scene wires); n: the n-th of that name\n" +
		"press <name or text> [n]     pointer down, n frames held (default 90), pointer up\n" +
		"drag <name> <name> ...       pointer down on the first, over the others, then up\n" +
		"swipe <name> <dx> <dy> [n]   a drag gesture on the object, moving dx,dy pixels in n steps\n" +
		"put <name> <x> <y>           puts the object at that cell of the play scene (0.48 a cell)\n" +
		"type <name> <text>           types the text into the input field, then ends the edit\n" +
		"key <KeyCode>                a key pressed for one frame (Escape, Space, LeftArrow ...)\n" +
		"hold <KeyCode> / release <KeyCode>\n" +
		"<n> or frames <n>            run n frames (60 a second)\n" +
		"texts                        the active texts on the screen\n" +
		"scene                        the loaded scene\n" +
		"quit";

	/// <summary>
	/// Blank lines and lines starting with # are skipped. The first word is the verb, and a bare
	/// number runs that many frames, so "120" runs two seconds at 60 frames a second. The trimmed
	/// rest of the line is the argument; bad numbers or key names throw.
	/// </summary>
	public static void Run(string line) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		string verb = line.Split(' ')[0];
		string rest = line.Substring(verb.Length).Trim();
		int n;
		if (int.TryParse(verb, out n)) { EngineHost.Step(n); return; }
		switch (verb) {
		case "help": Console.WriteLine(Help); break;
		case "tap": Tap(rest); break;
		case "press": Press(rest); break;
		case "drag": Drag(rest.Split(' ')); break;
		case "swipe": Swipe(rest.Split(' ')); break;
		case "put": Put(rest.Split(' ')); break;
		case "type": Type(rest); break;
		case "key": Key(rest); break;
		case "hold": EngineHost.KeyDown(ParseKey(rest)); EngineHost.Step(1); break;
		case "release": EngineHost.KeyUp(ParseKey(rest)); EngineHost.Step(1); break;
		case "frames": EngineHost.Step(int.Parse(rest)); break;
		case "texts": foreach (string t in Texts()) Console.WriteLine(t); break;
		case "scene": Console.WriteLine(Application.loadedLevelName); break;
		case "quit": Application.Quit(); break;
		default: Console.WriteLine("unknown line: " + line); break;
		}
	}

	/// <summary>
	/// Lists each active Text with non-empty content as "name: text", showing newlines as " / ".
	/// </summary>
	public static List<string> Texts() {
		return Object.FindObjectsOfType<Text>()
			.Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
			.Select(t => t.gameObject.name + ": " + t.text.Replace("\n", " / ")).ToList();
	}

	/// <summary>
	/// Parsing ignores case, so "escape" and "Escape" both work; an unknown name throws.
	/// </summary>
	static KeyCode ParseKey(string name) {
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>
	/// The key stays down for exactly one frame, and two more frames run after the release.
	/// </summary>
	public static void Key(string name) {
		KeyCode k = ParseKey(name);
		EngineHost.KeyDown(k);
		EngineHost.Step(1);
		EngineHost.KeyUp(k);
		EngineHost.Step(2);
	}

	/// <summary>
	/// An object counts as a tap target if it has a Button, a Wiring, or any script that handles
	/// pointer clicks or pointer downs.
	/// </summary>
	static bool Tappable(GameObject go) {
		return go.GetComponent<Button>() != null || go.GetComponent<Wiring>() != null
			|| go.GetComponents<MonoBehaviour>().Any(b => b is IPointerClickHandler || b is IPointerDownHandler);
	}

	/// <summary>The active object named so, else the one showing that text (or its nearest tappable parent); "what n"
	/// picks the n-th of those that share the name or the text.</summary>
	public static GameObject Find(string what) {
		// For example, "ButtonRetry 2" finds nothing by that name, so the last word becomes nth 2
		// and "ButtonRetry" is looked up. If the last word is not a number, TryParse leaves nth at
		// 0 and the check below throws. A match on the whole string keeps nth at 1.
		List<GameObject> found = Named(what);
		int nth = 1, space = what.LastIndexOf(' ');
		if (found.Count == 0 && space > 0 && int.TryParse(what.Substring(space + 1), out nth)) found = Named(what.Substring(0, space));
		// When some matches are tappable, only those count, so a label that shares a button's name
		// loses to the button.
		List<GameObject> tappable = found.Where(Tappable).ToList();
		if (tappable.Count > 0) found = tappable;
		if (nth < 1 || nth > found.Count) throw new ArgumentException("nothing on the screen is named or shows '" + what + "'");
		return found[nth - 1];
	}

	/// <summary>
	/// Exact object names win. Only when none matches is the trimmed text of active Text components
	/// compared, and each hit climbs to its nearest tappable ancestor, or stays on the text's own
	/// object if there is none.
	/// </summary>
	static List<GameObject> Named(string what) {
		Transform[] all = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy).ToArray();
		List<GameObject> found = all.Where(t => t.name == what).Select(t => t.gameObject).ToList();
		if (found.Count == 0) {
			foreach (Text text in Object.FindObjectsOfType<Text>()) {
				if (!text.gameObject.activeInHierarchy || text.text == null || text.text.Trim() != what) continue;
				Transform t = text.transform;
				while (t != null && !Tappable(t.gameObject)) t = t.parent;
				found.Add(t != null ? t.gameObject : text.gameObject);
			}
		}
		return found;
	}

	/// <summary>
	/// The event carries no EventSystem, and its position is the object's world position.
	/// </summary>
	static PointerEventData Pointer(GameObject go) {
		PointerEventData data = new PointerEventData(null);
		data.position = go.transform.position;
		return data;
	}

	/// <summary>
	/// Wiring.down runs before the pointer-down handlers, and Up mirrors this order, so the
	/// handlers see down and up properly nested.
	/// </summary>
	static void Down(GameObject go) {
		Wiring w = go.GetComponent<Wiring>();
		if (w != null) w.down.Invoke();
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b is IPointerDownHandler) ((IPointerDownHandler)b).OnPointerDown(Pointer(go));
	}

	static void Up(GameObject go) {
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b is IPointerUpHandler) ((IPointerUpHandler)b).OnPointerUp(Pointer(go));
		Wiring w = go.GetComponent<Wiring>();
		if (w != null) w.up.Invoke();
	}

	public static void Tap(string what) {
		GameObject go = Find(what);
		Button button = go.GetComponent<Button>();
		Down(go);
		Up(go);
		if (button != null) {
			// Down and up still reach a disabled or non-interactable Button; only onClick is held
			// back.
			if (button.enabled && button.interactable) button.onClick.Invoke();
			else Console.WriteLine("'" + what + "' is not interactable");
		}
		Wiring w = go.GetComponent<Wiring>();
		if (w != null) w.click.Invoke();
		// Button is skipped here because its own OnPointerClick would invoke onClick a second
		// time.
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b is IPointerClickHandler && !(b is Button)) ((IPointerClickHandler)b).OnPointerClick(Pointer(go));
		// Five frames run so the click's effects happen before the next line.
		EngineHost.Step(5);
	}

	public static void Press(string rest) {
		string[] parts = rest.Split(' ');
		int frames;
		string what = rest;
		// "press Jump 30" holds Jump for 30 frames. Without a trailing number, or with only a
		// single word, the whole argument is taken as the name and 90 frames run.
		if (parts.Length > 1 && int.TryParse(parts[parts.Length - 1], out frames)) what = string.Join(" ", parts.Take(parts.Length - 1));
		else frames = 90;
		GameObject go = Find(what);
		Down(go);
		for (int i = 0; i < frames; i++) EngineHost.Step(1);
		Up(go);
		EngineHost.Step(5);
	}

	public static void Drag(string[] names) {
		GameObject first = Find(names[0]);
		Down(first);
		GameObject last = first;
		// Each move sends exit to the previous object and enter to the next, then runs one frame.
		// The colour slider's stops set the value on enter, so "drag Handle Hue30 Hue60" sets 0.3
		// and then 0.6.
		for (int i = 1; i < names.Length; i++) {
			GameObject go = Find(names[i]);
			Wiring lw = last.GetComponent<Wiring>();
			if (lw != null) lw.exit.Invoke();
			foreach (MonoBehaviour b in last.GetComponents<MonoBehaviour>())
				if (b is IPointerExitHandler) ((IPointerExitHandler)b).OnPointerExit(Pointer(last));
			Wiring w = go.GetComponent<Wiring>();
			if (w != null) w.enter.Invoke();
			EngineHost.Step(1);
			last = go;
		}
		// The pointer up goes to the first object, where the press began.
		Up(first);
		EngineHost.Step(5);
	}

	/// <summary>
	/// One event object is reused throughout: pressPosition stays at the start while position moves
	/// by delta on each step. For example, "swipe Stage 100 0" moves 10 pixels in each of 10 steps.
	/// </summary>
	public static void Swipe(string[] args) {
		GameObject go = Find(args[0]);
		Vector2 d = new Vector2(float.Parse(args[1]), float.Parse(args[2]));
		int steps = args.Length > 3 ? int.Parse(args[3]) : 10;
		PointerEventData data = Pointer(go);
		data.pressPosition = data.position;
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b is IBeginDragHandler) ((IBeginDragHandler)b).OnBeginDrag(data);
		for (int i = 0; i < steps; i++) {
			data.delta = d / steps;
			data.position += data.delta;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
				if (b is IDragHandler) ((IDragHandler)b).OnDrag(data);
			EngineHost.Step(1);
		}
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b is IEndDragHandler) ((IEndDragHandler)b).OnEndDrag(data);
		EngineHost.Step(5);
	}

	public static void Type(string rest) {
		// The first space splits the field's name from the text, so the name cannot contain spaces
		// but the text may. With no space, the field is set to empty. The found object must carry
		// an InputField.
		int space = rest.IndexOf(' ');
		string text = space < 0 ? "" : rest.Substring(space + 1);
		InputField field = Find(space < 0 ? rest : rest.Substring(0, space)).GetComponent<InputField>();
		field.text = text;
		field.onEndEdit.Invoke(text);
		EngineHost.Step(5);
	}

	public static void Put(string[] args) {
		GameObject go = Find(args[0]);
		// Cell coordinates are multiplied by Prefabs.Cell, so "put Player 2 -1" gives (0.96,
		// -0.48). The z position is kept and one frame runs.
		go.transform.position = new Vector3(float.Parse(args[1]) * Prefabs.Cell, float.Parse(args[2]) * Prefabs.Cell, go.transform.position.z);
		EngineHost.Step(1);
	}
}
