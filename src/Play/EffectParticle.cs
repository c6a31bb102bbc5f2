/*
 * Puts the particle renderer on the Player sorting layer and destroys the object after one Update
 * per sixtieth of a second of the particle start lifetime.
 */
using UnityEngine;

namespace Play {
    public class EffectParticle : MonoBehaviour {
        private ParticleSystem _ps;
        private int frame;
        
        void Awake() {
            _ps = GetComponent<ParticleSystem>();
        }
        
        void Start () {
            particleSystem.renderer.sortingLayerName = "Player";
            // For example, a lifetime of 1.5 seconds gives 90 frames; any fraction is truncated.
            frame = (int)(_ps.startLifetime * 60);
        }
        
        void Update () {
            if (--frame == 0) {
                Destroy(gameObject);
            }
        }
    }
}
