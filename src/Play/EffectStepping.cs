/*
 * Sends the R and L children apart at opposite horizontal velocities of right.x and destroys the
 * effect after 60 Updates.
 */
using UnityEngine;

namespace Play {
    public class EffectStepping : MonoBehaviour {
        private int counter = 60;
        
        void Awake() { 
            gameObject.transform.FindChild("R").gameObject.rigidbody2D.velocity = new Vector2(transform.right.x, 0);
            gameObject.transform.FindChild("L").gameObject.rigidbody2D.velocity = new Vector2(-transform.right.x, 0);
        }
        
        void Update () {
            if (--counter == 0) {
                Destroy(gameObject);
            }
        }
    }
}
