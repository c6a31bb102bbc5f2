/*
 * Implements a balloon that follows the main camera at a vertical offset, which a coroutine
 * animates. The balloon rises into view, holds for a while, waits as long as Interface.clear is
 * true, then keeps rising and destroys itself. LateUpdate reapplies the camera position plus the
 * current offset every frame, so the balloon stays pinned to the view.
 */
using UnityEngine;
using System.Collections;

namespace Play {
    public class EffectBalloon : MonoBehaviour {
        public int type;

        private Transform _transform;
        private Transform _cameraTransform;
        private float offsetY;
        
        void Awake() {
            _transform = transform;
        	_cameraTransform = Camera.main.transform;
        	
        	offsetY = -2.88f;
        	
        	// type is read in Awake, so it takes effect only if it is already set on the object
        	// before Awake runs.
        	if (type != 0) { // ニコニコ動画 コメントバージョン
        		_transform.localScale = new Vector2(2.00f, 2.00f);
    			_transform.rotation = Quaternion.AngleAxis(6, Vector3.forward);
            }
        }
        
        void LateUpdate() {
            _transform.position = new Vector2(_cameraTransform.position.x, _cameraTransform.position.y + offsetY);
        }

        void OnEnable() {
            // Disabling stops proc. Enabling again restarts it from its first step without
            // resetting offsetY.
            StartCoroutine("proc");
        }
        
        void OnDisable() {
            StopCoroutine("proc");
        }
        
        IEnumerator proc() {
            // フワッと表示 オフセットが徐々に増え 下から顔を出す
            for (int i = 0; i < 20; i++) {
                // Twenty steps of 0.20 move the offset from -2.88 to 1.12 relative to the camera.
                offsetY += 0.20f;
                yield return null;
            }
            
            // 表示中 しばらく何もしない
            for (int i = 0; i < 36; i++) {
                yield return null;
            }

            while (Interface.clear) {
                yield return null;
            }

            // フワッと消す オフセットが逆に徐々に増え 画面下までスーッと消える感じ
            for (int i = 0; i < 36; i++) {
                // Thirty-six steps of 0.30 add 10.8, taking the offset from 1.12 to 11.92 before
                // the object is destroyed.
                offsetY += 0.30f;
                yield return null;
            }

            Destroy(gameObject);
        }
    }
}
