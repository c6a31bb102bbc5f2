using UnityEngine;


public class ShowExercise : MonoBehaviour {
	
	public GameObject excPrefab;
	
	// Use this for initialization
	void Start () {
		GameObject cameraObject = GameObject.Find("PlayerCamera");
		
		if(!GameObject.Find(excPrefab.name + "(Clone)"))
		{
			GameObject exc = (GameObject)Instantiate(excPrefab, transform.position, this.transform.rotation);
			exc.transform.parent = cameraObject.transform;
			Destroy(this.gameObject, 0.5f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
