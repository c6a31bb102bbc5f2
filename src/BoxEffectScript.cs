/*
 * Grows the object to twice the given scale in x and y over 0.5 s (scale 1.5 gives 3x3) and
 * destroys it at 0.7 s, after the tween has ended.
 */
using UnityEngine;

public class BoxEffectScript : MonoBehaviour {

    public BoxEffectScript() { }

    // Use this for initialization
    void Start () {
    }

    void OnEnable(){
    }

    public void effectStart(float scale) {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(2f*scale, 2f*scale, 1f), "time", 0.5, "easetype", iTween.EaseType.easeOutQuad));
        Destroy(gameObject, 0.7f);
    }
	
	// Update is called once per frame
	void Update () {
	}
}
