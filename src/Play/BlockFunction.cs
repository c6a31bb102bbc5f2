/*
 * Shared block helpers. BlockProperty decodes a block's map property into a back-and-forth path
 * and can clear and restore its map cell. The static methods test for leaving the chip screen
 * area, knock a block away, and read a block's property from its name.
 */
using UnityEngine;

namespace Play
{
	public class BlockFunction {
		public class BlockProperty {
			public	Vector3		translate;
			Vector3		origin;
			GameObject	blockObject;
			int 		frames;
			public	int		dir { get; set; }
			public	int 	vel { get; set; }
			public	int 	dist { get; set; }		// 1-4, tiles
			int		counter;
			int		property;
			static	Vector2[] vectorArray = new Vector2[]{ 
				new Vector2( 0, .005f),
				new Vector2(.005f,   0),
				new Vector2( 0, -.005f),
				new Vector2(-.005f,   0)
			};
			Vector3 vector;
			bool	revers;
			int		map_x;
			int		map_y;
			short	map_no;
		
			
			/// <summary>
			/// Properties from 273 up are rebased, and lower ones become 0. Then dist = p % 4 + 1,
			/// dir = (p % 16) / 4 and vel = p / 16 + 1; e.g. p = 22 gives dir 1 (right), vel 2,
			/// dist 3 and frames 3 * 96 / 2 + 36 = 180.
			/// </summary>
			public BlockProperty( GameObject obj ){
				blockObject = obj;
				int	s = int.Parse(blockObject.name);
				map_x = s & 65535;
				map_y = ( s >> 16 ) & 65535;
				property = SceneController.getProparties(map_x, map_y);
				if( property >= 273 ){
					property -= 273;
				}else{
					property = 0;
				}
				dir = ( property % 16 ) / 4;
				vector = vectorArray[dir];
				vel = property / 16;
				vel += 1;
				vector *= vel;
				dist = property % 4;
				dist += 1;
				frames = dist * 48 * 2;
				frames /= vel;
				frames += 36;
				origin = obj.transform.position;
			}
			
			public Vector3 getTranslate () {
				return getTranslateBase(Globals.counter);
			}
			
			public Vector3 getTranslateLocal () {
				return getTranslateBase (counter++);
			}

			/// <summary>
			/// Splits a 2 * frames cycle into an outgoing half and a return half, each holding
			/// still for its last 36 frames. It returns the offset from the current position to
			/// that path point, so translating by it lands on the path.
			/// </summary>
			public Vector3 getTranslateBase (int counter) {
				int	frames = counter % ( this.frames * 2 );
				if( frames >= this.frames ){
					frames = this.frames * 2 - frames - 36;
					if( frames < 0){
						frames = 0;
					}
					revers = true;
				}else{
					if ( frames > this.frames - 36 ) {
				    	frames = this.frames - 36;
					}
				    revers = false;
				}
				translate = origin + frames * vector - blockObject.transform.position;
		    	return translate;
			}

			public bool isReverse () {
		    	return revers;
			}

			public Vector3 getVector () {
				return vector;
			}
		
			public void saveObject () {
				map_no = SceneController.getMapNo(map_x, map_y);
				SceneController.setMapNo(0, map_x, map_y);
				SceneController.setMapObj(null, map_x, map_y);
			}
		
			public void restoreObject () {
				SceneController.setMapNo(map_no, map_x, map_y);
			}
		}
	
		/// <summary>
		/// Allows a 0.1 margin beyond each side of ChipScreenRect.
		/// </summary>
		public static bool isOuterScreen (Vector2 pos) {
			if( pos.x < Globals.ChipScreenRect.xMin - 0.1f ){
				return true;
			}
			if( pos.x > Globals.ChipScreenRect.xMax + 0.1f ){
				return true;
			}
			if( pos.y < Globals.ChipScreenRect.yMin - 0.1f ){
				return true;
			}
			if( pos.y > Globals.ChipScreenRect.yMax + 0.1f ){
				return true;
			}
			return false;
		}
		
		public static void killingMeSoftly (GameObject obj) {
			if( Globals.playerInvincibleTime == 0 ){
			    if( Globals.buttonJOn && !Globals.inputDisable ) {
			        Globals.playerForce = new Vector2(0, 400);
			    } else {
			        Globals.playerForce = new Vector2(0, 200);
			    }
			}
			Globals.playerObject.rigidbody2D.velocity = Vector3.zero;
			obj.GetComponent<Collider2D>().enabled = false;
			obj.rigidbody2D.gravityScale = 1;
			PlayerController.createEffectSmokeM();

            SoundManager.Instance.PlaySE(1);
		}
		
		/// <summary>
		/// Values below 273 come back unchanged, unlike the constructor, which zeroes them.
		/// </summary>
		public static int getPropertyByName (string name) {
			int	s = int.Parse(name);
			s = SceneController.getProparties(s & 65535, (s >> 16) & 65535);
			return s < 273 ? s : s - 273;
		}
	}
}
