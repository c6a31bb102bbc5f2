/*
 * Implements a platform that pushes the player sideways. Start chooses a horizontal speed from the
 * block's property and direction, and each Foot call applies that speed to the player's global
 * velocity.
 */
using UnityEngine;

namespace Play {
    public class BlockShift : MonoBehaviour {
        public bool right;
        
        private Vector2 vector = Vector2.zero;
        
        // Use this for initialization
        void Start () {
            int property = BlockFunction.getPropertyByName(gameObject.name);
            // The property modulo 4 indexes the speed table. For example, property 6 gives index
            // 2, which is 1.50, or -1.50 when right is false.
            vector.x = velocity[property % 4];
            
            if (!right) {
                vector.x *= -1;
            }
        }
        
        static float[] velocity = { 0.50f, 1.00f, 1.50f, 2.00f };
        
        // 足場
        void Foot () {
    		// While the player has vertical velocity, the whole velocity is replaced, so y becomes
    		// 0. When y is already 0, the push is added to the current velocity.
    		if (Globals.playerVelocity.y != 0) {
        		Globals.playerVelocity = vector;
    		} else {
        		Globals.playerVelocity += vector;
    		}
        }
    }
}
