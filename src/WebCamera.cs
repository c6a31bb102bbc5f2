/*
 * Shows a live device camera feed on this object's RawImage, crops a square frame from it, and
 * saves it as a PNG for whichever of the player, enemy A or enemy B is selected. Start opens
 * camera 0 and wires the character toggle group to OnClickCharacterSelect, which sets SavePath and
 * the portrait sprites. savepict, loadpict and the delete callback all read or write the file at
 * that path. The player's hue comes from the slider and is stored both in Shared and in the saved
 * user settings.
 */
using System.Collections.Generic;
using System.IO;
using Texture2DExtensions;
using UnityEngine;
using UnityEngine.UI;

public class WebCamera : MonoBehaviour
{
    public Slider ColorSlider;
    public Image CharacterImageZoom;
    public Image CharacterImageOriginal;
    public RawImage Preview;

    /// <summary>
    /// Static, so every instance shares one camera texture; it is created on first use and released
    /// in OnDestroy.
    /// </summary>
    static WebCamTexture webCam;

    int _CameraIndex;
    public int CameraIndex
    {
        get { return _CameraIndex; }
        set
        {
            _CameraIndex = value;
            // With no camera device the index is still stored but nothing starts, so webCam can
            // stay null.
            if (WebCamTexture.devices.Length < 1) return;

            RawImage image = GetComponent<RawImage>();

            if (webCam == null)
            {
                // Size and frame rate are only requested; the device may deliver another
                // resolution, which savepict reads from the texture itself.
                webCam = new WebCamTexture(WebCamTexture.devices[_CameraIndex].name, 320, 320, 30);
            }
            else
            {
                // The running texture is stopped before its device name changes, and it is
                // restarted below.
                webCam.Stop();
            }
            webCam.deviceName = WebCamTexture.devices[_CameraIndex].name;
            scaleY = webCam.videoVerticallyMirrored ? -1f : 1f;

            // X is stretched by 1.4, and Y becomes -1 for a vertically mirrored feed so the
            // preview shows upright.
            transform.localScale = new Vector3(1.4f, scaleY);

            float uvOrigin = 0;
            float uvSize = 1f;

            if (WebCamTexture.devices[_CameraIndex].isFrontFacing)
            {
                // A UV rect starting at x=1 with width -1 samples the texture right to left, so
                // the front camera preview reads like a mirror.
                image.uvRect = new Rect(uvSize, uvOrigin, -1f * uvSize, uvSize);
            }
            else
            {
                image.uvRect = new Rect(uvOrigin, uvOrigin, uvSize, uvSize);
            }

            image.texture = webCam;
            webCam.Play();

            // Rotation is reset first so that repeated camera switches do not add their angles
            // together.
            transform.rotation = Quaternion.Euler(Vector3.zero);
            transform.Rotate(new Vector3(0, 0, webCam.videoRotationAngle));
        }
    }

    void OnDestroy()
    {
        if (webCam != null)
        {
            webCam.Stop();
            Destroy(webCam);
            webCam = null;
        }
    }

    /// <summary>
    /// Toggles between device 0 and device 1 (stays on device 0 when it is the only one); each
    /// assignment runs the CameraIndex setter and restarts the feed.
    /// </summary>
    public void SwitchCamera()
    {
        if (CameraIndex == 0 && WebCamTexture.devices.Length > 1)
        {
            CameraIndex = 1;
        }
        else
        {
            CameraIndex = 0;
        }
    }

    public void ChangePlayerColor()
    {
        // Only the hue is replaced by the slider value; the saturation and brightness of the
        // current tint are kept.
        HSBColor hsb = HSBColor.FromColor(CharacterImageZoom.color);
        hsb.h = ColorSlider.value;
        CharacterImageZoom.color = hsb.ToColor();
        Debug.Log(CharacterImageZoom.color);

        CharacterImageOriginal.color = CharacterImageZoom.color;

        // 選んだ色で共有変数を更新する
        Shared.PlayerColor = CharacterImageZoom.color;

        // ユーザーのカラーを保存する
        UserSetting.Instance.PlayerColor = CharacterImageZoom.color;
        UserSetting.Save();
    }
    public ToggleButtonGroup CharacterSelect;
    // Use this for initialization
    void Start()
    {
        CameraIndex = 0;
        // The handler is assigned before Player is pushed, so it is in place for the initial
        // selection.
        CharacterSelect.OnValueChanged = this.OnClickCharacterSelect;
        CharacterSelect.OnPushByName("Player");
        // These run after the selection push, so at start both portraits show the saved colour.
        CharacterImageZoom.color = UserSetting.Instance.PlayerColor;
        CharacterImageOriginal.color = UserSetting.Instance.PlayerColor;

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickGameTitle();
        }
    }


    /// <summary>
    /// Set only by OnClickCharacterSelect, and null until a character has been selected.
    /// </summary>
    string SavePath;
    public GameObject PreviewMask;

    private float scaleY = 1f;

    public void savepict()
    {
        string path = SavePath;

        RawImage image = GetComponent<RawImage>();
        WebCamTexture t = (WebCamTexture)image.texture;
        // Crops a centred square whose side is the frame height: for a 640x480 frame the x offset
        // is (640-480)/2 = 80 and the square is 480x480.
        Texture2D tex = new Texture2D(t.height, t.height);
        tex.SetPixels(t.GetPixels((t.width - t.height) / 2, 0, t.height, t.height));
        // Rotation and mirroring are applied to the saved pixels, so the PNG matches the corrected
        // preview rather than the raw sensor image.
        if (webCam.videoRotationAngle != 0)
        {
            tex.Rotate(webCam.videoRotationAngle);
        }

        // Mirroring
        if (WebCamTexture.devices[CameraIndex].isFrontFacing)
        {
            tex.Mirror(true, false);
        }
        if (webCam.videoVerticallyMirrored)
        {
            tex.Mirror(false, true);
        }

        // 書き出し
        File.WriteAllBytes(path, tex.EncodeToPNG());
        Destroy(tex);

        loadpict();
    }
    public void loadpict()
    {
        string path = SavePath;

        Texture2D tex;
        // LoadImage resizes the 1x1 texture to the PNG's own dimensions.
        if (File.Exists(path))
        {
            byte[] bytes = File.ReadAllBytes(path);
            tex = new Texture2D(1, 1);
            tex.LoadImage(bytes);
            Preview.texture = tex;
        }
        else
        {
            // With no saved face, Preview gets a new texture of the same size in place of the
            // previous picture.
            tex = new Texture2D(Preview.texture.width, Preview.texture.height);
            Preview.texture = tex;
        }
    }

    public void OnClickGameTitle()
    {
        Application.LoadLevel("Menu");
    }

    static Dictionary<string, int> da;

    /// <summary>
    /// キャラクター指定絵の切り替え
    /// </summary>
    /// <param name="button"></param>
    public void OnClickCharacterSelect(Button button)
    {
        // A name that matches no case leaves the images and SavePath unchanged, and loadpict
        // reloads the previous path.
        switch (button.name)
        {
            case "Player":
                // Only the player can be tinted, so the slider is shown for Player and hidden for
                // both enemies.
                ColorSlider.gameObject.SetActive(true);
                CharacterImageZoom.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "PhotoPlayer480");
                CharacterImageZoom.color = Shared.PlayerColor;
                CharacterImageOriginal.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "PhotoPlayer_96");
                CharacterImageOriginal.color = Shared.PlayerColor;
                SavePath = Shared.PlayerFacePicturePath;
                break;

            case "EnemyA":
                ColorSlider.gameObject.SetActive(false);
                CharacterImageZoom.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "PhotoEnemy1_480");
                CharacterImageZoom.color = Color.white;
                CharacterImageOriginal.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "PhotoEnemy1_96");
                CharacterImageOriginal.color = Color.white;
                SavePath = Shared.EnemyFacePicturePathA;
                break;

            case "EnemyB":
                ColorSlider.gameObject.SetActive(false);
                CharacterImageZoom.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "PhotoEnemy2_480");
                CharacterImageZoom.color = Color.white;
                CharacterImageOriginal.GetComponent<Image>().sprite = SpriteMaster.GetSprite("MenuParts", "PhotoEnemy2_96");
                CharacterImageOriginal.color = Color.white;
                SavePath = Shared.EnemyFacePicturePathB;
                break;
        }

        // Shows the photo stored for the newly selected character, or a blank texture if none
        // exists.
        loadpict();
    }
    /// <summary>
    /// 顔画像を消す
    /// </summary>
    public void OnClickDeletePicture()
    {
        // The dialog is looked up by name on every click, so an object with that name must exist
        // in the scene.
        GameObject dialog = GameObject.Find("DialogDeletePicture");
        DialogDeletePicture dialogDeletePicture = dialog.GetComponent<DialogDeletePicture>();
        dialogDeletePicture.Show(
            IsOK =>
            {
                // Nothing is deleted when the dialog is cancelled or when no file exists at
                // SavePath.
                if (IsOK)
                {
                    if (File.Exists(SavePath))
                    {
                        // 画像を削除
                        File.Delete(SavePath);

                        Texture2D tex = new Texture2D(Preview.texture.width, Preview.texture.height);
                        Preview.texture = tex;
                    }
                }
            });
    }
}
