/*
 * Binds a slider to the shared BGM flag. Start shows the flag as 0 or 1, and each change writes
 * the flag back and applies it to the audio master. Escape confirms only while the panel sits at
 * the origin.
 */
using UnityEngine;

public class OptionPanel : MonoBehaviour {


	public UnityEngine.UI.Slider BGMEnabledSlider;


	// Use this for initialization
	void Start () {
		if (Shared.BGMEnabled) {
			BGMEnabledSlider.value = 1;
		} else {
			BGMEnabledSlider.value = 0;
		}
		
		// BGMチェックボックスのイベント　／　BGMを再生
		BGMEnabledSlider.onValueChanged.AddListener( (value) => {
			if (value == 1) {
				Shared.BGMEnabled = true;
			} else { 
				Shared.BGMEnabled = false;
			}
			Compo.AudioMaster.Enabled = Shared.BGMEnabled;
		});
	}
	
	// Update is called once per frame
	void Update () {
if (Input.GetKeyDown(KeyCode.Escape) && transform.localPosition == Vector3.zero) {
Compo.EventHandler.OnClickOptionOk();
        }	
	}
}
