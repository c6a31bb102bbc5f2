/*
 * Character picker dialog. Show moves it into place through UIPlace and loads the saved face
 * picture when that file exists. It sets the stage-map slider to 1 and copies that into
 * Shared.UseStageMap, tints CharacterImageOriginal with PlayerColor, and stores the callback.
 * OnSelect passes the chosen name to that callback, or, when it is null, sets DefaultPlayerName
 * through Play.Interface. Escape closes the dialog while it sits at the local origin.
 */
using UnityEngine;
using UnityEngine.UI;
using Boomlagoon.JSON;
using System;

public class DialogCharacterSelect : MonoBehaviour
{
    public string DefaultPlayerName  = "Player/playerA/Player"; 
    public RawImage PlayerFaceImage;
    public Image CharacterImageOriginal;
    public Slider StageMapEnabledSelect;


    private Action<string> OnSelected;

    // Use this for initialization
    void Start()
    {
    }

    public void Show(Action<string> callback)
    {
        GetComponent<UIPlace>().SetLocalPosition(Vector3.zero, 0f);
        
        if (System.IO.File.Exists(Shared.PlayerFacePicturePath))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(Shared.PlayerFacePicturePath);
            // LoadImage replaces the 1x1 placeholder with the decoded image's size.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            PlayerFaceImage.texture = texture;
        }
        
        StageMapEnabledSelect.value = 1;
        OnClickUseStageMap();

        CharacterImageOriginal.color = UserSetting.Instance.PlayerColor;

        OnSelected = callback;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && transform.localPosition == Vector3.zero)
        {
            Close();
        }
    }

    public void Close()
    {
        GetComponent<UIPlace>().Return();
    }

    public void OnSelect(string PlayerName)
    {
        if (OnSelected != null)
        {
            OnSelected(PlayerName);
        }
        else
        {
            Play.Interface.setPlayer(DefaultPlayerName);
        }
    }

    public void OnClickUseStageMap() 
    {
        // Only a slider value of exactly 1 turns the stage map on.
        Shared.UseStageMap = StageMapEnabledSelect.value == 1;
        Debug.Log(Shared.UseStageMap);
    }
}
