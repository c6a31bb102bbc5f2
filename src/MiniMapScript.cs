/*
 * Paints a per-cell minimap into two textures: a base layer shown on this object's Image and an
 * overlay shown on the blink object's Image, each colored by part number. initMiniMap must run
 * first, since it creates both textures that every other method writes; single-cell edits go
 * through setMiniMapBlock, full refreshes through redrawMiniMap, and saveMiniMap writes only the
 * base layer as a PNG thumbnail.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class MiniMapScript : MonoBehaviour {
	[SerializeField] Texture2D miniMapColor;
	[SerializeField] GameObject mapDataObj;
	[SerializeField] GameObject miniMapBlinkObj;
	Texture2D map_texture;
	Texture2D map_texture_blink;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void initMiniMap(int width, int height){
		// The final true makes the texture linear; Point filtering and Clamp keep each map cell a
		// hard-edged pixel.
		map_texture = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
		map_texture.filterMode = FilterMode.Point;
		map_texture.wrapMode = TextureWrapMode.Clamp;

		map_texture_blink = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
		map_texture_blink.filterMode = FilterMode.Point;
		map_texture_blink.wrapMode = TextureWrapMode.Clamp;

		Color clTrans = new Color(0,0,0,0);
		for(int y=0; y<map_texture.height; y++){
			for(int x=0; x<map_texture.width; x++){
				map_texture.SetPixel(x,y,clTrans);
				map_texture_blink.SetPixel(x,y,clTrans);
			}
		}
		map_texture.Apply();
		map_texture_blink.Apply();

		gameObject.GetComponent<Image>().sprite = Sprite.Create(map_texture, new Rect(0,0,width,height), Vector2.zero);
		miniMapBlinkObj.GetComponent<Image>().sprite = Sprite.Create(map_texture_blink, new Rect(0,0,width,height), Vector2.zero);

		redrawMiniMap();
	}

	void psetTexture(int x, int y, int partsNo){
		// Base color comes from column partsNo of the palette texture's bottom row; the cases
		// below override it or set the overlay color, which otherwise stays fully transparent.
		Color colorOut = miniMapColor.GetPixel(partsNo,0);
		Color colorBlink = new Color(0,0,0,0);
		switch(partsNo){
		case 500 :
		case 501 :
		case 502 :
		case 503 :
		case 504 : 
			colorOut = new Color(0.5f,0,0,1);
			break;
		case 104 :
		case 105 :
		case 106 :
		case 107 :
		case 108 :
		case 109 :
		case 110 :
		case 111 :
		case 112 :
		case 113 :
		case 1 :
		case 2 :
		case 3 :
		case 4 :
		case 5 :
		case 6 :
		case 7 :
		case 8 :
			colorBlink = new Color(1,1,1,1);
			break;
		case 505 :
			colorOut = new Color(1,0.5f,0.5f,1);
			colorBlink = new Color(1,1,1,1);
			break;
		default :
			// Parts 256 to 499 get a half-transparent black overlay instead of the white one.
			if(partsNo >= 256 && partsNo < 500){
				colorBlink = new Color(0, 0, 0, 0.5f);
			}
			break;
		}
			
		map_texture.SetPixel(x,y,colorOut);
		map_texture_blink.SetPixel(x,y,colorBlink);
	}

	public void setMiniMapBlock(int x, int y, int partsNo){
		psetTexture(x, y, partsNo);
		// Uploads after a single pixel, while redrawMiniMap uploads once after writing every
		// pixel.
		map_texture.Apply();
		map_texture_blink.Apply();
	}

	public void redrawMiniMap(){
		for(int y=0; y<map_texture.height; y++){
			for(int x=0; x<map_texture.width; x++){
				psetTexture(x, y, mapDataObj.GetComponent<MapDataScript>().getMapData(x,y));
			}
		}
		map_texture.Apply();
		map_texture_blink.Apply();
	}

	public void saveMiniMap(){
		byte[] bytes = map_texture.EncodeToPNG();
		File.WriteAllBytes(Shared.CurrentStageThumbnailPath, bytes);
	}
}
