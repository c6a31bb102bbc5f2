/*
 * Sets this object's SpriteRenderer material once at startup. It finds the scene object named
 * FaceMaterial, takes its FaceMaterial component, and copies the one of its three materials that
 * matches the inspector-set type.
 */
using UnityEngine;

public class ApplyFace : MonoBehaviour {

	//使用する表情の種類を示す
	public enum FaceType {
		PlayerA,
		EnemyA,
		EnemyB,
	}
	public FaceType type;
	
	//使用する表情のマテリアルを参照する
	public FaceMaterial faceMaterial_;
	
	// Use this for initialization
	void Start () {
		
		
		
		//参照するゲームオブジェクトのファイル名を正確に書き換えてください
		GameObject go = GameObject.Find("FaceMaterial");
		faceMaterial_ = go.GetComponent<FaceMaterial>();
		
		//表情のタイプに合ったマテリアルを代入する
		switch (type) {
			
		case FaceType.PlayerA:
			this.GetComponent<SpriteRenderer>().material = faceMaterial_.PlayerAFaceMaterial;
			break;
			
		case FaceType.EnemyA:
			this.GetComponent<SpriteRenderer>().material = faceMaterial_.EnemyAFaceMaterial;
			break;
			
		case FaceType.EnemyB:
			this.GetComponent<SpriteRenderer>().material = faceMaterial_.EnemyBFaceMaterial;
			break;
			
		// Any other type value leaves the renderer's current material unchanged.
		default:
			break;	
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
