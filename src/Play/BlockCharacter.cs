/*
 * Copies its sprite from the Character/Property_N prefab, where N is the map property looked up
 * from this object's name.
 */
using UnityEngine;

namespace Play
{
	public class BlockCharacter : MonoBehaviour {
		int property;
		void Start () {
			property = BlockFunction.getPropertyByName(gameObject.name);
			GameObject g = Resources.Load ("Character/Property_" + property) as GameObject;
			GetComponent<SpriteRenderer>().sprite = g.GetComponent<SpriteRenderer>().sprite;
		}
	}
}
