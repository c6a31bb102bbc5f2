using UnityEngine;

public class DialogTransmitting : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Show()
    {
        gameObject.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
    }
	public void Hide()
	{
		gameObject.GetComponent<UIPlace>().Return();
	}
}
