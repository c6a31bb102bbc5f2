/*
 * Runs the game-over screen. Awake localizes labels, adapts the back button to the editor or the
 * menu, shows ads, displays the captured screenshot and try count, and logs a giveup or miss
 * event. Buttons call Retry, StageSelect and ShareButton; sharing saves the screenshot as a PNG
 * and passes it with localized text to SocialConnector.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace Play
{
	public class GameOver : MonoBehaviour {
		/// <summary>
		/// ShareText replaces $stage and $try with the stage name and the miss count.
		/// </summary>
		public string ShareTextFormatEN = "Try $stage $try times.";
		public string ShareTextFormatJP = "「$stage」に$try回チャレンジ";
		string ShareTextFormat;

		string StageSelectLabelEN = "STAGE\nSELECT";
		string StageSelectLabelJP = "ステージ\n選択へ戻る";
		string StageSelectLabel;

		string RetryLabelEN = "RETRY";
		string RetryLabelJP = "リトライ";
		string RetryLabel;

		string EditLabelEN = "EDIT";
		string EditLabelJP = "編集へ\n戻る";
		string EditLabel;

		string ShareLabelEN = "SHARE";
		string ShareLabelJP = "シェア";
		string ShareLabel;

		public GameObject ScreenShot;

		public GoogleAnalyticsV3 googleAnalytics;

		public GameObject BackButton_;
		public GameObject RetryButton_;
		public GameObject ShareButton_;
		
		int playtime;
		int lasttime;		

		/// <summary>
		/// An interstitial shows when more than 600 seconds have passed since the last one, or on
		/// every 20th game over.
		/// </summary>
		const float IntersAdInterval = 10*60f;
		const int IntersAdDeathInterval = 20;
		// 初回のみは広告を表示する
		static int intersAdDeathCount = IntersAdDeathInterval - 1;
		static float lastShownIntersAdTime = 0f;

		
		void Awake () {
			Time.timeScale = 1;
			// LocalizeUI must run first: the back-button text below reads EditLabel or
			// StageSelectLabel, which are null until it runs.
			LocalizeUI();

			UnityEngine.UI.Text[] bt = BackButton_.GetComponentsInChildren<UnityEngine.UI.Text>();
			// The comparison ignores case; any other scene name leaves the share button and back
			// label as the scene set them.
			if(Interface.sceneStageSelect.ToLower() == "editor")
			{
				ShareButton_.SetActive(false);
				bt[0].text = EditLabel;
			}

			if(Interface.sceneStageSelect.ToLower() == "menu")
			{
				ShareButton_.SetActive(true);
				bt[0].text = StageSelectLabel;
			}
			ShowAds();

			// lasttime is an unserialized instance field, still 0 here, so playtime equals
			// Interface.time.
			playtime = Interface.time - lasttime;
			lasttime = Interface.time;

			//敗因バナー用画面サイズ調整
			Camera.main.rect = Globals.CameraRect;
			// テクスチャを表示する
			UnityEngine.UI.RawImage img = ScreenShot.GetComponent<UnityEngine.UI.RawImage>();
			img.uvRect = Globals.CameraRect;
			img.texture = Interface.textureSS;

			UnityEngine.UI.Text t = GameObject.Find ("TextTry").GetComponent<UnityEngine.UI.Text>();
			t.text = "TRY  "+Interface.miss;
			if(Interface.isGiveup()){
				Debug.Log("giveup");
				GASendGiveupEvent();
			}else{
				Debug.Log("miss");
				GASendMissEvent();
			}
		}
		
		void Update () {
			// Escape returns to the scene named by Interface.sceneStageSelect.
			if(Input.GetKey(KeyCode.Escape)){
				StageSelect();
				return;
			}
		}

		public void Retry () {
			SoundManager.Instance.PlaySE(23);
			HideAds();
			Application.LoadLevel("Play");
		}

		public void StageSelect () {
			SoundManager.Instance.PlaySE(23);
			HideAds();
			Application.LoadLevel(Interface.sceneStageSelect);
		}
		
		void ShowAds () {
			// The counters are static, so they outlive this object. At 19, the first game over
			// raises the count to 20, 20 % 20 is 0, the ad shows and the count resets. When the
			// time test passes first, || skips the increment.
			if (Compo.AdfurikunUtility != null) {
				Compo.AdfurikunUtility.showBannerAd(0);
				Compo.AdfurikunUtility.showBannerAd(1);

				// 一定間隔で、または一定回数死んだらインタースティシャル広告を表示する
				if ((Time.time - lastShownIntersAdTime > IntersAdInterval) ||
				    ((++intersAdDeathCount) % IntersAdDeathInterval == 0)) {
					Debug.Log("== Show Interstitial Ad");
					Compo.AdfurikunUtility.showIntersAd(gameObject, 0);
					intersAdDeathCount = 0;
					lastShownIntersAdTime = Time.time;
				}
			}
		}

		void HideAds () {
			if (Compo.AdfurikunUtility != null) {
				Compo.AdfurikunUtility.hideBannerAd(0);
				Compo.AdfurikunUtility.hideBannerAd(1);
			}
		}
		
		public void ShareButton () {
			Debug.Log("Share");
			StartCoroutine("Share");
			GASendShareEvent();
		}

		/// <summary>
		/// The PNG is written before waiting for end of frame, and the same path goes to
		/// SocialConnector.
		/// </summary>
		private IEnumerator Share() {
			UnityEngine.UI.RawImage img = ScreenShot.GetComponent<UnityEngine.UI.RawImage>();
			Texture2D texture = (Texture2D)img.texture;
			File.WriteAllBytes(Application.persistentDataPath + "/ss.png", texture.EncodeToPNG());
			
			yield return new WaitForEndOfFrame();
			
			SocialConnector.Share(ShareText() + " #TripTrap ", ShareURL(), Application.persistentDataPath + "/ss.png");
		}

		private string ShareText(){
			// E.g. 5 misses on stage Lava with the English format gives "Try Lava 5 times."
			return ShareTextFormat.Replace("$try",Interface.miss.ToString()).Replace("$stage",Interface.stageName);
		}

		private string ShareURL()
		{
			return "http://share.example/triptrap";
		}

		private void GASendGiveupEvent()
		{
			this.googleAnalytics.LogScreen("Giveup");
			googleAnalytics.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("gameover")
			                         .SetEventAction("giveup")
			                         .SetEventLabel(Interface.stageName)
			                         .SetEventValue(playtime));
			googleAnalytics.DispatchHits();
		}

		private void GASendMissEvent()
		{
			this.googleAnalytics.LogScreen("Miss");
			googleAnalytics.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("gameover")
			                         .SetEventAction("miss")
			                         .SetEventLabel(Interface.stageName)
			                         .SetEventValue(playtime));
			googleAnalytics.DispatchHits();
		}

		private void GASendShareEvent()
		{
			// Unlike giveup and miss, this event's value is the miss count rather than playtime.
			this.googleAnalytics.LogScreen("Share");
			googleAnalytics.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("gameover")
			                         .SetEventAction("share")
			                         .SetEventLabel(Interface.stageName)
			                         .SetEventValue(Interface.miss));
			googleAnalytics.DispatchHits();
		}
				
		/// <summary>
		/// Any system language other than Japanese gets English. Only the retry and share labels
		/// are written here; Awake sets the back label.
		/// </summary>
		private void LocalizeUI () {
			string lang = Application.systemLanguage.ToString();
			if(lang == "Japanese"){
				StageSelectLabel = StageSelectLabelJP;
				RetryLabel = RetryLabelJP;
				EditLabel = EditLabelJP;
				ShareLabel = ShareLabelJP;

				ShareTextFormat = ShareTextFormatJP;
			}else{
				StageSelectLabel = StageSelectLabelEN;
				RetryLabel = RetryLabelEN;
				EditLabel = EditLabelEN;
				ShareLabel = ShareLabelEN;

				ShareTextFormat = ShareTextFormatEN;
			}

			UnityEngine.UI.Text[] rt = RetryButton_.GetComponentsInChildren<UnityEngine.UI.Text>();
			rt[0].text = RetryLabel;

			UnityEngine.UI.Text[] st = ShareButton_.GetComponentsInChildren<UnityEngine.UI.Text>();
			st[0].text = ShareLabel;
		}
	}
}
