/*
 * Implements a hopping enemy driven by the physics body. Each frame, proc linecasts between the
 * two foot probes to decide whether it is grounded. On the ground it steps through a small settle,
 * jump and landing cycle; in the air it shows the rise or fall animation. The facing follows the
 * sign of the horizontal velocity. Registration, off-screen removal and the stomp rule match the
 * other enemies, and side hits reverse the horizontal part of the jump force.
 */
using UnityEngine;
using System.Collections;

namespace Play {
    public class Enemy258 : MonoBehaviour {
        private BlockFunction.BlockProperty block;
        private LayerMask groundLayer;
        private Animator _animator;
        private Transform _transform;
        private Rigidbody2D _rigidbody2D;
        private Vector3 adjust;

        private Vector2 force;

        private bool dead; // 死亡フラグ
        private bool jump; // 着地したかどうかのフラグ
        private int landing_time; // 着地が確定するまでの猶予

        private int life_time;
        private int time;           // 生存時間カウンタ
        
        private Transform hitGroundL;
        private Transform hitGroundR;
        
        void Awake() {
            _transform = transform;
            _rigidbody2D = rigidbody2D;
            _animator = GetComponent<Animator>();
            adjust = new Vector3(0, 0.12f, 0);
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
        	
            if (block.dir == 1) {
            	// 右向き
            	_animator.SetTrigger("isRight");
                // The jump force is 60 sideways and 300 upward. Only the sign of x changes later.
                force = new Vector2(60, 300);
            } else {
            	_animator.ResetTrigger("isRight");
                force = new Vector2(-60, 300);
            }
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
                // The ground test is a single line between the left and right foot probes against
                // the Block and Bg layers.
                bool grounded = Physics2D.Linecast(hitGroundL.position, hitGroundR.position, groundLayer);
                
                if (grounded) {
                    // 着地中
                    if (!jump) {
                        // On the first grounded frame after being airborne, the enemy stops dead,
                        // so each jump starts from rest.
                        _rigidbody2D.velocity = Vector2.zero;
                        jump = true;
                    } else if (landing_time != 0) {
                        // A pending landing count of 1 is used up on the next grounded frame. This
                        // clears jump, so the following grounded frame stops the enemy again
                        // before it jumps again.
                        if (--landing_time == 0) {
                            jump = false;
                        }
                    } else {
                        // On the next grounded frame the force is applied and landing_time is set
                        // to 1. If the enemy leaves the ground before this frame, the count is
                        // used up on landing instead.
                        _rigidbody2D.AddForce(force);
                        resetAnimeState();
                        _animator.SetTrigger("isLanding");
                        landing_time = 1;
                    }
                } else {
                    // 着地していない
                    if (_rigidbody2D.velocity.y >= 0) {
                        resetAnimeState();
                        _animator.SetTrigger("isJump");
                    } else {
                        resetAnimeState();
                        _animator.SetTrigger("isFall");
                    }
                }

                if (0f < _rigidbody2D.velocity.x) {
                    _animator.SetTrigger("isRight");
                } else if (_rigidbody2D.velocity.x < 0f) {
                    _animator.ResetTrigger("isRight");
                }
                
                yield return null;
            }
            
            resetAnimeState();
            _animator.SetTrigger("isDead");
            
            while (true) {
                yield return null;
            }
        }
        
        /// <summary>
        /// Clears the four state triggers so that only the trigger set afterwards is pending.
        /// isRight and isMove are left untouched.
        /// </summary>
        void resetAnimeState() {
            _animator.ResetTrigger("isDead");
            _animator.ResetTrigger("isJump");
            _animator.ResetTrigger("isFall");
            _animator.ResetTrigger("isLanding");
        }
        
        void OnCollisionEnter2D(Collision2D other) {
            if (other.gameObject.name == "Player") {
                if (Globals.playerFootY < _transform.position.y - adjust.y
                    && Globals.playerInvincibleTime == 0) {
                    Globals.playerIsDead = true;
                } else {
                    // やっつけられた
                    BlockFunction.killingMeSoftly(gameObject);
                    dead = true;
                }
            } else {
                float dy = other.gameObject.transform.position.y - transform.position.y;

                // A contact counts as a side wall only when the other object's centre is between 0
                // and 0.48 below the enemy's, for example dy = -0.3. The jump direction then flips
                // without the enemy stopping.
                if (-0.48f < dy && dy < 0f) {
                    force.x *= -1;
                }
            }
        }
    }
}
