/*
 * Asks whether to delete a picture. Show stores the callback and moves the dialog to the local
 * origin; a button click passes its choice to the callback, and UIPlace then returns the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ピクチャを削除するかどうか選択するダイアログ
/// </summary>
public class DialogDeletePicture : MonoBehaviour {

	private Action<bool> _OnConfirm;

	public void Show(Action<bool> OnConfirm)
	{
		_OnConfirm = OnConfirm;
		// 自身の配置を行う
		var place = base.GetComponent<UIPlace>();
		place.SetLocalPosition(Vector3.zero);
	}

	public void OnClickButton(bool IsOK)
	{
		if (_OnConfirm != null) { _OnConfirm(IsOK); }
		var place = base.GetComponent<UIPlace>();
		place.Return();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
