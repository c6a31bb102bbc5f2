/*
 * Scatters four child bodies, R1, R2, L1 and L2, with random forces when the effect is created,
 * and destroys the whole effect after 60 Updates.
 */
using UnityEngine;

namespace Play {
    public class EffectHeadButt : MonoBehaviour {
        private int counter = 60;
        
        void Awake() {
            Vector2 vec = Vector2.zero;
            
            // x is a random 0–20 scaled by the object's right.x, plus a fixed 20 (40 for the
            // second piece on each side). y is a random 0–30 scaled by up.y. For example, a random
            // value of 0.5 with right.x of 1 gives x = 30.
            vec.x = Random.value * 20;
            vec.x *= transform.right.x;
            vec.x += 20;
            vec.y = Random.value * 30;
            vec.y *= transform.up.y;
            
            gameObject.transform.FindChild("R1").gameObject.rigidbody2D.AddForce(vec);
            
            vec.x = Random.value * 20;
            vec.x *= transform.right.x;
            vec.x += 40;
            vec.y = Random.value * 30;
            vec.y *= transform.up.y;
            
            gameObject.transform.FindChild("R2").gameObject.rigidbody2D.AddForce(vec);
            
            vec.x = Random.value * 20;
            vec.x *= transform.right.x;
            vec.x += 20;
            vec.y = Random.value * 30;
            vec.y *= transform.up.y;
            // The left pieces use the same formula with x negated, so a random value of 0.5 gives
            // x = -30 for L1 and -50 for L2. The fixed offset is not scaled by right.x.
            vec.x *= -1;
            
            gameObject.transform.FindChild("L1").gameObject.rigidbody2D.AddForce(vec);
            
            vec.x = Random.value * 20;
            vec.x *= transform.right.x;
            vec.x += 40;
            vec.y = Random.value * 30;
            vec.y *= transform.up.y;
            vec.x *= -1;
            
            gameObject.transform.FindChild("L2").gameObject.rigidbody2D.AddForce(vec);
        }
        
        void Update () {
            if (--counter == 0) {
                Destroy(gameObject);
            }
        }
    }
}
