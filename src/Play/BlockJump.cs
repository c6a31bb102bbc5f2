/*
 * Works as a springboard. A player resting on it and not rising has input locked and is launched
 * on the next Update. Input returns once AnimationFinish has been called.
 */
using UnityEngine;

namespace Play
{
	public class BlockJump : MonoBehaviour
	{
		private Animator _animator;
		private bool jump;
		private bool animeFinish;

		public BlockJump ()
		{
		}

		void Awake ()
		{
			_animator = GetComponent<Animator> ();
		}

		void Update ()
		{
			if (jump) {
				// Holding jump gives an upward force of 1100 instead of 800.
				if (Globals.buttonJOn) {
					Globals.playerForce = new Vector2 (0.0f, 1100.0f);
				} else {
					Globals.playerForce = new Vector2 (0.0f, 800.0f);
				}
				Globals.playerObject.rigidbody2D.velocity = Vector2.zero;
				_animator.SetTrigger ("isJump");
				jump = false;
				animeFinish = false;

				SoundManager.Instance.PlaySE (2);
			} else if (_animator.GetBool ("isJump") && animeFinish) {
				_animator.ResetTrigger ("isJump");
				Globals.inputDisable = false;
			}
		}

		private void OnCollisionStay2D (Collision2D other)
		{
			// Contact is ignored while the trigger is still set, so one landing launches only once
			// until the reset.
			if (other.gameObject.name == "Player" && !_animator.GetBool ("isJump") && Globals.playerCollider.enabled && Globals.playerVelocityY <= 0.0f) {
				jump = true;
				Globals.inputDisable = true;
			}
		}

		public void AnimationFinish ()
		{
			animeFinish = true;
		}
	}
}
