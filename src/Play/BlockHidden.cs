/*
 * Keeps a hidden block passable from below until a head bump while rising or still reveals it for
 * good.
 */
using UnityEngine;

namespace Play
{
	public class BlockHidden : MonoBehaviour
	{
		private Transform _transform;
		private bool appear;

		public BlockHidden ()
		{
		}

		void Awake ()
		{
			_transform = transform;
		}

		void Update ()
		{
			if (appear) {
				gameObject.GetComponent<SpriteRenderer> ().enabled = true;
				collider2D.enabled = true;
			} else if (Globals.playerHeadY <= _transform.position.y - 0.24f) {
				collider2D.enabled = true;
			} else {
				collider2D.enabled = false;
			}
		}

		private void HeadButt ()
		{
			if (Globals.playerVelocityY >= 0.0f) {
				if (!appear) {
					SoundManager.Instance.PlaySE (7);
				}

				appear = true;
			}
		}
	}
}
