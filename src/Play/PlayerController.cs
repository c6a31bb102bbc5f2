/*
 * Controls the player character: each frame, Update reads button flags and shared state from
 * Globals and runs Walking or Swimming. Those methods add translate, force and velocity requests
 * to Globals, and Update then applies them to the Rigidbody2D and clears them. LateUpdate writes
 * position, velocity and head and foot heights back to Globals, where the static smoke helpers and
 * other scripts read them. The Warping and Cannon coroutines poll their flags, play fixed
 * sequences that lock input, and hand control back later; the cannon launch itself runs through
 * FixedUpdate and OnCollisionEnter2D. When the player dies or falls below a fixed height, time is
 * frozen and procDeadPhase advances a screenshot state machine once per frame before loading the
 * GameOver scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

namespace Play
{
    /// <summary>
    /// プレイヤー制御用クラス
    /// アニメーションの制御・衝突判定
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        /// <summary>アニメーション・ステータス</summary>
        private enum AnimeStatus
        {
            /// <summary>
            /// Each value's integer is used as an index into animeFlag, so the order of this enum
            /// and that array must stay the same.
            /// </summary>
            JUMP,
            MOVE,
            RIGHT,
            DEAD,
            BURN,
            FALL,
            SWIM,
            SINK,
            ICE,
            WARP,
            CANNON,
            OUT,
            IDLE,
        }

        /// <summary>プレイヤー死亡時のフェーズステータス</summary>
        private enum DEAD_PHASE
        {
            /// <summary>
            /// procDeadPhase advances these phases in order, at most one step per Update. ALIVE is
            /// the default value, so a new controller starts alive without being set in Awake.
            /// </summary>
            ALIVE,				        // 死んでない
            GAMEOEVR,			        // GAMEOVER表示
            CAPTURE_SCREENSHOT,			// スクリーンショットを撮る
            CHECK_CAPTURE,				// スクリーンショットが撮影完了したか
            CONVERT_TEXTURE2D,			// Texture2Dに変換
            CHANGE_SCENE,				// シーン切り替え
            HALT,						// それ以降
        }

        // Private Variables
        private string[] animeFlag = { 		// アニメーションパラメータ
						        "isJump", "isMove", "isRight",
						        "isDead", "isBurn", "isFall",
						        "isSwim", "isSink", "isIce",
						        "isWarp", "isCannon", "isOut",
						        "isIdle",
						       };

        /// <summary>
        /// Built in Awake from the Block and Enemy layers; Walking's ground linecast uses it, so
        /// standing on an enemy also counts as grounded.
        /// </summary>
        LayerMask groundLayer;

        float moveVelocity;                         // 走る力
        float jumpForce;                            // ジャンプ力
        /// <summary>
        /// Negative floor on vertical velocity that FixedUpdate enforces. Walking sets it to -5 and
        /// Swimming to -0.5 on every call.
        /// </summary>
        float fallMax;                              // 落下最大速度
        /// <summary>
        /// Counts Update calls, including those during the death phases; it is only compared once,
        /// to show the start balloon on the 15th frame.
        /// </summary>
        float playTime;

        /// <summary>
        /// Frames left in which holding jump adds extra lift: 16 after a ground jump and 12 after
        /// an air jump.
        /// </summary>
        int jumpCounter;

        bool grounded;                              // 接地してるか

        /// <summary>
        /// The Cannon coroutine sets this after its delay, and the next FixedUpdate consumes it to
        /// launch. fireFinish then tells OnCollisionEnter2D that the launch has happened.
        /// </summary>
        bool fire;                                  // 発射したか
        bool fireFinish;

        Animator _animator;
        Transform _transform;
        Rigidbody2D _rigidbody2D;
        GameObject _childGameObject;
        SpriteRenderer _childSpriteRenderer;
        /// <summary>
        /// Colour from user settings, put back on the sprite when invincibility ends, but only for
        /// the playerA prefab.
        /// </summary>
        Color _childColor;

        /// <summary>
        /// Probe points found by child name in Awake. The head pair sends HeadButt, the ground pair
        /// sends Foot and also bounds the grounded linecast, and hitBody sends Body.
        /// </summary>
        Transform hitHeadL;
        Transform hitHeadR;
        Transform hitGroundL;
        Transform hitGroundR;
        Transform hitBody;

        /// <summary>
        /// Static, so each controller's Awake replaces these for all instances; LateUpdate reads
        /// them to publish head and foot heights.
        /// </summary>
        static Transform hitHead;
        static Transform hitFoot;

        /// <summary>
        /// Static prefabs, so the static create methods can spawn effects without an instance; they
        /// are only loaded in Awake.
        /// </summary>
        static GameObject effectSmokeL;
        static GameObject effectSmokeM;
        static GameObject effectSmokeS;
        static GameObject effectSparcle;

        /// <summary>
        /// Re-capture budget for an empty screenshot, set to 10 when the player dies.
        /// </summary>
        int ssRetry;
        DEAD_PHASE deadPhase;			// 死亡後のフェーズ

        /// <summary>
        /// 小さいスモックを作成
        /// </summary>
        public static void createEffectSmokeS()
        {
            // Spawns the effect at the foot position written by the last LateUpdate, so during
            // Update it reflects the previous frame. Walking calls it on every air jump.
            Instantiate(effectSmokeS, new Vector3(Globals.playerPositionX,
                                                  Globals.playerFootY, 0), 
                                      Quaternion.identity);
        }

        /// <summary>
        /// 中スモックを作成
        /// </summary>
        public static void createEffectSmokeM()
        {
            // Uses the same foot position as the small smoke.
            Instantiate(effectSmokeM, new Vector3(Globals.playerPositionX,
                                                  Globals.playerFootY, 0), 
                                      Quaternion.identity);
        }

        /// <summary>
        /// 大スモックを作成
        /// </summary>
        public static void createEffectSmokeL()
        {
            
            // Spawns at the player's transform centre rather than at the foot; the Cannon
            // coroutine calls it when firing.
            Instantiate(effectSmokeL, Globals.playerTransform.position, 
                                      Quaternion.identity);
        }
        
        /// <summary>
        /// オブジェクトを取得した時のエフェクトを作成
        /// </summary>
        /// <param name="position">Position.</param>
        public static void createEffectItemGet(Vector3 position)
        {
            Instantiate(effectSparcle, position, Quaternion.identity);
        }

        void Awake()
        {
            Globals.playerObject = gameObject;
            _transform = transform;
            _rigidbody2D = rigidbody2D;

            // The visible character is a separate prefab named by Interface.player, parented to
            // this object. The Animator and SpriteRenderer live on that child, while physics and
            // the collider stay here.
            _childGameObject = Instantiate(Resources.Load(Interface.player),
                                            _transform.position,
                                            _transform.rotation)as GameObject;
            _childGameObject.transform.parent = _transform;
            _animator = _childGameObject.GetComponent<Animator>();
            _childSpriteRenderer = _childGameObject.GetComponent<SpriteRenderer>();
            _childColor = UserSetting.Instance.PlayerColor;

            // Starts the character facing right.
            setAnimationFlag( AnimeStatus.RIGHT );

            // Globals is reached through its type name, so these flags outlive this object; they
            // are cleared here so a previous run's state does not carry over.
            Globals.playerIsDead = false;
            Globals.playerIsBurn = false;

            Globals.playerIsHalt = false;
            Globals.playerIsWarp = false;
            Globals.playerIsCannon = false;
            Globals.playerIsSwim = false;
            Globals.playerIsBoots = false;
            Globals.playerIsExit = false;

            Globals.playerInvincibleTime = 0;
            Globals.playerJumpTimes = 0;

            playTime = 0;

            Globals.inputDisable = false;

            _rigidbody2D.WakeUp();

            // The child names must match the prefab's hierarchy exactly; these seven transforms
            // feed hitCheck, Walking and LateUpdate.
            hitHeadL = gameObject.transform.FindChild("HitHeadL").gameObject.transform;
            hitHeadR = gameObject.transform.FindChild("HitHeadR").gameObject.transform;
            hitGroundL = gameObject.transform.FindChild("HitGroundL").gameObject.transform; 
            hitGroundR = gameObject.transform.FindChild("HitGroundR").gameObject.transform; 
            hitBody = gameObject.transform.FindChild("HitBody").gameObject.transform; 
            hitHead = gameObject.transform.FindChild("HitHead").gameObject.transform;
            hitFoot = gameObject.transform.FindChild("HitFoot").gameObject.transform;

            effectSmokeL = Resources.Load("Effect/EffectSmoke_L") as GameObject;
            effectSmokeM = Resources.Load("Effect/EffectSmoke_M") as GameObject;
            effectSmokeS = Resources.Load("Effect/EffectSmoke_S") as GameObject;
            effectSparcle = Resources.Load("Effect/EffectSparkle") as GameObject;

            Globals.playerForce = Vector2.zero;
            Globals.playerVelocity = Vector2.zero;
            Globals.playerTranslate = Vector2.zero;
            Globals.playerTransform = transform;
            Globals.playerCollider = GetComponent<BoxCollider2D>();

            Globals.playerCollider.enabled = true;

            groundLayer = LayerMask.GetMask( "Block" ) | LayerMask.GetMask( "Enemy" );

            // Calls LateUpdate directly so the published position and foot height are valid before
            // the first frame runs.
            LateUpdate();
        }

        void Update()
        {
            // The check is for exact equality and the counter keeps growing, so the balloon and
            // start sound fire only once.
            if( (playTime += 1 ) == 15 )
            {
                Instantiate( Resources.Load( "Effect/EffectBalloonStart" ) );
                SoundManager.Instance.PlaySE( (int)SoundManager.DataSE.startLine );
            }

            // Once a death phase is set, all movement logic is skipped. Update still runs while
            // Time.timeScale is 0, which lets the death sequence advance one phase per frame.
            if( deadPhase != DEAD_PHASE.ALIVE  )
            {
                procDeadPhase();
                return;
            }

            // Shows the timer before adding to it; the count stops once it reaches 21599999.
            HDU.setTextTime( Interface.time );	
            if( Interface.time < 21599999 )
            {
                Interface.time++;
            }

            // Counts invincibility down once per frame. At zero the sprite colour is restored;
            // with fewer than 60 frames left the rainbow cycles at speed 90, otherwise at speed
            // 30.
            if( Globals.playerInvincibleTime != 0 )
            {
                if( --Globals.playerInvincibleTime == 0 )
                {
                    // Only the playerA prefab gets the user colour back; any other prefab is reset
                    // to a fixed colour.
                    if( Interface.player == "Player/playerA/Player" ) 
                    {
                        _childSpriteRenderer.color = _childColor; 
                    }
                    else 
                    { 
                        _childSpriteRenderer.color = new Color(255,255,255);
                    }
                }
                else if( Globals.playerInvincibleTime < 60 )
                {
                    _childSpriteRenderer.color = getRainbowColor( 90 );
                }
                else
                {
                    _childSpriteRenderer.color = getRainbowColor( 30 );
                }

                // Clearing these flags on every invincible frame, including the frame it ends,
                // stops any hit during invincibility from reaching the death check.
                Globals.playerIsDead = false;
                Globals.playerIsBurn = false;
            }

            // While exiting, nothing moves the body from here and no death check runs.
            if( Globals.playerIsExit )
            {
                return;
            }

            // Warp and cannon both cancel death. Cannon returns here so that only the coroutine
            // and FixedUpdate drive the body, while warp continues to the halt check, because
            // Warping sets playerIsHalt.
            if( ( Globals.playerIsCannon || Globals.playerIsWarp ) )
            {
                Globals.playerIsDead = false;
                Globals.playerIsBurn = false;

                if( Globals.playerIsCannon )
                {
                    return;
                }
            }
     
            // Halting puts the body to sleep so it stays still; every frame that is not halted
            // wakes it again.
            if( Globals.playerIsHalt )
            {
                _rigidbody2D.Sleep();
                return;
            }
            _rigidbody2D.WakeUp();

            if( !Globals.playerIsDead ) 
            { 
                // Skipped once the dead flag is set, so no further blocks are bumped.
                hitCheck();
            }

            // playerIsSwim and playerIsIce are cleared after use, so something must set them again
            // before every Update or the player returns to plain walking.
            if( Globals.playerIsSwim )
            {
                Swimming();
                Globals.playerIsSwim = false;
            }
            else
            {
                Walking();
                Globals.playerIsIce = false;
            }

            // Each request is applied and then zeroed, so every frame starts empty. Velocity is
            // assigned outright: with direction 1 and a current vertical speed of -2, Walking
            // leaves (3.6, -2) here.
            _transform.Translate( Globals.playerTranslate );
            Globals.playerTranslate = Vector2.zero;

            _rigidbody2D.AddForce( Globals.playerForce );
            Globals.playerForce = Vector2.zero;

            _rigidbody2D.velocity = Globals.playerVelocity;
            Globals.playerVelocity = Vector2.zero;

            // Triggered by the dead flag or by falling below y -0.48. Time.timeScale 0 freezes
            // physics and scaled waits, and input and HUD buttons are paused. The fall sound takes
            // precedence over the burn sound.
            if( (Globals.playerIsDead && deadPhase == DEAD_PHASE.ALIVE) 
                                      || _transform.position.y < -0.48f ) 
            {
                deadPhase = DEAD_PHASE.GAMEOEVR;

                Time.timeScale = 0;
                Globals.inputDisable = true;
                
                HDU.pauseBehaviour();
                HDU.pauseButtons();

                if( _transform.position.y < -0.48f )
                {
                    SoundManager.Instance.PlaySE( 3 );
                }
                else if( Globals.playerIsBurn )
                {
                    SoundManager.Instance.PlaySE( 4 );
                }
                else
                {
                    SoundManager.Instance.PlaySE( 3 );
                }
            } 
        }

        /// <summary>
        /// Runs after every Update, so other scripts read this frame's final position and velocity
        /// through Globals in their next Update.
        /// </summary>
        void LateUpdate()
        {
            Globals.playerPositionX = _transform.position.x;
            Globals.playerPositionY = _transform.position.y;

            Globals.playerVelocityX = _rigidbody2D.velocity.x;
            Globals.playerVelocityY = _rigidbody2D.velocity.y;

            Globals.playerHeadY = hitHead.position.y;
            Globals.playerFootY = hitFoot.position.y;
        }

        /// <summary>
        /// Caps falling speed: while walking, a vertical speed of -7 becomes -5.
        /// </summary>
        void FixedUpdate()
        {
            if( _rigidbody2D.velocity.y < fallMax ) 
            { 
                _rigidbody2D.velocity = new Vector2( _rigidbody2D.velocity.x, fallMax );
            }

            // Applies the cannon force once, in the physics step after Cannon sets fire, and
            // restores the gravity that Cannon had set to 0.
            if( fire )
            {
                _rigidbody2D.WakeUp();
                _rigidbody2D.AddForce( Globals.cannonForce );

                _rigidbody2D.gravityScale = 3;

                fire = false;
                fireFinish = true;
            }
        }

        void OnEnable()
        {
            // Both coroutines are started and stopped by name; StopCoroutine with a string only
            // stops coroutines that were started by that same string.
            StartCoroutine( "Warping" );
            StartCoroutine( "Cannon" );
        }

        void OnDisable()
        {
            StopCoroutine( "Warping" );
            StopCoroutine( "Cannon" );
        }

        /// <summary>
        /// 歩行
        /// </summary>
        void Walking()
        {
            // These values are reset on every call because Swimming overwrites them.
            moveVelocity = 3.6f;
            jumpForce = 450.0f;
            if( Globals.playerIsBoots ) { jumpForce *= 1.4f; }
            fallMax = -5;

            _rigidbody2D.gravityScale = 3;

            float direction = 0;
            // Holding both directions gives no movement and keeps the current facing; otherwise at
            // most one of the branches below applies.
            if( Globals.buttonROn && Globals.buttonLOn ) { }
            else if( !Globals.inputDisable )
            {
                if( Globals.buttonROn )
                {
                    direction = 1;
                    setAnimationFlag( AnimeStatus.RIGHT );
                    Globals.playerFaceRight = true;
                }
                if( Globals.buttonLOn )
                {
                    direction = -1;
                    resetAnimationFlag( AnimeStatus.RIGHT );
                    Globals.playerFaceRight = false;
                }
            }

            // The current vertical speed is added in, so the velocity assignment in Update changes
            // only the horizontal part.
            Globals.playerVelocity += new Vector2( direction * moveVelocity, _rigidbody2D.velocity.y ); 

            grounded = Physics2D.Linecast( hitGroundL.position, hitGroundR.position, groundLayer );

            // playerJumpTimes means 0 ready on the ground, 1 one jump used, 2 double jump used. A
            // value of 3 becomes 2 with vertical speed zeroed and the hold boost cancelled, so no
            // air jump is left until landing.
            if( Globals.playerJumpTimes == 3 ) 
            {
                Globals.playerJumpTimes = 2;
                Globals.playerVelocity.y = 0;
                jumpCounter = 0;
            }
            if( Globals.buttonJHit && !Globals.inputDisable )
            {
                // The air jump needs exactly one jump already used, so walking off a ledge with a
                // count of 0 allows no jump at all. Zeroing the vertical velocity first gives the
                // same lift whether the player is rising or falling.
                if( !grounded && Globals.playerJumpTimes == 1 )
                {
                    jumpCounter = 12;
                    Globals.playerJumpTimes = 2;
                    Globals.playerVelocity.y = 0;
                    Globals.playerForce += new Vector2( 0, jumpForce );

                    if( Globals.playerIsBoots )
                    {
                        SoundManager.Instance.PlaySE( 22 );
                    }
                    else
                    {
                        SoundManager.Instance.PlaySE( 0 );
                    }

                    createEffectSmokeS();
                }

                // Needs grounded, the opposite of the air jump condition, so one press can never
                // trigger both jumps in the same frame.
                if( grounded && Globals.playerJumpTimes == 0 )
                {
                    jumpCounter = 16;
                    Globals.playerJumpTimes = 1;
                    Globals.playerForce += new Vector2( 0, jumpForce );

                    if( Globals.playerIsBoots )
                    {
                        SoundManager.Instance.PlaySE( 22 );
                    }
                    else
                    {
                        SoundManager.Instance.PlaySE( 0 );
                    }

                }
            }

            // The counter is decremented on the jump frame itself, so a ground jump held
            // throughout adds 16 × 20 = 320 on top of 450. Releasing jump ends the boost for good.
            if( jumpCounter > 0 )
            {
                jumpCounter--;
                if( Globals.buttonJOn && !Globals.inputDisable )
                {
                    Globals.playerForce += new Vector2( 0, 20 );
                }
                else
                {
                    jumpCounter = 0;
                }
            }

            // jumpCounter must be 0 so that the ground still touching the probes just after
            // takeoff does not reset the jump count.
            if( grounded && jumpCounter == 0 )
            {
                Globals.playerJumpTimes = 0;
            }

            // Clears every trigger except RIGHT, so exactly one state trigger is set below on each
            // call.
            initAnimationFlag();

            // Dead takes precedence over everything, unless the player gave up, in which case the
            // normal states are shown.
            if( Globals.playerIsDead && !Interface.giveup )
            {
                setAnimationFlag( AnimeStatus.DEAD );

                if( Globals.playerIsBurn )
                {
                    setAnimationFlag( AnimeStatus.BURN );
                }
            }
            else if( !grounded && _rigidbody2D.velocity.y > 0 )
            {
                setAnimationFlag( AnimeStatus.JUMP );
            }
            else if( !grounded && _rigidbody2D.velocity.y < 0 )
            {
                setAnimationFlag( AnimeStatus.FALL );
            }
            else
            {
                if( Globals.playerIsIce )
                {
                    setAnimationFlag( AnimeStatus.ICE );
                }
                else if( direction != 0 )
                {
                    setAnimationFlag( AnimeStatus.MOVE );
                }
                else
                {
                    setAnimationFlag( AnimeStatus.IDLE );
                }
            }
        }

        /// <summary>
        /// 水泳
        /// </summary>
        void Swimming()
        {
            // Slower movement and a -0.5 fall cap give a slow sink; gravity is lowered to 2.6.
            moveVelocity = 1.2f;
            jumpForce = 350.0f;
            fallMax = -0.5f;

            _rigidbody2D.gravityScale = 2.6f;

            float direction = 0;
            if( Globals.buttonROn && Globals.buttonLOn ) { }
            else if( !Globals.inputDisable )
            {
                if( Globals.buttonROn ) 
                { 
                    direction = 1; 
                    setAnimationFlag( AnimeStatus.RIGHT );
                    Globals.playerFaceRight = true;
                }
                if( Globals.buttonLOn ) 
                { 
                    direction = -1; 
                    resetAnimationFlag( AnimeStatus.RIGHT );
                    Globals.playerFaceRight = false;
                }
            }

            Globals.playerVelocity += new Vector2( direction * moveVelocity, _rigidbody2D.velocity.y ); 

            // There is no grounded check or jump count here, so each press adds another upward
            // stroke of 350.
            if( Globals.buttonJHit && !Globals.inputDisable )
            { 
                Globals.playerForce += new Vector2( 0, jumpForce );
                SoundManager.Instance.PlaySE( 11 ); 
            }

            initAnimationFlag();

            // In water, death always sets the burn trigger as well.
            if( Globals.playerIsDead )
            {
                setAnimationFlag( AnimeStatus.DEAD );
                setAnimationFlag( AnimeStatus.BURN );
            }
            else if( _rigidbody2D.velocity.y >= fallMax )
            {
                setAnimationFlag( AnimeStatus.SWIM );
            }
            else
            {
                setAnimationFlag( AnimeStatus.SINK );
            }
        }

        /// <summary>
        /// ワープ
        /// </summary>
        IEnumerator Warping()
        {
            // Polls the warp flag every frame and runs one full warp each time it is set, then
            // waits again.
            while( true )
            {
                while( !Globals.playerIsWarp )
                {
                    yield return null;
                }
        
                // A warp cancels a cannon sequence that is in progress.
                if( Globals.playerIsCannon ) 
                { 
                    Globals.playerIsCannon = false; 
                }

                SoundManager.Instance.PlaySE( 17 );

                _rigidbody2D.velocity = Vector3.zero;
                _transform.position = Globals.warpPosition;

                // Disabling the collider and halting the player keeps the body from colliding or
                // moving while the warp animation plays.
                Globals.playerCollider.enabled = false;

                Globals.inputDisable = true;
                Globals.playerIsHalt = true;

                initAnimationFlag();
                setAnimationFlag( AnimeStatus.WARP );

                // This uses scaled time, so it does not advance while Time.timeScale is 0.
                yield return new WaitForSeconds( 0.6f );

                // Publishes the destination as warpPoint[warpPointNo] lowered by 0.48. If
                // warpShortCut is true there is no wait; otherwise the coroutine waits until
                // doneCameraCatchUp is set true.
                Globals.jumpPoint = Globals.warpPoint[ Globals.warpPointNo ];
                Globals.jumpPoint.y = Globals.jumpPoint.y - 0.48f;
                Globals.doneCameraCatchUp = Globals.warpShortCut;

                while( !Globals.doneCameraCatchUp )
                {
                     yield return null;
                }

                SoundManager.Instance.PlaySE( 18 );

                initAnimationFlag();
                setAnimationFlag( AnimeStatus.WARP );
                setAnimationFlag( AnimeStatus.OUT );

                yield return new WaitForSeconds( 0.6f );

                // Restores input, movement, the flag and the collider only after the exit
                // animation has played.
                Globals.inputDisable = false;
                Globals.playerIsHalt = false;
                Globals.playerIsWarp = false;

                Globals.playerCollider.enabled = true;
            }
        }

        /// <summary>
        /// 大砲
        /// </summary>
        IEnumerator Cannon()
        {
            // Polls the cannon flag. Each launch places and freezes the player, waits, then fires.
            while( true )
            {
                while( !Globals.playerIsCannon )
                {
                    yield return null;
                }

                SoundManager.Instance.PlaySE( 15 );

                // Clears any stale fire request so FixedUpdate cannot launch before the wait ends.
                fire = false;

                Globals.inputDisable = true;

                _rigidbody2D.velocity = Vector3.zero;
                // Zero gravity and sleeping keep the player fixed at the cannon's mouth; Update
                // also returns early while playerIsCannon is set.
                _rigidbody2D.gravityScale = 0;
                _transform.position = Globals.cannonPosition;
                _rigidbody2D.Sleep();

                initAnimationFlag();
                setAnimationFlag( AnimeStatus.CANNON );

                yield return new WaitForSeconds( 0.6f );

                // Hands the launch to the next FixedUpdate, which adds Globals.cannonForce.
                fire = true;
                
                createEffectSmokeL();
                SoundManager.Instance.PlaySE( (int)SoundManager.DataSE.shot );

                // Waits until a landing collision or a warp clears the flag, so one activation
                // never fires twice.
                while( Globals.playerIsCannon )
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// fireFinish is set only after FixedUpdate has launched the player, so collisions while
        /// sitting in the cannon do not end the sequence early.
        /// </summary>
        void OnCollisionEnter2D( Collision2D other )
        {
            // 大砲の発射から着弾して制御を戻す
            if( Globals.playerIsCannon && fireFinish )
            {
                Globals.inputDisable = false;
                Globals.playerIsCannon = false;
                fireFinish = false;
            }
        }

        /// <summary>
        /// アニメーションフラグを初期化
        /// </summary>
        void initAnimationFlag()
        {
            // RIGHT is skipped because it carries the facing direction, which Walking and Swimming
            // set separately from the state triggers.
            foreach( AnimeStatus p in Enum.GetValues( typeof( AnimeStatus ) ) )
            {
                if( p == AnimeStatus.RIGHT )
                {
                    continue;
                }
                resetAnimationFlag( p );
            }
        }

        /// <summary>
        /// アニメーションフラグを設定
        /// </summary>
        /// <param name="state">State.</param>
        void setAnimationFlag( AnimeStatus state )
        {
            // A trigger stays set until a transition consumes it or it is reset, which is why
            // initAnimationFlag runs before each new state is chosen.
            _animator.SetTrigger( animeFlag[ (int)state ] );
        }

        /// <summary>
        /// アニメーションフラグをリセット
        /// </summary>
        /// <param name="state">State.</param>
        void resetAnimationFlag( AnimeStatus state )
        {
            _animator.ResetTrigger( animeFlag[ (int)state ] );
        }

        /// <summary>
        /// レインボーカラー
        /// </summary>
        /// <returns>The rainbow color.</returns>
        /// <param name="speed">色の変化スピード</param>
        Color getRainbowColor( int speed )
        {
            // Walks around a hue wheel with channels between 0.6 and 1.0, in six 60-degree
            // segments.
            float r = 1f;
            float g = 0.6f;

            // With speed 30 and counter 5, now is 150, giving (0.6, 1, 0.8). Speed 90 only ever
            // lands on 0, 90, 180 or 270, so it flips between four colours.
            int now = (Globals.counter * speed % 360);
            var color = new Color();
            if (now < 60)
            {
                color.r = r;
                color.g = g + now * (r - g) / 60;
                color.b = g;
            }
            else if (now < 120)
            {
                color.r = r - (now - 60) * (r - g) / 60;
                color.g = r;
                color.b = g;
            }
            else if (now < 180)
            {
                color.r = g;
                color.g = r;
                color.b = g + (now - 120) * (r - g) / 60;
            }
            else if (now < 240)
            {
                color.r = g;
                color.g = r - (now - 180) * (r - g) / 60;
                color.b = r;
            }
            else if (now < 300)
            {
                color.r = g + (now - 240) * (r - g) / 60;
                color.g = g;
                color.b = r;
            }
            else
            {
                color.r = r;
                color.g = g;
                color.b = r - (now - 300) * (r - g) / 60;
            }
            color.a = 1f;

            return color;
        }

        /// <summary>
        /// 死亡フェーズの処理
        /// </summary>
        void procDeadPhase()
        {
            // The same full path is used to delete, check and read the screenshot.
            string ss_file_name = Application.persistentDataPath + "/screenshot.png";

            switch( deadPhase )
            {
            case DEAD_PHASE.GAMEOEVR: // 死亡
                // Counts the miss and stops the music once, on the first death frame.
                Interface.miss++;

                // BGM停止
                SoundManager.Instance.StopBGM();
                
                // Allows up to 10 re-captures when the image comes back empty.
                ssRetry = 10;
                deadPhase = DEAD_PHASE.CAPTURE_SCREENSHOT;
                break;

            // スクリーンショット
            case DEAD_PHASE.CAPTURE_SCREENSHOT:
                // 一度ファイルを削除する
                File.Delete(ss_file_name);

                // プラットフォーム間で決められたSS取得方法も違うので
                if (Application.platform == RuntimePlatform.Android)
                {
                    // On mobile platforms, a bare filename is written under persistentDataPath,
                    // which matches ss_file_name.
                    Application.CaptureScreenshot("screenshot.png");
                    deadPhase = DEAD_PHASE.CHECK_CAPTURE;
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.CaptureScreenshot("screenshot.png");
                    deadPhase = DEAD_PHASE.CHECK_CAPTURE;
                }
                else
                {
                    // Other platforms take the full path.
                    Application.CaptureScreenshot(ss_file_name);
                    deadPhase = DEAD_PHASE.CHECK_CAPTURE;
                }
                break;

            // ファイルが作成されたかを調べる
            case DEAD_PHASE.CHECK_CAPTURE:
                // The capture is written after the frame ends, so this check waits as many frames
                // as needed until the file appears.
                if (!File.Exists(ss_file_name))
                {
                    return;
                }
                deadPhase = DEAD_PHASE.CONVERT_TEXTURE2D;
                break;

            // 取得したSSをTexture2Dへ変換
            case DEAD_PHASE.CONVERT_TEXTURE2D:
                byte[] bytes = File.ReadAllBytes(ss_file_name);
                if (Interface.textureSS != null)
                {
                    // Destroys the previous screenshot texture before replacing it.
                    DestroyImmediate(Interface.textureSS);
                }
                Interface.textureSS = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false, false );
                // LoadImage resizes the texture to the image it decodes.
                Interface.textureSS.LoadImage(bytes);

                // テクスチャの中身が無い場合
                if ((--ssRetry) >= 0 && Interface.textureSS.isBogus())
                {
                    System.GC.Collect();
                    deadPhase = DEAD_PHASE.CAPTURE_SCREENSHOT;
                    return;
                }

                deadPhase = DEAD_PHASE.CHANGE_SCENE;
                break;

            // シーンを切り替え
            case DEAD_PHASE.CHANGE_SCENE:
                // The scene is loaded once; HALT then does nothing until this object is gone.
                Application.LoadLevel( "GameOver" );
                deadPhase = DEAD_PHASE.HALT;
                break;

            case DEAD_PHASE.HALT:
                break;
            }
        }

        /// <summary>
        /// ヒットチェック
        /// </summary>
        void hitCheck()
        {
            // Each of the five probes checks every collider at its point and messages only the
            // first one tagged Block or BlockStatic. A block under both ground probes therefore
            // receives Foot twice in the same frame.
            Collider2D[] collider2Ds = Physics2D.OverlapPointAll( hitHeadL.position );
            foreach( Collider2D c2 in collider2Ds )
            {
                if( c2.tag == "Block" || c2.tag == "BlockStatic" )
                {
                    // Receivers are optional, so a block without a HeadButt handler is ignored.
                    c2.SendMessage( "HeadButt",SendMessageOptions.DontRequireReceiver );
                    break;
                }
            }

            collider2Ds = Physics2D.OverlapPointAll( hitHeadR.position );
            foreach( Collider2D c2 in collider2Ds )
            {
                if( c2.tag == "Block" || c2.tag == "BlockStatic" )
                {
                    c2.SendMessage( "HeadButt",SendMessageOptions.DontRequireReceiver );
                    break;
                }
            }

            collider2Ds = Physics2D.OverlapPointAll( hitGroundL.position );
            foreach( Collider2D c2 in collider2Ds )
            {
                if( c2.tag == "Block" || c2.tag == "BlockStatic" )
                {
                    // Ground probes send Foot to the block being stood on.
                    c2.SendMessage( "Foot",SendMessageOptions.DontRequireReceiver );
                    break;
                }
            }

            collider2Ds = Physics2D.OverlapPointAll( hitGroundR.position );
            foreach( Collider2D c2 in collider2Ds )
            {
                if( c2.tag == "Block" || c2.tag == "BlockStatic" )
                {
                    c2.SendMessage( "Foot",SendMessageOptions.DontRequireReceiver );
                    break;
                }
            }

            // The body probe sends Body to a block overlapping the player's middle.
            collider2Ds = Physics2D.OverlapPointAll( hitBody.position );
            foreach( Collider2D c2 in collider2Ds )
            {
                if( c2.tag == "Block" || c2.tag == "BlockStatic" )
                {
                    c2.SendMessage( "Body",SendMessageOptions.DontRequireReceiver );
                    break;
                }
            }
        }
    }
}
