/*
 * Implements a walking enemy that moves a fixed step each frame in its block's direction and turns
 * at walls. On contact it either kills the player or is killed, depending on where the player's
 * feet are. Start registers the block with saveObject, and Update calls restoreObject before
 * destroying the enemy once its base position leaves the screen. The proc coroutine owns all
 * movement; setting dead ends the walk loop and switches to the death animation.
 */
using UnityEngine;
using System.Collections;

namespace Play {
    public class Enemy256 : MonoBehaviour {
        private BlockFunction.BlockProperty block;
        private Animator _animator;
        private Transform _transform;
        private Vector3 adjust;

        private Vector3 trans;

        private bool dead; // 死亡フラグ

        private int life_time;
        private int time;           // 生存時間カウンタ
        
        private float speed; // 移動速度
        
        void Awake() {
            _transform = transform;
            _animator = GetComponent<Animator>();
            // The sprite is raised by 0.12, and position tests subtract adjust so that they use
            // the placed tile position.
            adjust = new Vector3(0, 0.12f, 0);
            _transform.position += adjust;
            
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
                // The per-frame step is block.vel divided by 100. For example, vel 2 gives 0.02
                // units per frame and an animator running at double speed.
                trans = new Vector3(1f * speed / 100, 0, 0);
            } else {
            	_animator.ResetTrigger("isRight");
                trans = new Vector3(-1f * speed / 100, 0, 0);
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
                // The timer is refreshed only while the enemy is alive and on screen.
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
                _transform.Translate(trans);
                yield return null;
            }
            
            _animator.ResetTrigger("isMove");
            _animator.SetTrigger("isDead");
            
            // After death the coroutine stays suspended here without moving the enemy until the
            // object is disabled.
            while (true) {
                yield return null;
            }
        }
        
        void OnCollisionEnter2D(Collision2D other) {
            if (other.gameObject.name == "Player") {
                // The player dies only when its feet are below the enemy's base and it is not
                // invincible. Any other contact with the player kills the enemy.
                if (Globals.playerFootY < _transform.position.y - adjust.y
                    && Globals.playerInvincibleTime == 0) {
                    Globals.playerIsDead = true;
                } else {
                    // やっつけられた
                    BlockFunction.killingMeSoftly(gameObject);
                    dead = true;
                }
            } else {
                float otherY = other.gameObject.transform.position.y;
                // Anything whose y is less than 0.48 below the enemy's centre counts as a wall, so
                // floor tiles 0.48 or more below are ignored. On a wall the walk reverses and one
                // step is taken at once to move off the contact.
                if (otherY - _transform.position.y > -0.48f) {
                    trans.x *= -1;
                    _transform.Translate(trans);
                }
            }
        }
    }
}
