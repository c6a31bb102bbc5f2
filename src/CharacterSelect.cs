/*
 * Defines a private button handler and per-frame hooks, all with empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}

	void OnClickButton(UnityEngine.UI.Button button)
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
