/*
 * Goal block. On Player contact it freezes the player, marks the stage cleared, and 108 frames
 * later captures a screenshot and loads the clear scene. Start clears its map cell, and the cell
 * is restored when the block leaves the screen.
 */
using UnityEngine;

namespace Play
{
	public class BlockFinish : MonoBehaviour {
		BlockFunction.BlockProperty	block;
		Transform	_transform;
		Vector3		adjust;
		int			life_time;
		int			time;
		int			eventTime;
		bool		exit;

		void Awake () {
			_transform = transform;
			adjust = new Vector3(0.24f, -0.48f, 0);
			_transform.position += adjust;
			time = life_time = 1;
		}
		
		// Use this for initialization
		void Start () {
			block = new BlockFunction.BlockProperty(gameObject);
			block.saveObject();
		}
		
		// Update is called once per frame
		void Update () {
		    // Subtracting adjust tests the tile's own position rather than the shifted sprite.
		    if( BlockFunction.isOuterScreen(_transform.position - adjust) ){
				if( --time == 0 ){
					block.restoreObject();
					Destroy(gameObject);
				}
			}else{
				time = life_time;
			}
			if( eventTime != 0 && --eventTime == 0 ){
				// BackgroundRender captures this frame into Interface.textureSS.
				Instantiate(Resources.Load("BackgroundRender"));
                SoundManager.Instance.StopBGM();
				Application.LoadLevel(Interface.sceneClear);
			}
		}

		void OnTriggerEnter2D(Collider2D other){
			if(other.name == "Player" && !exit){
				exit = true;
				eventTime = 108;
				Interface.clear = true;
				Globals.playerObject.rigidbody2D.Sleep();
				Globals.playerIsExit = true;
				HDU.pauseButtons();
				Instantiate(Resources.Load("Effect/EffectBalloonGoal"));
				SoundManager.Instance.PlaySE((int)SoundManager.DataSE.clear);
			}
		}
	}
}
