/*
 * Implements an animated water tile. It cycles its sprites from the global counter and sets the
 * player's swim flag on each Body call.
 */
using UnityEngine;

namespace Play {
    public class BlockWave : MonoBehaviour {
        [SerializeField]
        private Sprite[] animated_sprite;
        
        // アニメ
        private int anime_count;
        private int anime_prev;
        private SpriteRenderer sr;
        
        void Awake() {
            anime_count = animated_sprite.Length;

            sr = GetComponent<SpriteRenderer>();
        }
        
        void Update () {
            // アニメ
            int anime_next = (Globals.counter >> 3) % anime_count;
            if (anime_next != anime_prev) {
            	sr.sprite = animated_sprite[anime_next];
            	anime_prev = anime_next;
            }
        }
        
        // 身体
        void Body () {
            Globals.playerIsSwim = true;
        }
    }
}
