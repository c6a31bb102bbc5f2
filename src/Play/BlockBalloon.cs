/*
 * Balloon platform. Foot starts it moving along its BlockProperty path and hands its per-frame
 * offset to the player. When the path turns back it pops, and 12 frames later it plays a sound and
 * destroys itself.
 */
using UnityEngine;

namespace Play
{
	public class BlockBalloon : MonoBehaviour {
		Animator	_animator;
		Transform	_transform;
	
		BlockFunction.BlockProperty	property;
		bool	move;
		bool	rupture;
		int		timer;

		// Use this for initialization
		void Awake () {
			_transform = transform;
			_animator = GetComponent<Animator>();
		}
	
		// Use this for initialization
		void Start () {
			property = new BlockFunction.BlockProperty(gameObject);
		}
	
		// Update is called once per frame
		void Update () {
			if( move ){
				_transform.Translate(property.getTranslateLocal());
				if(property.isReverse()){
					_animator.SetTrigger("isBreak");
					rupture = true;
					move = false;
					timer = 12;
				}
			}
			// Zero means idle; the countdown only starts once the balloon has ruptured.
			if( timer != 0 && --timer == 0 ){
	            SoundManager.Instance.PlaySE(10);
				GameObject.Destroy(gameObject);
			}
		}

		void Foot(){
			if( !rupture ){
				Globals.playerTranslate = property.translate;
		    	move = true;
			}
		}
	}
}
