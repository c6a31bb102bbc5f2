/*
 * Hides the sprite on Awake while leaving the object and its other components active.
 */
using UnityEngine;

namespace Play
{
	public class BlockInvisible : MonoBehaviour {

		void Awake () {
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}
}
