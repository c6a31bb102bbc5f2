/*
 * Sharing dialog for the stage in UserStage.CurrentSlot. Show stores the submit action, moves the
 * dialog into place, and writes the stage's StageID into its label and into the input field named
 * StageIDInputField. OK reloads the same stage metadata, fills the PublishStage social template
 * and passes the text to Share, then runs the action and closes. Escape closes the dialog while it
 * is at the local origin.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DialogSocial : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    public TextAsset PublishStage;
    public Text StageIDLabel;
    private Action OnSubmit;

    public void Show(Action onSubmit)
    {
        this.OnSubmit = onSubmit;

        GetComponent<UIPlace>().SetLocalPosition(Vector3.zero, 0f);

        var stageMeta = UserStage.LoadUserStageMeta(UserStage.CurrentSlot);
        StageIDLabel.text = stageMeta.StageID;
        GameObject.Find("StageIDInputField").GetComponent<InputField>().text = stageMeta.StageID;
    }

    public void Close()
    {
        GetComponent<UIPlace>().Return();
    }

    public void OnClickSocialOk()
    {
        StageMetaItem StageRecord = UserStage.LoadUserStageMeta(UserStage.CurrentSlot);
        string postingCaption = GameData.LoadSocialTemplate(GameData.SocialTemplateNames.PublishStage);

        // Template placeholders {0} to {3} receive the stage name, the stage ID, Shared.IPHONE_URL
        // and Shared.ANDROID_URL; a template using a higher index throws FormatException.
        postingCaption = string.Format(postingCaption, StageRecord.StageName, StageRecord.StageID, Shared.IPHONE_URL, Shared.ANDROID_URL);
        
        SocialConnector.Share(postingCaption);
        
        if (OnSubmit != null) OnSubmit();

        Close();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && transform.localPosition == Vector3.zero)
        {
            Close();
        }
    }
}
