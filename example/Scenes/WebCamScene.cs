// The host's part: the "WebCam" scene as the scene file holds it - the live camera feed with WebCamera, the
// character select (ToggleButtonGroup of the buttons "Player", "EnemyA", "EnemyB"), the saved picture's preview,
// the two portraits, the player's colour slider, the take / switch camera / delete / back buttons and the dialog
// "DialogDeletePicture" that WebCamera finds by name. The camera device is the engine's WebCamTexture.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class WebCamScene {
	public static void Build() {
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>();
		cameraObject.tag = "MainCamera";

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();

		// The live feed: WebCamera shows the camera on its own RawImage, inside the mask.
		GameObject mask = Ui("PreviewMask", canvas, -300, 40);
		mask.AddComponent<Image>();
		GameObject feed = Ui("WebCamera", mask, 0, 0);
		feed.AddComponent<RawImage>();
		WebCamera webCamera = feed.AddComponent<WebCamera>();
		webCamera.PreviewMask = mask;

		// The saved picture of the selected character; the scene gives it a blank texture, whose size
		// loadpict reads when no picture is saved.
		GameObject preview = Ui("Preview", canvas, 0, 40);
		RawImage previewImage = preview.AddComponent<RawImage>();
		previewImage.texture = new Texture2D(240, 240);
		webCamera.Preview = previewImage;

		GameObject zoom = Ui("CharacterImageZoom", canvas, 300, 40);
		webCamera.CharacterImageZoom = zoom.AddComponent<Image>();
		GameObject original = Ui("CharacterImageOriginal", canvas, 300, -200);
		webCamera.CharacterImageOriginal = original.AddComponent<Image>();

		// The character select: a button per character; the group wires their clicks in its Start.
		GameObject select = Ui("CharacterSelect", canvas, 0, 260);
		select.AddComponent<CharacterSelect>();
		ToggleButtonGroup group = select.AddComponent<ToggleButtonGroup>();
		group.Buttons = new System.Collections.Generic.List<Button>();
		group.Buttons.Add(CharacterButton(select, "Player", "Player", -200));
		group.Buttons.Add(CharacterButton(select, "EnemyA", "Enemy A", 0));
		group.Buttons.Add(CharacterButton(select, "EnemyB", "Enemy B", 200));
		GameObject icon = Ui("SelectedIcon", group.Buttons[0].gameObject, 0, 0);
		icon.AddComponent<Image>();
		group.SelectedIconPrefab = icon;
		webCamera.CharacterSelect = group;

		// The player's hue (0..1): onValueChanged calls ChangePlayerColor.
		Slider slider = BuildColorSlider(canvas);
		EngineHost.AddPersistentListener(slider.onValueChanged, value => webCamera.ChangePlayerColor());
		webCamera.ColorSlider = slider;

		EngineHost.AddPersistentListener(LabelButton(canvas, "ShutterButton", "Take Picture", -300, -200).onClick, webCamera.savepict);
		EngineHost.AddPersistentListener(LabelButton(canvas, "SwitchCameraButton", "Switch Camera", -300, -260).onClick, webCamera.SwitchCamera);
		EngineHost.AddPersistentListener(LabelButton(canvas, "DeleteButton", "Delete", 0, -200).onClick, webCamera.OnClickDeletePicture);
		EngineHost.AddPersistentListener(LabelButton(canvas, "BackButton", "Back", -480, 260).onClick, webCamera.OnClickGameTitle);

		// The confirm dialog waits below the screen; Show moves it to the centre and a choice moves it back.
		GameObject dialog = Ui("DialogDeletePicture", canvas, 0, -1000);
		dialog.AddComponent<Image>();
		dialog.AddComponent<UIPlace>();
		DialogDeletePicture dialogScript = dialog.AddComponent<DialogDeletePicture>();
		Label(dialog, "Message", "Delete this picture?", 0, 60);
		EngineHost.AddPersistentListener(LabelButton(dialog, "OKButton", "OK", -120, -60).onClick, () => dialogScript.OnClickButton(true));
		EngineHost.AddPersistentListener(LabelButton(dialog, "CancelButton", "Cancel", 120, -60).onClick, () => dialogScript.OnClickButton(false));
	}

	/// <summary>
	/// The slider with its handle (SilderHandle) and, for typed lines, its track as stops "Hue0" .. "Hue100": a
	/// pointer down on a stop (a tap on the track) or a drag passing over it puts the handle there
	/// ("tap Hue60", "drag Handle Hue30 Hue60").
	/// </summary>
	static Slider BuildColorSlider(GameObject canvas) {
		GameObject sliderObject = Ui("ColorSlider", canvas, 0, -120);
		Slider slider = sliderObject.AddComponent<Slider>();
		Ui("Background", sliderObject, 0, 0).AddComponent<Image>();
		GameObject fillArea = Ui("Fill Area", sliderObject, 0, 0);
		Ui("Fill", fillArea, 0, 0).AddComponent<Image>();
		GameObject handleArea = Ui("Handle Slide Area", sliderObject, 0, 0);
		GameObject handle = Ui("Handle", handleArea, 0, 0);
		handle.AddComponent<Image>();
		handle.AddComponent<SilderHandle>().MySlider = slider;
		for (int percent = 0; percent <= 100; percent += 10) {
			float value = percent / 100f;
			GameObject stop = Ui("Hue" + percent, sliderObject, -200 + 4 * percent, 0);
			Wiring wiring = Wiring.On(stop);
			EngineHost.AddPersistentListener(wiring.down, () => slider.value = value);
			EngineHost.AddPersistentListener(wiring.enter, () => slider.value = value);
		}
		return slider;
	}

	static Button CharacterButton(GameObject parent, string name, string label, float x) {
		GameObject go = Ui(name, parent, x, 0);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		Label(go, "Label", label, 0, -60);
		return button;
	}

	static Button LabelButton(GameObject parent, string name, string label, float x, float y) {
		GameObject go = Ui(name, parent, x, y);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		Label(go, name + "Text", label, 0, 0);
		return button;
	}

	static Text Label(GameObject parent, string name, string text, float x, float y) {
		Text t = Ui(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject Ui(string name, GameObject parent, float x, float y) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
}
