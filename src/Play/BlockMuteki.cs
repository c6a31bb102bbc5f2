/*
 * Implements an invincibility pickup. Each frame it picks a sprite frame from the global counter.
 * When the object named Player enters its trigger, it grants invincibility, spawns the item-get
 * effect at its position, plays a sound effect and asks SceneController to remove the chip by this
 * object's name.
 */
using UnityEngine;

namespace Play {
    public class BlockMuteki : MonoBehaviour {
        [SerializeField]
        private Sprite[] animated_sprite;
        
        private Transform _transform;
        
        // 盾アニメ
        private int anime_count;
        private int anime_prev;
        private SpriteRenderer sr;
        
        void Awake() {
            _transform = transform;
            
            // 盾アニメ
            anime_count = animated_sprite.Length;

            sr = GetComponent<SpriteRenderer>();
        }
        
        void Update () {
            // 盾アニメ
            int anime_next = (Globals.counter >> 3) % anime_count;
            if (anime_next != anime_prev) {
            	sr.sprite = animated_sprite[anime_next];
            	anime_prev = anime_next;
            }
        }
        
        void OnTriggerEnter2D(Collider2D other) {
            if (other.name == "Player") {
                // Enemies treat the player as invincible while this value is nonzero.
                Globals.playerInvincibleTime = 300;
                PlayerController.createEffectItemGet(_transform.position);
                
                SoundManager.Instance.PlaySE(20);
                GameObject.Find("SceneController").SendMessage("removeChipByName", name);
            }
        }
    }
}
