/*
 * Checkpoint that, on first Player contact, flags itself and moves the respawn point to its own
 * map cell. It then removes its chip and shows the checkpoint effect.
 */
using UnityEngine;

namespace Play
{
	public class BlockContinue : MonoBehaviour {
		bool enable;
		
		void Start () {
			if(Interface.isFlag(name)){
				Destroy(gameObject);
			}else{
				enable = true;
			}
		}		

		void OnTriggerEnter2D(Collider2D other){
			if(other.name == "Player" && enable){
				Interface.setFlag(name);
				// The name packs map x in the low 16 bits and y in the high 16.
				int	s = int.Parse(name);
				int	x = s & 65535;
				int	y = ( s >> 16 ) & 65535;
				Globals.startPoint = new Vector2(x, y);
				GameObject.Find("SceneController").SendMessage("removeChipByName", name);
				Instantiate(Resources.Load("Effect/EffectBalloonCheckPoint"));
                SoundManager.Instance.PlaySE(14);
			}
		}
	}
}
