/*
 * Routes Escape on the main panel: on the cover panel it asks to quit, elsewhere it goes back to
 * the cover panel unless a dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;
using static Shared;
using System;

public class MainPanel : MonoBehaviour
{
	public TitleBar TitleBar;
	public ScrollView ScrollView;
	public DetailView DetailView;
	public GameObject[] Dialogs;
	public void ShowPresetList()
	{
	}
	private void Start()
	{
	}

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Compo.Menu.LastPanelName == "CoverPanel")
            {
                Compo.EventHandler.OninquiryQuit();

            }
            else 
            {
                // A dialog counts as open when it sits at the origin; the Escape press is then
                // left to that dialog, such as DialogStageCreate's own Update.
                foreach (GameObject dialog in Dialogs)
                {
                    if (dialog.transform.localPosition == Vector3.zero)
                    {
                        return;
                    }
                }
                // 泥臭く 一つでもパネルが見えてたら、メニューに戻る処理しない ようにしています。
				Compo.Menu.SwitchPanel("CoverPanel");
            }
            
        }
    }
}
