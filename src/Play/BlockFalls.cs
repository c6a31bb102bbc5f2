/*
 * Drops a platform some time after the player stands on it. Foot sets a flag, and proc waits a
 * delay picked from the object's name, then moves the block down every frame and destroys it below
 * y -0.48.
 */
using UnityEngine;
using System.Collections;

namespace Play
{
	public class BlockFalls : MonoBehaviour
	{
		private Transform _transform;
		private float delay;
		private bool falls;
		private static float[] time = {0.2f, 0.5f, 1.0f, 1.5f};
		private static Vector2 velocity = new Vector2 (0.0f, -0.02f);

		public BlockFalls ()
		{
		}

		void Awake ()
		{
			_transform = transform;
		}

		void Start ()
		{
			int property = BlockFunction.getPropertyByName (gameObject.name);
			// Property 6 gives index 2, a delay of one second.
			delay = time [property % 4];
		}

		void OnEnable ()
		{
			StartCoroutine ("proc");
		}

		void OnDisable ()
		{
			StopCoroutine ("proc");
		}

		private IEnumerator proc ()
		{
			while (!falls) {
				yield return null;
			}

			yield return new WaitForSeconds (delay);

			// The block stops moving once Globals.playerIsExit is set.
			while (!Globals.playerIsExit) {
				Vector2 pos = _transform.position;
				pos += velocity;
				_transform.position = pos;

				if (falls) {
					Globals.playerTranslate = velocity;
				}

				if (pos.y < -0.48f) {
					Destroy (gameObject);
				}

				// Cleared each frame, so the player is carried down only on frames after Foot has
				// set it again.
				falls = false;
				yield return null;
			}
		}

		private void Foot ()
		{
			falls = true;
		}
	}
}
