/*
 * Runs a stopwatch exercise in which the player must stop the timer within 0.3 s of 10 seconds.
 * For the first 5 seconds the elapsed time is shown while input is disabled and HDU buttons are
 * paused; after that the display shows only "?". A stop inside the window spawns a warp plate and
 * ends the exercise. A miss shows a retry message, pauses for 1 s through wait, and restarts the
 * timer from zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class HintScript7_1 : MonoBehaviour
	{

		// 計測時間の上限
		// (本来ならタイマーの部分で上限時間でストップ)
		static double timeLimit = 10;
		static bool running = true;

		public Text timeTxt; // 表示する時間
		public Text mesTxt; // 表示するメッセージ

		private double timeCounter; // タイマー
		public GameObject warpPrefab; // プレハブワープ板

		/// <summary>
		/// wait is static and Start does not set it, so the timer starts at once. Only a missed
		/// stop sets a pause before the next attempt.
		/// </summary>
		static float wait;
		static string messtr;


		// Use this for initialization
		void Start ()
		{
			this.timeCounter = 0;
			this.timeTxt.text = "hoge";
			running = true;
			messtr = mesTxt.text;

			SoundManager.Instance.volume.BGM = 0.5f;
		}

		// Update is called once per frame
		void Update ()
		{
			if(wait > 0f)
			{
				wait -= Time.deltaTime;
			}
			else if(running)
			{
				mesTxt.text = messtr;
				// 制限時間
				this.timeCounter += Time.deltaTime;
				if(this.timeCounter < 5)
				{
					Globals.inputDisable = true;
					HDU.pauseButtons();
					timeTxt.text = String.Format("{0:f2}", this.timeCounter);
				}
				else
				{
					timeTxt.text = "?";
				}
			}
		}

		// タッチされた時
		public void onClickStop()
		{
			Debug.Log("Stop");
			if(!running)
			{
				return;
			}
			running = false;
			this.timeTxt.text = String.Format("{0:f2}", this.timeCounter);
			// Stopping at 9.8 s gives 0.2, which is inside the window. Stopping at 10.4 s gives
			// -0.4, which is a miss.
			if(-0.3 < 10-this.timeCounter && 10-this.timeCounter < 0.3)
			{
				// 成功した時はワープ板を出す
				Vector3 pos = new Vector3(transform.position.x, transform.position.y-0.5f, transform.position.z);
				Instantiate(warpPrefab, pos, this.transform.rotation);
				Globals.inputDisable = false;
				HDU.resumeButtons();

				SoundManager.Instance.PlaySE((int)SoundManager.DataSE.clear);
				// The special message needs the time to round to 10.00 at two decimals, so it must
				// be within about 0.005 s of 10.
				if(String.Format("{0:f2}", this.timeCounter) == "10.00")
				{
					mesTxt.text = "すごいね";
				}
				else
				{
					mesTxt.text = "おまけだよ";
				}
				Destroy(this.gameObject, 0.8f);

				SoundManager.Instance.volume.BGM = 1f;
				Destroy(GameObject.Find("exc1(Clone)"), 0.3f);
			}
			else
			{
				SoundManager.Instance.PlaySE((int)SoundManager.DataSE.landGrass);
				mesTxt.text = "誤差0.3秒以内にしよう";
				wait = 1.0f;
				// 失敗した時は計測をやり直す
				this.timeCounter = 0;
				running = true;
			}
		}
	}
}
