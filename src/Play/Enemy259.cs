/*
 * Implements a flying enemy that sets its body velocity each frame to a constant horizontal speed
 * plus a vertical sine wave. It reverses when it hits something roughly level with it.
 * Registration, off-screen removal, the stomp rule and the death animation follow the same pattern
 * as the other enemies.
 */
using UnityEngine;
using System.Collections;

namespace Play {
    public class Enemy259 : MonoBehaviour {
        private BlockFunction.BlockProperty block;
        private Animator _animator;
        private Transform _transform;
        private Rigidbody2D _rigidbody2D;
        private Vector3 adjust;
        
        private Vector3 velocity;
        private Vector3 fluctuation;

        private bool dead; // 死亡フラグ
        
        private int life_time;
        private int time;           // 生存時間カウンタ
        private float angle;       // 角度

        private float speed;
        
        void Awake() {
            _transform = transform;
            _rigidbody2D = rigidbody2D;
            _animator = GetComponent<Animator>();
            adjust = new Vector3(0, 0.24f, 0);
            _transform.position += adjust;

            // This is the vertical amplitude of the wave: the vertical velocity swings between -2
            // and 2.
            fluctuation = new Vector3(0, 2, 0);
            // Because life_time is 1, the enemy is removed on its first off-screen Update.
            time = life_time = 1;
        }
        
        // Use this for initialization
        void Start () {
        	block = new BlockFunction.BlockProperty(gameObject);
        	block.saveObject();
            
            speed = block.vel;
            
            if (block.dir == 1) {
            	_animator.SetTrigger("isRight");
                // The horizontal velocity is 0.7 times block.vel. For example, vel 2 gives 1.4
                // units per second.
                velocity = new Vector3(0.7f * speed, 0, 0);
            } else {
            	_animator.ResetTrigger("isRight");
                velocity = new Vector3(-0.7f * speed, 0, 0);
            }
            
            _animator.SetTrigger("isMove");
            _animator.speed = speed;
        }
        
        // Update is called once per frame
        void Update () {
            if (BlockFunction.isOuterScreen(_transform.position - adjust)) {
                if (--time == 0) {
                    block.restoreObject();
                    Destroy(gameObject);
                }
            } else if (!dead) {
                time = life_time;
            }
        }
        
        void OnEnable() {
            StartCoroutine("proc");
        }
        
        void OnDisable() {
            StopCoroutine("proc");
        }
        
        IEnumerator proc() {
            while (!dead) {
                // angle grows by 0.1 each frame, so one full wave takes about 63 frames. The sine
                // at the current angle scales the vertical part on top of the constant horizontal
                // velocity.
                _rigidbody2D.velocity = velocity
                    + fluctuation * Mathf.Sin(angle += 0.1f);
                
                if (velocity.x >= 0) {
                    _animator.SetTrigger("isRight");
                } else {
                    _animator.ResetTrigger("isRight");
                }

                yield return null;
            }
            
            _animator.ResetTrigger("isMove");
            _animator.SetTrigger("isDead");
            
            while (true) {
                yield return null;
            }
        }
        
        void OnCollisionEnter2D(Collision2D other) {
            if (other.gameObject.name == "Player") {
                // The player dies only when its feet are below the enemy's base and it is not
                // invincible; otherwise the enemy is killed.
                if (Globals.playerFootY < _transform.position.y - adjust.y
                    && Globals.playerInvincibleTime == 0) {
                    Globals.playerIsDead = true;
                } else {
                    // やっつけられた
                    BlockFunction.killingMeSoftly(gameObject);
                    dead = true;
                }
            } else if (velocity.x != 0) {
                float dy = other.gameObject.transform.position.y - _transform.position.y;
                // Only objects whose centre lies within 0.24 vertically count as walls. The
                // velocity is then reversed and the enemy is nudged by a hundredth of it so that
                // it moves off the contact.
                if (-0.240f * 1 < dy  && dy < 0.240f * 1) {
                    velocity *= -1;
                    _transform.position += velocity / 100;
                }
            } else if (velocity.y != 0) {
                // This reverses the whole stored velocity and applies the same small nudge.
                velocity *= -1;
                _transform.position += velocity / 100;
            }
        }
    }
}
