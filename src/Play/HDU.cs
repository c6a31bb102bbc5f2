/*
 * The play scene's heads-up display: the time (hh:mm:ss of the frames counted at 60), the stars
 * taken, and the give-up button, which the stage start, the hints and the goal turn off and on.
 * On a death it freezes the scene's scripts so that the death picture is still.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class HDU : MonoBehaviour
	{
		public	Text	textTime;
		public	Text	textCoin;
		public	Button	giveupButton;

		static	HDU		instance;

		void Awake () {
			instance = this;
			Interface.giveup = false;
			giveupButton.onClick.AddListener(onClickGiveup);
		}

		void Start () {
			setTextTime(Interface.time);
			setTextCoin(Interface.coin);
		}

		void OnDestroy () {
			if (instance == this) {
				instance = null;
			}
		}

		public static void setTextTime (int time) {
			if (instance != null) {
				System.TimeSpan span = System.TimeSpan.FromSeconds(time / 60);
				instance.textTime.text = string.Format("{0:d2}:{1:d2}:{2:d2}", (int)span.TotalHours, span.Minutes, span.Seconds);
			}
		}

		public static void setTextCoin (int coin) {
			if (instance != null) {
				instance.textCoin.text = coin.ToString();
			}
		}

		public static void pauseButtons () {
			if (instance != null) {
				instance.giveupButton.gameObject.SetActive(false);
			}
		}

		public static void resumeButtons () {
			if (instance != null) {
				instance.giveupButton.gameObject.SetActive(true);
			}
		}

		// Every script of the game in the scene stops but the player (it goes on to GameOver) and the sound.
		public static void pauseBehaviour () {
			foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) {
				if (behaviour.GetType().Assembly != typeof(HDU).Assembly) {
					continue;
				}
				if (behaviour is PlayerController || behaviour is SoundManager) {
					continue;
				}
				behaviour.enabled = false;
			}
		}

		public void onClickGiveup () {
			if (Globals.playerIsDead || Globals.playerIsExit || Globals.playerIsWarp || Globals.playerIsCannon) {
				return;
			}
			Interface.giveup = true;
			Globals.playerInvincibleTime = 0;
			Globals.playerIsDead = true;
		}
	}
}
