/*
 * Implements an enemy that creeps toward the player only while the player faces away from it, and
 * stands idle otherwise. It always turns to face the player's side. Unlike the other enemies, it
 * has no position offset, no death state and no physics contact. Its trigger kills a
 * non-invincible player and also sets the burn flag.
 */
using UnityEngine;
using System.Collections;

namespace Play {
    public class Enemy260 : MonoBehaviour {
        private BlockFunction.BlockProperty block;
        private Animator _animator;
        private Transform _transform;

        private int life_time;
        private int time;           // 生存時間カウンタ

        void Awake() {
            _animator = GetComponent<Animator>();
            _transform = transform;

            // Because life_time is 1, the enemy is removed on its first off-screen Update.
            time = life_time = 1;
        }
        
        // Use this for initialization
        void Start () {
            block = new BlockFunction.BlockProperty(gameObject);
            block.saveObject();
        }
        
        // Update is called once per frame
        void Update () {
            // The unadjusted position is used here, and the timer is refreshed on screen whatever
            // the enemy's state.
            if (BlockFunction.isOuterScreen(transform.position)) {
                if (--time == 0) {
                    block.restoreObject();
                    Destroy(gameObject);
                }
            } else {
                time = life_time;
            }
        }
        
        void OnDisable() {
            StopCoroutine("proc");
        }
        
        void OnEnable() {
            StartCoroutine("proc");
        }
        
        IEnumerator proc() {
            while (true) {
                // Both triggers are cleared each frame, so only the state chosen below is pending.
                _animator.ResetTrigger("isMove");
                _animator.ResetTrigger("isIdle");
                
                // プレイヤーより左にいる
                if (_transform.position.x <= Globals.playerPositionX) {
                    // 左にいる かつ プレイヤーが右を向いている
                    if (Globals.playerFaceRight) {
                        // 歩いて近づく
                        _animator.SetTrigger("isMove");
                        Vector3 vec = Globals.playerTransform.position - _transform.position;
                        // This moves a fixed 0.01 units per frame along the direction to the
                        // player, including vertically, so the enemy can drift up or down toward
                        // the player.
                        vec = vec.normalized / 100;
                        _transform.position += vec;
                    } else {
                        _animator.SetTrigger("isIdle");
                    }
                    // The enemy faces right whenever it is left of the player or at the same x.
                    _animator.SetTrigger("isRight");
                } else {
                    // 右にいる かつ プレイヤーが左を向いている
                    if (!Globals.playerFaceRight) {
                        // 歩いて近づく
                        _animator.SetTrigger("isMove");
                        Vector3 vec = Globals.playerTransform.position - _transform.position;
                        vec = vec.normalized / 100;
                        _transform.position += vec;
                    } else {
                        _animator.SetTrigger("isIdle");
                    }
                    _animator.ResetTrigger("isRight");
                }
                
                yield return null;
            }
        }
        
        void OnTriggerStay2D(Collider2D other) {
            // The player is killed on every frame of overlap while invincibility is 0, and the
            // burn flag is set along with the death flag.
            if (other.name == "Player"
                && Globals.playerInvincibleTime == 0) {
                    Globals.playerIsDead = true;
                    Globals.playerIsBurn = true;
            }
        }
    }
}
