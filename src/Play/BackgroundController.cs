/*
 * Scrolls the background with parallax: Start loads the sprite and measures how far it, and the
 * level limits, extend past a 10.56 by 5.76 view, and LateUpdate moves the sprite a fraction of
 * the camera's travel so both extents end together.
 */
using UnityEngine;

namespace Play
{ 
	public class BackgroundController : MonoBehaviour {
		float width;
		float height;
		float offsetX;
		float offsetY;

		void Start(){
			Sprite sprite = Resources.Load<Sprite>(Interface.background);
			GetComponent<SpriteRenderer>().sprite = sprite;
			width  = Mathf.Max(sprite.textureRect.width/100  - 10.56f, 0);
			height = Mathf.Max(sprite.textureRect.height/100 - (5.76f), 0);	
			offsetX = Mathf.Max(Globals.RightLimit - 10.56f, 0);
			offsetY = Mathf.Max(Globals.TopLimit - (5.76f), 0);	
		}

		void LateUpdate () {
			float px = Camera.main.transform.position.x - (5.28f) - 0.24f;
			float py = Camera.main.transform.position.y - (2.88f) - 0.24f;
			// With width 4 and offsetX 20, a view-left of 10 puts the sprite at 10 - 2 = 8; a zero
			// offset means no parallax on that axis.
			px = offsetX != 0 ? px - px * width / offsetX  : px;
			py = offsetY != 0 ? py - py * height / offsetY : py;
			transform.position = new Vector3(px + 0.24f, py + 0.24f, 0);
		}
	}
}
