/*
 * Flips the renderer's visibility every interval seconds in an endless coroutine started from
 * Start.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour {
	public float interval = 0.6f;
	
	void Start () {
		StartCoroutine("Bl");
	}

	IEnumerator Bl () {
		while(true){
			renderer.enabled = !renderer.enabled;
			yield return new WaitForSeconds(interval);
		}		
	}
}
