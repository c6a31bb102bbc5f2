// The face pictures and the player's colour, each from the menu's picture button through typed lines
// on the example's "WebCam" scene, reading what the game wrote: PlayerFace.png, EnemyFaceA.png, EnemyFaceB.png
// and usersetting.xml.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test opens the WebCam scene from the menu's picture button and checks the PNG files and
/// settings it writes, then how the menu and play scenes use them.
/// </summary>
public class WebCamTests {
	static readonly string[] Faces = { "PlayerFace.png", "EnemyFaceA.png", "EnemyFaceB.png" };

	/// <summary>The game's start on the cover panel, then its picture button.</summary>
	static void OpenWebCam() {
		Menu.CurrentScene = Menu.SceneStatus.SCENE_NONE;
		Host.Load("Menu");
		Host.Run("tap TakePictureButton");
		Assert.Equal("WebCam", Application.loadedLevelName);
	}

	static Texture2D Png(string file) {
		// LoadImage resizes the 1x1 texture to the size of the PNG it decodes.
		Texture2D texture = new Texture2D(1, 1);
		texture.LoadImage(File.ReadAllBytes(Path.Combine(Host.Save, file)));
		return texture;
	}

	/// <summary>The camera's picture (red grows to the right, green upwards) as a square, upright.</summary>
	static void IsThePicture(Texture texture) {
		// The cast means every texture checked here must be a Texture2D.
		Texture2D t = (Texture2D)texture;
		Assert.Equal((320, 320), (t.width, t.height));
		// With Unity's origin at the bottom left, a dark bottom-left, a red bottom-right and a
		// green top-left corner prove the picture is neither flipped nor mirrored.
		Assert.True(t.GetPixel(0, 0).r < 0.01f && t.GetPixel(319, 0).r > 0.99f && t.GetPixel(0, 319).g > 0.99f);
	}

	static Material Face(Component enemy) {
		return enemy.GetComponentInChildren<ApplyFace>().GetComponent<SpriteRenderer>().material;
	}

	static Texture Preview() {
		return Host.Find("Preview").GetComponent<RawImage>().texture;
	}

	[Fact]
	public void TakeAPictureForThePlayerAndBothEnemies() {
		foreach (string file in Faces) File.Delete(Path.Combine(Host.Save, file));
		OpenWebCam();
		// Each "Take Picture" saves for the face selected just before it, so the three taps write
		// the player's and both enemies' files.
		Host.Run("tap Player", "tap Switch Camera", "tap Take Picture", "tap EnemyA", "tap Take Picture", "tap EnemyB", "tap Take Picture");
		foreach (string file in Faces) IsThePicture(Png(file));

		// Reopening the scene must show EnemyA's saved picture in the preview.
		Host.Run("tap Back", "tap TakePictureButton", "tap EnemyA");
		IsThePicture(Preview());
		Host.Run("tap Back", "tap PlayButton", "tap StartButton");
		IsThePicture(Host.Find("PlayerFaceImage").GetComponent<RawImage>().texture);
		Host.Run("tap SelectPlayerA", "frames 3");
		FaceMaterial faces = Host.Find("FaceMaterial").GetComponent<FaceMaterial>();
		IsThePicture(faces.PlayerAFaceMaterial.GetTexture("_SubTex"));
		// The player and the enemy must share the same material object, so a change to it shows on
		// the player.
		Assert.Equal(0.5f, faces.EnemyAFaceMaterial.GetFloat("_Threshold"));
		Assert.Same(faces.PlayerAFaceMaterial, Host.Find("Player").GetComponentInChildren<ApplyFace>().GetComponent<SpriteRenderer>().material);

		// enemies 256 and 257 near the start take the two enemies' faces
		PlayTests.StartUserStage("faces", PlayTests.Map(40, 14, 256, 12, 2, -1, 257, 14, 2, -1));
		// The play scene was loaded again, so FaceMaterial is looked up anew instead of reusing
		// the earlier instance.
		faces = Host.Find("FaceMaterial").GetComponent<FaceMaterial>();
		Assert.Same(faces.EnemyAFaceMaterial, Face(Object.FindObjectOfType<Play.Enemy256>()));
		Assert.Same(faces.EnemyBFaceMaterial, Face(Object.FindObjectOfType<Play.Enemy257>()));
		IsThePicture(faces.EnemyAFaceMaterial.GetTexture("_SubTex"));
		IsThePicture(faces.EnemyBFaceMaterial.GetTexture("_SubTex"));
		Host.NoErrors();
	}

	[Fact]
	public void DeleteAPictureAfterTheConfirmDialog() {
		OpenWebCam();
		Host.Run("tap EnemyA", "tap Take Picture", "tap Delete");
		// At the origin the dialog is shown; both Cancel and OK send it back to y = -1000.
		Assert.Equal(Vector3.zero, Host.Find("DialogDeletePicture").transform.localPosition);
		Host.Run("tap Cancel");
		Assert.True(File.Exists(Path.Combine(Host.Save, "EnemyFaceA.png")));
		Assert.Equal(-1000f, Host.Find("DialogDeletePicture").transform.localPosition.y);

		Host.Run("tap Delete", "tap OK");
		Assert.False(File.Exists(Path.Combine(Host.Save, "EnemyFaceA.png")));
		Assert.Equal(-1000f, Host.Find("DialogDeletePicture").transform.localPosition.y);
		Host.NoErrors();
	}

	[Fact]
	public void ThePlayersColourFromTheSliderIsKeptAndTaken() {
		// Removing the settings file makes the colour start from defaults.
		File.Delete(UserSetting.SettingFileName);
		OpenWebCam();
		Host.Run("tap Player", "tap Hue60");
		Color color = Shared.PlayerColor;
		// Hue60 must give a hue of 0.6, compared to three decimal places.
		Assert.Equal(0.6f, HSBColor.FromColor(color).h, 3);
		Assert.Equal(color, UserSetting.Instance.PlayerColor);
		UserSetting.Instance.PlayerColor = Color.gray;	// changed, not saved yet: the next read keeps it
		Assert.Equal(Color.gray, UserSetting.Instance.PlayerColor);
		UserSetting.Instance.PlayerColor = color;

		Host.Run("tap Back", "tap PlayButton", "tap StartButton");
		// The colour must reach both the character select image and the player sprite in play.
		Assert.Equal(color, Host.Find("DialogCharacterSelect").GetComponent<DialogCharacterSelect>().CharacterImageOriginal.color);
		Host.Run("tap SelectPlayerA", "frames 3");
		Assert.Equal(color, Host.Find("Player").GetComponentInChildren<ApplyPlayerColor>().GetComponent<SpriteRenderer>().color);
		Host.NoErrors();
	}

	[Fact]
	public void WithoutACameraThePictureButtonIsGreyedOut() {
		// The camera flag is static, so the finally block restores it even when an assertion
		// fails.
		EngineHost.HasCamera = false;
		try {
			Menu.CurrentScene = Menu.SceneStatus.SCENE_NONE;
			Host.Load("Menu");
			Assert.False(Host.Find("TakePictureButton").GetComponent<Button>().enabled);
			Assert.Equal(Color.gray, Host.Find("TakePictureButton").GetComponent<Image>().color);
			// Tapping the disabled button must leave the game in the Menu scene.
			Host.Run("tap TakePictureButton");
			Assert.Equal("Menu", Application.loadedLevelName);
		} finally {
			EngineHost.HasCamera = true;
		}
		Host.NoErrors();
	}

	[Fact]
	public void BackToTheMenu() {
		OpenWebCam();
		Host.Run("tap Back");
		Assert.Equal("Menu", Application.loadedLevelName);
		// Back returns to the cover panel, and the Escape key leaves the scene as well.
		Assert.Equal("CoverPanel", Compo.Menu.LastPanelName);
		Host.Run("tap TakePictureButton", "key Escape");
		Assert.Equal("Menu", Application.loadedLevelName);
		Host.NoErrors();
	}
}
