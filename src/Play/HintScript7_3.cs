/*
 * Keeps play blocked until its end button is pressed by setting Globals.inputDisable and pausing
 * HDU buttons every frame. onClickEnd spawns a warp plate, restores input and BGM volume, and
 * destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class HintScript7_3 : MonoBehaviour
	{
		void Start ()
		{
			SoundManager.Instance.volume.BGM = 0.5f;
		}

		// Update is called once per frame
		void Update ()
		{
			Globals.inputDisable = true;
			HDU.pauseButtons();
		}

		public GameObject warpPrefab; // プレハブワープ板

		// 終了ボタンが押された時
		public void onClickEnd()
		{
			// 成功した時はワープ板を出す
			Vector3 pos = new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z);
			Instantiate(warpPrefab, pos, this.transform.rotation);
			Globals.inputDisable = false;
			HDU.resumeButtons();

			SoundManager.Instance.PlaySE((int)SoundManager.DataSE.startLine);
			// Stops Update from blocking input again during the 0.3 s before the object is
			// destroyed.
			enabled = false;
			Destroy(this.gameObject, 0.3f);

			SoundManager.Instance.volume.BGM = 1f;
		}
	}
}
