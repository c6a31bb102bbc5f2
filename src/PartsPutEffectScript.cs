/*
 * Plays a one-shot placement effect: the object jumps up 10 units and eases back to its original y
 * over 0.2 s while its Image alpha fades from 0.8 to 0 over 0.5 s, then it destroys itself after
 * 0.7 s, once both tweens have finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsPutEffectScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void put(){
		float tmp_y = gameObject.transform.localPosition.y;
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y+10,0);
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", tmp_y, "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f, "to", 0f, "time", 0.5f, "onupdate", "partSetFade", "easetype", iTween.EaseType.linear));
		
		Destroy(gameObject, 0.7f);
	}

	void partSetFade(float val){
		gameObject.GetComponent<Image>().color = new Color(1,1,1,val);
	}

}
