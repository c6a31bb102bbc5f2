/*
 * Sound of the play and GameOver scenes: sound effects by number (seClips[n]: 0 jump, 1 stomp,
 * 2 spring, 3 miss, 4 burn, 6 head-butt break, 7 hidden block, 8 hint, 9 stepping break, 10 balloon,
 * 11 swim, 12 stage start, 13 goal, 14 checkpoint, 15 cannon in, 16 cannon fire, 17 warp in,
 * 18 warp out, 19 star, 20 invincible, 21 boots, 22 jump with boots, 23 button; the hints' own
 * sounds 24 dance, 25 land on grass) and the stage's music, whose volume the hints turn down.
 */
using UnityEngine;
using System;

namespace Play
{
	public class SoundManager : MonoBehaviour
	{
		public enum DataSE {
			startLine = 12,
			clear = 13,
			shot = 16,
			dance = 24,
			landGrass = 25,
		}

		[Serializable]
		public class Volume {
			public	float	BGM = 1f;
		}

		public	AudioClip[]	seClips;
		public	AudioClip	bgmClip;
		public	Volume		volume = new Volume();

		AudioSource	seSource;
		AudioSource	bgmSource;

		static	SoundManager	instance;

		public static SoundManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<SoundManager>();
				}
				return instance;
			}
		}

		void Awake () {
			instance = this;
			seSource = gameObject.AddComponent<AudioSource>();
			bgmSource = gameObject.AddComponent<AudioSource>();
			bgmSource.loop = true;
		}

		void OnDestroy () {
			if (instance == this) {
				instance = null;
			}
		}

		void Update () {
			bgmSource.volume = volume.BGM;
		}

		public void PlaySE (int no) {
			if (no >= 0 && no < seClips.Length && seClips[no] != null) {
				seSource.PlayOneShot(seClips[no]);
			}
		}

		public void PlayBGM () {
			if (bgmClip != null && Shared.BGMEnabled) {
				bgmSource.clip = bgmClip;
				bgmSource.volume = volume.BGM;
				bgmSource.Play();
			}
		}

		public void StopBGM () {
			bgmSource.Stop();
		}
	}
}
