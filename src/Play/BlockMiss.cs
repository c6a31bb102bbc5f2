/*
 * Sets the global player-death flag on every physics step in which the object named Player stays
 * in contact with this block.
 */
using UnityEngine;


namespace Play {
    public class BlockMiss : MonoBehaviour {
        
        void OnCollisionStay2D(Collision2D other) {
            if (other.gameObject.name == "Player") {
                Globals.playerIsDead = true;
            }
        }
    }
}
