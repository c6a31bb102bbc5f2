/*
 * Turns input into Globals button flags for left, right and jump. On means held, and Hit means
 * pressed this frame. On Android and iOS every flag is cleared each frame and then rebuilt from
 * touches in the lower part of the viewport, split by horizontal position. On other platforms the
 * arrow keys and Space drive the flags.
 */
using UnityEngine;

namespace Play
{
	public class VRPadController : MonoBehaviour
	{
		const float UNDER_ENABLE = 0.4f;
		const float UNDER_JUMP = 0.5f;
		float UNDER_LEFT = 0.18f;
		float UNDER_RIGHT = 0.5f;			

		void Update ()
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Because the flags are cleared each frame, an On flag lasts only while a touch in
				// its zone is Began, Moved or Stationary. A Hit flag lasts only for the Began
				// frame.
				init();

				if (Input.touchCount > 0)
				{
					for (int i=0; i<Input.touchCount; ++i)
					{
						// (0, 1) -> (0, Width, 0, Height) に変換
						Vector3 touch = Camera.main.ScreenToViewportPoint(Input.GetTouch(i).position);

						{
							// Viewport y is 0 at the bottom of the screen, so only touches in the
							// lower 40% count.
							if (touch.y > UNDER_ENABLE)
							{
								continue;
							}

							// タッチの状態を取得
							TouchPhase phase = Input.GetTouch(i).phase;
							
							if (phase == TouchPhase.Began) // タッチした時
							{
								CheckButtonDown(touch);
							}
							else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) // はじいた、置いてある
							{
								CheckButtonMove(touch);
							}
							else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
							{
								CheckButtonUp(touch);
							}
						}
					}
				}
			}
			else
			{
				// Android or iOSでない場合は keyboard 操作
				
				if (Input.GetKey(KeyCode.RightArrow))
				{
					// Hit is true only if the key was not held last frame. The first frame of a
					// press gives Hit true and On true; the frames after it give Hit false and On
					// true.
					Globals.buttonRHit = !Globals.buttonROn;
					Globals.buttonROn = true;
				}
				else
				{
					Globals.buttonRHit = false;
					Globals.buttonROn = false;
				}
				
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					Globals.buttonLHit = !Globals.buttonLOn;
					Globals.buttonLOn = true;
				}
				else
				{
					Globals.buttonLHit = false;
					Globals.buttonLOn = false;
				}
				
				if (Input.GetKey(KeyCode.Space))
				{
					Globals.buttonJHit = !Globals.buttonJOn;
					Globals.buttonJOn = true;
				}
				else
				{
					Globals.buttonJHit = false;
					Globals.buttonJOn = false;
				}
			}
		}

		// 初期化
		void init()
		{
			Globals.buttonLHit = false;
			Globals.buttonRHit = false;
			Globals.buttonJHit = false;
			Globals.buttonLOn = false;
			Globals.buttonROn = false;
			Globals.buttonJOn = false;
		}

		// 指を押したとき
		void CheckButtonDown(Vector3 touch)
		{
			// Zones by viewport x: below 0.18 is left, from 0.18 to 0.5 is right, and 0.5 and
			// above is jump. For example, x 0.3 presses right.
			if (touch.x < this.UNDER_LEFT)
			{
				Globals.buttonLHit = true;
				Globals.buttonLOn = true;
			}
			else if (touch.x < this.UNDER_RIGHT)
			{
				Globals.buttonRHit = true;
				Globals.buttonROn = true;
			}
			else if (touch.x >= UNDER_JUMP)
			{
				Globals.buttonJHit = true;
				Globals.buttonJOn = true;
			}
		}
		
		// 指が動いたとき(タッチしたままのとき)
		void CheckButtonMove(Vector3 touch)
		{
			// 押しっぱなし
			if (touch.x < this.UNDER_LEFT)
			{
				// Moving or holding sets only On, so sliding into a zone counts as held but not as
				// a new press.
				Globals.buttonLOn = true;
			}
			else if (touch.x < this.UNDER_RIGHT)
			{
				Globals.buttonROn = true;
			}
			else if (touch.x >= UNDER_JUMP)
			{
				Globals.buttonJOn = true;
			}
		}

		// 指を離したとき
		void CheckButtonUp(Vector3 touch)
		{
			if (touch.x < this.UNDER_LEFT)
			{
				Globals.buttonLOn = false;
			}
			else if (touch.x < this.UNDER_RIGHT)
			{
				Globals.buttonROn = false;
			}
			else if (touch.x >= UNDER_JUMP)
			{
				Globals.buttonJOn = false;
			}
		}
	}
}
