using UnityEngine;

public class ApplyPlayerColor : MonoBehaviour {
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start () {
        Shared.PlayerColor = UserSetting.Instance.PlayerColor;
        gameObject.GetComponent<SpriteRenderer>().color = Shared.PlayerColor;
    }
	
	/// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update () {
	
	}
}
