/*
 * Runs a timed hint exercise. A three-second countdown comes first, then a start sound and a
 * timeLimit-second timer that keeps Globals.inputDisable true, then the question text with yes and
 * no buttons. Yes spawns a warp plate half a unit below this object. No spawns three deathPrefab
 * copies above, left and right of it. Both handlers clear inputDisable, resume HDU buttons,
 * restore full BGM volume, and destroy this object and exc2(Clone) after 0.3 s.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class HintScript7_0 : MonoBehaviour
	{
		public double timeLimit = 3; // 表示する制限時間

		public Text timeTxt;
		public Text mesTxt;

		public Button yesButton; // はいボタン
		public Button noButton; // いいえボタン

		private double timeCounter; // タイマー
		public GameObject warpPrefab; // プレハブワープ板
		public GameObject deathPrefab;

		/// <summary>
		/// These are static, so every instance shares them. Start resets all three, so each new
		/// instance begins with a fresh countdown.
		/// </summary>
		static float wait = 3f;
		static bool running = false;
		static bool finished = false;

		// Use this for initialization
		void Start ()
		{
			this.timeCounter = 0;
			this.yesButton.gameObject.SetActive(false);
			this.noButton.gameObject.SetActive(false);

			wait = 3.0f;
			running = false;
			finished = false;

			SoundManager.Instance.volume.BGM = 0.5f;
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(wait > 0f)
			{
				wait -= Time.deltaTime;

				// Rounds the remaining wait up for display: with 2.3 s left it shows 3, and with
				// 0.4 s left it shows 1.
				int sec = (int)(wait + 1f);
				timeTxt.text = sec.ToString();
			}
			else
			{
				// Makes the start sound play only on the first frame after the countdown ends.
				if(!running)
				{
					running = true;
					SoundManager.Instance.PlaySE((int)SoundManager.DataSE.startLine);
				}

				// 制限時間
				this.timeCounter += Time.deltaTime;
				double time = this.timeLimit - this.timeCounter;

				if (time <= 0) {
					// Clamping makes the display read 0.00 instead of a negative time. finished
					// keeps the message, buttons and dance sound from being set again on every
					// later frame.
					time = 0;
					if (!finished) {
						finished = true;
						mesTxt.text = "できたかな？";
						this.yesButton.gameObject.SetActive(true);
						this.noButton.gameObject.SetActive(true);
						SoundManager.Instance.PlaySE((int)SoundManager.DataSE.dance);
					}
				}
				else
				{
					// 入力拒否
					Globals.inputDisable = true;
				}

				timeTxt.text = String.Format("{0:f2}", time);
			}
		}

		// はいボタンが押された時
		public void onClickYes()
		{
			// 成功した時はワープ板を出す
			Vector3 pos = new Vector3(transform.position.x, transform.position.y-0.5f, transform.position.z);
			Instantiate(warpPrefab, pos, this.transform.rotation);
			Globals.inputDisable = false;
			HDU.resumeButtons();
			
			SoundManager.Instance.PlaySE((int)SoundManager.DataSE.startLine);
			Destroy(this.gameObject, 0.3f);

			SoundManager.Instance.volume.BGM = 1f;
			Destroy(GameObject.Find("exc2(Clone)"), 0.3f);
		}

		// いいえボタンが押された時
		public void onClickNo()
		{
			float x = transform.position.x;
			float y = transform.position.y;
			float z = transform.position.z;
			
			Instantiate(deathPrefab, new Vector3(x, y + 0.6f, z), this.transform.rotation);
			Instantiate(deathPrefab, new Vector3(x - 0.6f, y, z), this.transform.rotation);
			Instantiate(deathPrefab, new Vector3(x + 0.6f, y, z), this.transform.rotation);
			
			Globals.inputDisable = false;
			HDU.resumeButtons();
			Destroy(this.gameObject, 0.3f);

			SoundManager.Instance.volume.BGM = 1f;
			Destroy(GameObject.Find("exc2(Clone)"), 0.3f);
		}
	}
}
