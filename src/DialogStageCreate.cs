/*
 * Runs a two-view stage dialog, "CreateOrReset" for picking a size and background and "Publish"
 * for editing a stage's name, tag and background. The caller opens it with one of the Show
 * methods, which stores a callback and moves the dialog to the origin. In Start, the three toggle
 * groups are wired to write into the StageSize, BGID and UserTagID fields. The submit handlers
 * pass those fields to the stored callback. The dialog is shown while it sits at local position
 * zero, which is also how Update decides whether Escape should close it.
 */
using UnityEngine;
using static Shared;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System;

public class DialogStageCreate : MonoBehaviour {
    /// <summary>
    /// Background ID last picked in BgSelector; passed to both submit callbacks.
    /// </summary>
    public string BGID = string.Empty;
    /// <summary>
    /// Panels switched by SwitchView, which compares each panel's GameObject name to the requested
    /// view name.
    /// </summary>
    public RectTransform[] ViewList;
    public ToggleButtonGroup SizeSelector;
    public ToggleButtonGroup BgSelector;
    public InputField StageNameInputField;
    public ToggleButtonGroup UserTagIDSelector;
    public Slider PublicSelect;
    /// <summary>
    /// Set by int.Parse of the pushed button's name, so every button in UserTagIDSelector must be
    /// named with an integer.
    /// </summary>
    public int UserTagID = 1;
    public Text SubmitButtonText;
    public GameObject ResetButton;
    public TextAsset NGWord;

    private static Vector3 OuterScreenOffset = new Vector3(0, 800, 0);
    private static Vector3 OuterPanelOffset = new Vector3(-900, 0, 0);

    /// <summary>
    /// Set by ShowCreateOrReset and read only by OnSubmitCreateOrReset; null until the dialog has
    /// been opened in that mode.
    /// </summary>
    private Action<StageSize, string> OnSizeAndBgSelected;
    /// <summary>
    /// Set by ShowMyStageSetting; while it is null, OnSubmitPublish does nothing, not even close
    /// the dialog.
    /// </summary>
    private Action<string, string, int> OnPreparedPublish;

    /// <summary>
    /// Filled by Enum.Parse on the size button's name, so those buttons must be named after
    /// StageSize members, such as "STAGE_S".
    /// </summary>
    public StageSize StageSize;

    public void ShowCreateOrReset(Action<StageSize, string> callback)
    {
        this.OnSizeAndBgSelected = callback;

        // Moving the dialog to the origin is what shows it; Update and the main panel's Escape
        // check both test for this position.
        gameObject.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
        SwitchView("CreateOrReset");
    }

    public void ShowMyStageSetting(Action<string, string, int> callback)
    {
        this.OnPreparedPublish = callback;

        gameObject.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
        // とりあえず表示だけします
        int slot = UserStage.CurrentSlot;
        // Prefills the publish view from the current slot's saved meta; UserTagID and BGID are
        // stored as strings that must equal button names.
        StageMetaItem item = UserStage.LoadUserStageMeta(slot);
        StageNameInputField.text = item.StageName;
        UserTagIDSelector.OnPushByName(item.UserTagID);
        BgSelector.OnPushByName(item.BGID);
        SwitchView("Publish");
    }

    /// <summary>
    /// Called when the name field loses focus; rewrites the field with NG words masked.
    /// </summary>
    public void OnEndEdit(string stageName)
    {
        // ステージ名のテキスト制限
        string chkstr = string.Empty;
        // The name is rebuilt one character at a time into chkstr.
        char[] nameary = stageName.ToCharArray();
        for (int i = 0; i < nameary.Length; i++)
        {
            string tmpstr = nameary[i].ToString();
            Boolean bl = false;

            try
            {
                bl = Regex.IsMatch(tmpstr, @"[\p{IsCJKUnifiedIdeographs}\p{IsCJKCompatibilityIdeographs}\p{IsCJKUnifiedIdeographsExtensionA}]|[\uD840-\uD869][\uDC00-\uDFFF]|\uD869[\uDC00-\uDEDF]");
                chkstr = chkstr + tmpstr;
            }
            catch (Exception e) { }
        }

        // The NG list is one pattern per line; CRLF is first turned into LF so lines carry no
        // trailing carriage return.
        string[] grepLine = NGWord.text.Replace("\r\n", "\n").Split('\n');

        for (int i = 0; i < grepLine.Length; i++)
        {
            // Each non-empty line is tested as a regex, then replaced as literal text; for
            // example, with the line "bad", "badname" becomes "***name".
            if (Regex.IsMatch(chkstr, grepLine[i]) && grepLine[i] != string.Empty)
            {
                chkstr = chkstr.Replace(grepLine[i], "***");
            }
        }
        StageNameInputField.text = chkstr;
    }

    public void OnSubmitPublish()
    {
        if (OnPreparedPublish != null)
        {
            OnPreparedPublish(StageNameInputField.text, BGID, UserTagID);
            // The dialog closes after the callback returns, so it also closes when the callback
            // shows an error and returns early.
            gameObject.GetComponent<UIPlace>().Return();
        }
    }

    public void OnSubmitCreateOrReset()
    {
        if (OnSizeAndBgSelected != null)
        {
            // Unlike the publish path, this does not close the dialog; the callback is expected to
            // call CancelClose.
            OnSizeAndBgSelected(StageSize, BGID);
        }
    }

    public void CancelClose()
    {
        gameObject.GetComponent<UIPlace>().Return();
    }

    public void SwitchView(string viewName)
    {
        for (int i = 0; i < ViewList.Length; i++)
        {
            if (viewName == ViewList[i].name)
            {
                // The matching panel moves to the origin and every other panel is pushed 900 units
                // left, so only one view is on screen.
                ViewList[i].localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                ViewList[i].localPosition = OuterPanelOffset;
            }
        }
    }

    private void Start()
    {
        // The handler is assigned before the selector is driven below, so selections made there
        // can update StageSize.
        SizeSelector.OnValueChanged = delegate(Button button)
        {
            StageSize = (StageSize)Enum.Parse(typeof(StageSize), button.name);
        };
        SizeSelector.ExecuteOnClick(0);
        SizeSelector.OnPushByName("STAGE_S");

        BgSelector.OnValueChanged = delegate(Button button)
        {
            BGID = button.name;
        };
        UserTagIDSelector.OnValueChanged = delegate(Button button)
        {
            UserTagID = int.Parse(button.name);
        };
    }

    // Update is called once per frame
    private void Update()
    {
        // Escape closes the dialog only while it is shown at the origin.
        if (Input.GetKeyDown(KeyCode.Escape) && transform.localPosition == Vector3.zero)
        {
            this.CancelClose();
        }
    }
}
