using UnityEngine;

public class SortingLayer : MonoBehaviour {

	

	// Use this for initialization
	void Start () {
		particleSystem.renderer.sortingLayerName = "Bg";
		particleSystem.renderer.sortingOrder = 2;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
