using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds sprites by name inside a Resources sheet or folder. All sprites of a resource name are
/// loaded once and kept in a static cache for the rest of the run. Returns null when no sprite has
/// that name, and with duplicate names the first one wins.
/// </summary>
public class SpriteMaster : MonoBehaviour {

	static Dictionary<string, Sprite[]> SpriteHolder = null;
	public static Sprite GetSprite(string resourceName, string spriteName){
		if(SpriteHolder == null){
			SpriteHolder = new Dictionary<string, Sprite[]>();
		}

		Sprite[] sprites;
		if(SpriteHolder.ContainsKey(resourceName)){
			sprites = SpriteHolder[resourceName];
		}else{
			sprites = Resources.LoadAll<Sprite>(resourceName);
			if(sprites == null)return null; 
			SpriteHolder.Add(resourceName, sprites);
		}

		var sprite = System.Array.Find(sprites, (candidate) =>
	       {
			return candidate.name == spriteName;
		});

		return sprite;
	}

	void Start () { }
	void Update () { }
	
}
