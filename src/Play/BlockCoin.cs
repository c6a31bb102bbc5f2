/*
 * Coin that animates every 8 counter ticks and destroys itself at Start if its name is already
 * flagged. On Player contact it flags itself, increments and displays the coin total, plays its
 * effect and sound, and removes its map chip.
 */
using UnityEngine;

namespace Play
{
	public class BlockCoin : MonoBehaviour {
		[SerializeField] Sprite[] animated_sprite;
		Transform	_transform;
		int		anime_count;
		int		anime_prev;
		SpriteRenderer _spriteRenderer;
		
		void Awake () {
			_transform = transform;
			anime_count = animated_sprite.Length;
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}
		
		void Start () {
			if(Interface.isFlag(name)) {
				Destroy (gameObject);
			}
		}
		
		void Update () {
			int	anime_no = (Globals.counter >> 3) % anime_count;
			if (anime_no != anime_prev) {
				_spriteRenderer.sprite = animated_sprite[anime_no];
				anime_prev = anime_no;
			}
		}
		
		void OnTriggerEnter2D(Collider2D other){
			if(other.name == "Player") {
				Interface.setFlag(name);
				Interface.coin++;
				HDU.setTextCoin(Interface.coin);
				PlayerController.createEffectItemGet(_transform.position);
				SoundManager.Instance.PlaySE(19);
				GameObject.Find("SceneController").SendMessage("removeChipByName", name);
			}
		}
	}
}
