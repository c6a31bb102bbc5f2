/*
 * Plays one-shot sound effects on this object's audio source for other scripts, and caps the frame
 * rate at 60 on start.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void playSE(AudioClip SE) {
		audio.PlayOneShot(SE);
	}

	public void playSE(AudioClip SE, float vol) {
		audio.PlayOneShot(SE, vol);
	}
	
}
