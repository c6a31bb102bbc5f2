/*
 * Confirmation dialog with a title, a description, an OK button and an optional Cancel button.
 * Show moves it into place through UIPlace, stores the action, shows Cancel only for DS_OKCANCEL,
 * and starts a half-second ShowingTime that Update counts down. While that time runs, further Show
 * calls and Cancel, including Escape, are ignored. OK is not guarded: it runs the stored action
 * before returning the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DialogConfirm : MonoBehaviour
{
    public Button OKButton, CancelButton;
    public Text Title, Description;
    private Vector3 InitialPosition;
    private Action OnConfirm;

    public float ShowingTime = 0f;

    public enum DialogStyle
    { 
        DS_OK,
        DS_OKCANCEL,
    }

    // Use this for initialization
    void Start()
    {
    }

    public void Show(DialogStyle style, string title, string description, Action onConfirm)
    {
        // For example, a second Show 0.2 seconds after the first is dropped, so the first dialog's
        // text and action remain.
        if (ShowingTime > 0f) return;

        GetComponent<UIPlace>().SetLocalPosition(Vector3.zero,1f);
        
        this.OnConfirm = onConfirm;
        this.Title.text = title;
        this.Description.text = description;
        switch (style)
        {
            case DialogStyle.DS_OK:
                CancelButton.gameObject.SetActive(false);
                break;
            case DialogStyle.DS_OKCANCEL:
                CancelButton.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        ShowingTime = 0.5f;
    }
    
    public void ShowThumbnail(string BGID, Texture2D stageThumbnail)
    { 
    }
    
    public void OnClickOK()
    {
        if (this.OnConfirm != null) OnConfirm();
        GetComponent<UIPlace>().Return();
    }
    public void OnClickCancel()
    {
        if (ShowingTime > 0f) return;

        GetComponent<UIPlace>().Return();
    }

    // Update is called once per frame
    void Update()
    {
        if (ShowingTime > 0f)
        { 
            ShowingTime -= Time.deltaTime;
            Debug.Log(ShowingTime);
        }

        if (Input.GetKeyDown(KeyCode.Escape) && transform.localPosition == Vector3.zero)
        {
            OnClickCancel();
        }
    }
    void LateUpdate()
    {
    }
}
