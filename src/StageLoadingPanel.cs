/*
 * Sets a title and brings the panel into view by moving it to the local origin through UIPlace.
 */
using UnityEngine;
using UnityEngine.UI;
public class StageLoadingPanel : MonoBehaviour {
	public GameObject CenterText;
	public Text TitleText;

	public void Show(string title)
	{
		TitleText.text = title;
		gameObject.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
