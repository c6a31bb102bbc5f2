/*
 * Fire hazard that animates every 4 counter ticks and marks the player dead and burned while the
 * player stays in collision with it.
 */
using UnityEngine;

namespace Play {
	public class BlockFire : MonoBehaviour {
		[SerializeField] Sprite[] animated_sprite;
		int		anime_count;
		int		anime_prev;
		SpriteRenderer	sr;
	
		void Awake () {
			anime_count = animated_sprite.Length;
			sr = GetComponent<SpriteRenderer>();
		}
	
		void Update () {
		    // Shifting by 2 animates twice as fast as coins and boots.
		    int	 anime_no = (Globals.counter >> 2) % anime_count;
			if( anime_no != anime_prev ){
				sr.sprite = animated_sprite[anime_no];
				anime_prev = anime_no;
			}
		}

		void OnCollisionStay2D( Collision2D other ){
			if( other.gameObject.name == "Player" ){
				Globals.playerIsDead = true;
				Globals.playerIsBurn = true;
			}
		}
	}	
}
