using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a stage ad banner. On start it hides the RawImage and asks the server for a stage ID under
/// StageAdKey; if one comes back, it wires the button to open that stage and downloads the banner
/// under the same key. An empty reply destroys the object.
/// </summary>
public class StageAd : MonoBehaviour {

	Texture2D tex;
	public string StageAdKey = "StageAd";
	public string StageID = string.Empty;
	static bool enabled = false;

	void Start () {
		checkAd();
	}

	void checkAd(){
		var rawImage = GetComponent<RawImage>();
		rawImage.color = new Color(0,0,0,0);

		if(tex == null){
			Compo.ApiClient.API_KeyValue(StageAdKey, response =>{
				if(response != string.Empty){
					StageID = response;

					var button = this.gameObject.GetComponent<Button>();
					button.onClick.AddListener(()=>{
						Compo.EventHandler.OnClickStageAdButton(StageID);
					});

					StartCoroutine(Compo.ApiClient.GET_BINARY(StageAdKey, image =>{
						tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
						tex.LoadImage(image);
						rawImage.texture = tex;
						rawImage.color = Color.white;
						// Static, so this flag is shared by every StageAd once any banner has
						// loaded.
						enabled = true;
					}));
				}else{
					Destroy(this.gameObject);
				}
			});
		}else{
			rawImage.texture = tex;
			rawImage.color = Color.white;
		}
	}
}
