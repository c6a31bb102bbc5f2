/*
 * Implements a walking enemy that turns at ledges and charges the player. Each frame, proc probes
 * just past the leading foot for Block or Bg ground and reverses when nothing is there. It steps
 * only while not falling. When the player is ahead within range, it quadruples its step for 60
 * frames. Registration, off-screen removal, the stomp rule and wall turning follow the same
 * pattern as the other enemies, keyed on a 0.24 raise.
 */
using UnityEngine;
using System.Collections;

namespace Play {
    public class Enemy257 : MonoBehaviour {
        private BlockFunction.BlockProperty block;
        private LayerMask groundLayer;
        private Animator _animator;
        private Transform _transform;
        private Rigidbody2D _rigidbody2D;
        private Vector3 adjust;

        private Vector3 trans;
        
        private bool dead; // 死亡フラグ
        
        private int life_time;
        private int time;           // 生存時間カウンタ
        
        private Transform hitGroundL;
        private Transform hitGroundR;
        
        private bool skip;
        
        private float speed; // 移動スピード
        private int boost;  // ブーストカウンタ
        
        void Awake() {
            _transform = transform;
            _rigidbody2D = rigidbody2D;
            _animator = GetComponent<Animator>();
            adjust = new Vector3(0, 0.24f, 0);
            _transform.position += adjust;
            
            // Because life_time is 1, the enemy is removed on its first off-screen Update.
            time = life_time = 1;
            
            // 足場
            groundLayer = LayerMask.GetMask("Block") | LayerMask.GetMask("Bg");
            hitGroundL = gameObject.transform.FindChild("HitGroundL").gameObject.transform;
            hitGroundR = gameObject.transform.FindChild("HitGroundR").gameObject.transform;
        }
        
        // Use this for initialization
        void Start () {
        	block = new BlockFunction.BlockProperty(gameObject);
        	block.saveObject();
            
            speed = block.vel;
            
            if (block.dir == 1) {
            	_animator.SetTrigger("isRight");
                // The step is block.vel divided by 100 per frame. For example, vel 1 gives 0.01,
                // or 0.04 while boosted.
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
                time = life_time;
            }
        }
        
        void OnEnable() {
        	// The first pass of proc after each enable skips the ledge turn, so a probe made
        	// before the enemy has settled cannot flip its direction.
        	skip = true;
            StartCoroutine("proc");
        }
        
        void OnDisable() {
            StopCoroutine("proc");
        }
        
        IEnumerator proc() {
            while (!dead) {
                bool grounded = true;
                
                // 足場
                if (trans.x > 0) {
                	_animator.SetTrigger("isRight");
                    // This is a 0.1-unit line out in front of the right foot probe. When trans.x
                    // is 0, no probe runs and grounded stays true.
                    grounded = Physics2D.Linecast(hitGroundR.position, hitGroundR.position + Vector3.right * 0.1f, groundLayer);
                } else if (trans.x < 0) {
                	_animator.ResetTrigger("isRight");
                    grounded = Physics2D.Linecast(hitGroundL.position, hitGroundL.position - Vector3.right * 0.1f, groundLayer);
                }
                
                if (!grounded && !skip) {
                	// 方向転換
                    trans.x *= -1;
                }
                skip = false;
                
                // The enemy steps only while it is not falling faster than 0.1, so it does not
                // walk in midair during a drop.
                if (_rigidbody2D.velocity.y >= -0.1f) {
                    _transform.Translate(trans);
                }
                
            	// ブーストカウンタ処理
            	if (boost != 0) {
					// When a boost of 60 frames runs out, dividing by 4 restores the base step.
					// The sign is kept, so a turn during a boost stays in effect.
					if (--boost == 0) {
						trans /= 4;
					}
            	} else {
            		// ブースト判定
            		float dx = Globals.playerPositionX - _transform.position.x;
            		float dy = Globals.playerPositionY - _transform.position.y;

            		bool discover = false;
            		// The player counts as seen only when it lies on the side the enemy is moving
            		// toward.
            		if (trans.x < 0 && dx < 0) {
            			discover = true;
            		} else if (trans.x > 0 && dx > 0) {
    					discover = true;
            		}

            		// The player must be within 1.92 on both axes. For example, a player 1.5 ahead
            		// and 0.5 above triggers the boost, while one 2.0 ahead does not.
            		if (discover && Mathf.Abs(dx) < 1.92f && Mathf.Abs(dy) < 1.92f) {
						boost = 60;
						trans *= 4;
            		}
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
            } else {
                float otherY = other.gameObject.transform.position.y;
                // Anything whose y is less than 0.48 below the enemy's centre is treated as a
                // wall: the walk reverses and one step is taken immediately.
                if (otherY - _transform.position.y > -0.48f) {
                    trans.x *= -1;
                    _transform.Translate(trans);
                }
            }
        }
    }
}
