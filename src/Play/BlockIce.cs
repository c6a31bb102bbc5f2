/*
 * When stood on, sets the player's velocity to 2 along x in the facing direction and flags ice.
 */
using UnityEngine;

namespace Play
{
	public class BlockIce : MonoBehaviour {
		Vector2 vector = new Vector2( 2.0f, 0 );

		void Foot() {
			if( Globals.playerFaceRight ){
				Globals.playerVelocity = vector;
			}else{
				Globals.playerVelocity = -vector;
			}
			Globals.playerIsIce = true;
		}
	}	
}
