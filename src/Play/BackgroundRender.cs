/*
 * Captures one rendered frame into Interface.textureSS. Awake points the camera at a screen-sized
 * render texture and destroys the previous capture. OnPostRender waits for the frame to end,
 * copies the pixels out, and then deactivates the object.
 */
using UnityEngine;
using System.Collections;

namespace Play
{
	public class BackgroundRender : MonoBehaviour {
	
		RenderTexture texture;
		
		void Awake () {
			texture = new RenderTexture(Screen.width, Screen.height, 24);
			texture.enableRandomWrite = false;
			camera.targetTexture = texture;
			if( Interface.textureSS != null ){
				DestroyImmediate(Interface.textureSS);
			}
		}
		
		IEnumerator OnPostRender () {
			camera.targetTexture = null;
			yield return new WaitForEndOfFrame();
			// The active target is saved so it can be restored after ReadPixels.
			RenderTexture currentActiveRT = RenderTexture.active;
			RenderTexture.active = texture;
			Interface.textureSS = new Texture2D (texture.width, texture.height, TextureFormat.RGB24, false, false);
			Interface.textureSS.ReadPixels (new Rect(0, 0, texture.width, texture.height), 0, 0);
			Interface.textureSS.Apply();
			RenderTexture.active = currentActiveRT;
			Destroy(texture);
			
			gameObject.SetActive(false);
		}
	}
}
