/*
 * Makes a block solid only while the player is above it, and adds an invisible, untagged copy of
 * itself as its child.
 */
using UnityEngine;

namespace Play
{
	public class BlockCound : MonoBehaviour
	{
		private Transform _transform;

		public BlockCound ()
		{
		}

		void Awake ()
		{
			_transform = transform;
		}

		void Start ()
		{
			GameObject copy = Instantiate (gameObject, _transform.position, _transform.rotation) as GameObject;
			// Disabling the copy's script keeps its Start from running, so the copy never clones
			// itself again.
			copy.GetComponent<BlockCound> ().enabled = false;
			copy.GetComponent<SpriteRenderer> ().enabled = false;
			copy.tag = "Untagged";
			copy.transform.parent = _transform;
			copy.layer = 8;
		}

		void Update ()
		{
			// For a block at y 2, the collider is on only while the player's Y exceeds 2.48.
			if (Globals.playerPositionY > _transform.position.y + 0.48f) {
				collider2D.enabled = true;
			} else {
				collider2D.enabled = false;
			}
		}
	}
}
