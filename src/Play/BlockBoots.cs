/*
 * Boots pickup that cycles its sprites. On Player contact it sets the boots flag, spawns the
 * pickup effect and sound, and asks SceneController to remove its chip by this object's name.
 */
using UnityEngine;

namespace Play
{
	public class BlockBoots : MonoBehaviour {
		[SerializeField] Sprite[] animated_sprite;
		Transform	_transform;
		int	anime_count;
		int	anime_prev;
		SpriteRenderer	sr;
	
		// Use this for initialization
		void Awake () {
			_transform = transform;
			anime_count = animated_sprite.Length;
			sr = GetComponent<SpriteRenderer>();
		}
	
		// Update is called once per frame
		void Update () {
		    // Shifting by 3 changes the frame every 8 counter ticks.
		    int	anime_no = (Globals.counter >> 3) % anime_count;
			if( anime_no != anime_prev ){
				sr.sprite = animated_sprite[anime_no];
				anime_prev = anime_no;
			}
		}

		void OnTriggerEnter2D(Collider2D other){
			if( other.name == "Player" ){
				Globals.playerIsBoots = true;
				PlayerController.createEffectItemGet(_transform.position);
                SoundManager.Instance.PlaySE(21);
				GameObject.Find("SceneController").SendMessage("removeChipByName", name);
			}
		}
	}
}
