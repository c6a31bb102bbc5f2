/*
 * Keeps a list of buttons of which one press selects one. OnPush tints the pressed button white
 * and the others UnSelectedColor, moves the selected icon onto the pressed button and calls
 * OnValueChanged. Buttons are wired either by AddButton or, at Start, by ResetEventHandler.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トグルボタンのグループ管理クラス
/// </summary>
public class ToggleButtonGroup : MonoBehaviour
{
	public Color UnSelectedColor = new Color(0.5f, 0.5f, 0.5f);
	public bool UseUnselectedColor = true;
	public List<UnityEngine.UI.Button> Buttons;
	public GameObject SelectedIconPrefab;
	GameObject SelectedIcon;

	public Action<UnityEngine.UI.Button> OnValueChanged;

	void OnPush(UnityEngine.UI.Button button)
	{
		for (int i = 0; i < Buttons.Count; i++)
		{
			if (Buttons[i] == button)
			{
				if (UseUnselectedColor) { Buttons[i].gameObject.GetComponent<UnityEngine.UI.Image>().color = Color.white; }

				if (SelectedIcon != null)
				{
					SelectedIcon.transform.SetParent(Buttons[i].transform, false);
					SelectedIcon.GetComponent<UnityEngine.UI.Image>().rectTransform.anchoredPosition = Vector3.zero;
				}
				// The callback runs inside the loop, so buttons after the pressed one still show
				// their old tint when it fires.
				if (OnValueChanged != null) { OnValueChanged(button); }
			}
			else
			{
				if (UseUnselectedColor) { Buttons[i].GetComponent<UnityEngine.UI.Image>().color = UnSelectedColor; }
			}
		}
	}



	public void AddButton(UnityEngine.UI.Button button)
	{
		Buttons.Add(button);
		// A button added twice is listed twice and gets two listeners, so one click runs OnPush
		// twice.
		button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
			() => { OnPush(button); }
		);
	}

	public void ClearButtons()
	{
		this.Buttons.Clear();
	}

	public void ExecuteOnClick(int ButtonIndex)
	{
		// Invoking onClick runs every listener on the button; OnPushByName instead calls OnPush
		// directly and stops at the first name match.
		Buttons[ButtonIndex].onClick.Invoke();
	}

	public void OnPushByName(string buttonName)
	{
		for (int i = 0; i < Buttons.Count; i++)
		{
			if (Buttons[i].name == buttonName)
			{
				OnPush(Buttons[i]);
				return;
			}
		}
	}

	/// <summary>
	/// すべてのボタンのイベントハンドラを再定義する
	/// </summary>
	public void ResetEventHandler()
	{
		for (int i = 0; i < Buttons.Count; i++)
		{
			var button = Buttons[i];
			button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
			button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
			() => { OnPush(button); }
		);
		}
	}


	// Use this for initialization
	void Start()
	{
		if (SelectedIconPrefab != null)
		{
			SelectedIcon = SelectedIconPrefab;
		}
		ResetEventHandler();
	}

	// Update is called once per frame
	void Update()
	{

	}
}
