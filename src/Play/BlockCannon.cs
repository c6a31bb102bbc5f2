/*
 * Cannon whose aim and launch speed come from its map property; a Player touch hands the launch
 * point and velocity over through Globals. Start clears its map cell, and Update restores it and
 * destroys the object after it leaves the chip screen area.
 */
using UnityEngine;

namespace Play
{
	public class BlockCannon : MonoBehaviour {
		static	 float[] degreeTable = new float[]{ 60, 30, -30, -60 };
		static	 float[] speedTable = new float[]{ 0.89f * 10 * 100, 1.51f * 10 * 100 };								// px/s
		float rotate;
		float force;
		Transform	cannon;
		Transform	_transform;
		BlockFunction.BlockProperty	block;
		int		life_time;
		int		time;

		void Awake () {
			_transform = transform;
			time = life_time = 1;
		}
		
		// Use this for initialization
		void Start () {
			block = new BlockFunction.BlockProperty(gameObject);
			block.saveObject();
			// Properties below 68 clamp to 0; e.g. 73 gives setting 5, so angle 30 (5 % 4 = 1) and
			// the faster speed (5 / 4 % 2 = 1).
			int	setting = BlockFunction.getPropertyByName (gameObject.name) - 68;
			if( setting < 0 ){
				setting = 0;
			}
			rotate = degreeTable [setting % 4];
			force = speedTable[setting / 4 % 2];

			this.cannon = gameObject.transform.FindChild ("Cannon").gameObject.transform;
			this.cannon.rotation = Quaternion.AngleAxis (rotate, Vector3.forward);
		}
		
		void Update () {
		    if( BlockFunction.isOuterScreen(_transform.position) ){
				if( --time == 0 ){
					block.restoreObject();
					Destroy(gameObject);
				}
			}else{
				time = life_time;
			}
		}

		void OnTriggerEnter2D (Collider2D other) {
		    if (other.name != "Player" || Globals.playerIsCannon ){
			  	return;
			}
		    Globals.cannonPosition = this.cannon.position;
		    // Adding a quarter turn makes 0 degrees point straight up, so positive angles tilt
		    // left.
		    Globals.cannonForce = new Vector3(Mathf.Cos(rotate * Mathf.Deg2Rad + Mathf.PI / 2) * force, Mathf.Sin(rotate * Mathf.Deg2Rad + Mathf.PI / 2) * force);
		    Globals.playerIsCannon = true;
		}
	}
}
