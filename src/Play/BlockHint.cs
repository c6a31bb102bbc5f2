/*
 * Hint block. A head-butt opens the hint prefab chosen by its map property at the camera. proc
 * grows the window, pauses buttons and input, waits for a full jump press and release, then closes
 * it and blocks reopening for 30 frames.
 */
using UnityEngine;
using System.Collections;

namespace Play
{
	public class BlockHint : MonoBehaviour {
		int	hint_no;
		int	timer;
		int	disable;
		float	scale;
		GameObject prefab;
		GameObject hintWindow;
		
		void Start () {
			hint_no = BlockFunction.getPropertyByName(gameObject.name);
			if (hint_no < 0 ) { hint_no = 0; }
			// Only 16 hints are addressable; if none loads, the component removes itself and
			// head-butts do nothing.
			hint_no %= 16;
			if (Interface.hintArray != null && hint_no < Interface.hintArray.Length) {
				prefab = (GameObject)Resources.Load(Interface.hintArray[hint_no]);
				if( prefab != null ) {
					StartCoroutine("proc");
					return;
				}
			}
			Destroy(this);
		}

		IEnumerator proc () {
			while (true) {
				while(timer == 0 ) {
					yield return null;
				}
				HDU.pauseButtons();
				// Scale grows 0.001 per frame, so it reaches 0.01 in about ten frames.
				while( scale < 0.01f ){
					hintWindow.transform.localScale = new Vector2(scale, scale);
					scale += 0.001f;
					yield return null;
				}
				hintWindow.transform.localScale = new Vector2(0.01f, 0.01f);
				while( --timer != 0 ) {
					yield return null;
				}
				while (!Globals.buttonJHit) {
					yield return null;
				}
				while (Globals.buttonJOn) {
					yield return null;
				}
				Globals.inputDisable = false;
				Destroy(hintWindow);
				HDU.resumeButtons();
				disable = 30;
				while( --disable != 0 ) {
					yield return null;
				}
			}
		}
		
		void HeadButt () {
			if (timer == 0 && disable == 0) {
				Vector3 	position = Camera.main.transform.position;
				position.z = transform.position.z + 0.1f;
				hintWindow = Instantiate(prefab, position, transform.rotation) as GameObject;
				timer = 6;
				scale = 0;
				Globals.inputDisable = true;
                SoundManager.Instance.PlaySE(8);
			}
		}
	}
}
