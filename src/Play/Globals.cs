/*
 * The play scene's shared state: the player's state and position as PlayerController publishes it,
 * the pad's buttons, the forces blocks hand to the player, warp and cannon hand-over, the map's
 * limits and the frame counter kept by SceneController.
 */
using UnityEngine;

namespace Play
{
	public static class Globals
	{
		// map and view (SceneController)
		public	static	int			counter;
		public	static	float		RightLimit;
		public	static	float		TopLimit;
		public	static	Rect		CameraRect = new Rect(0, 0, 1, 1);
		public	static	Rect		ChipScreenRect;
		public	static	Vector2		startPoint = new Vector2(-1, -1);	// cell of the checkpoint touched, x < 0: none
		public	static	Vector2[]	warpPoint = new Vector2[5];
		public	static	Vector2		jumpPoint;
		public	static	bool		doneCameraCatchUp;

		// pad
		public	static	bool		buttonROn;
		public	static	bool		buttonRHit;
		public	static	bool		buttonLOn;
		public	static	bool		buttonLHit;
		public	static	bool		buttonJOn;
		public	static	bool		buttonJHit;
		public	static	bool		inputDisable;

		// player
		public	static	GameObject		playerObject;
		public	static	Transform		playerTransform;
		public	static	BoxCollider2D	playerCollider;
		public	static	Vector2		playerForce;
		public	static	Vector2		playerVelocity;
		public	static	Vector3		playerTranslate;
		public	static	float		playerPositionX;
		public	static	float		playerPositionY;
		public	static	float		playerVelocityX;
		public	static	float		playerVelocityY;
		public	static	float		playerHeadY;
		public	static	float		playerFootY;
		public	static	bool		playerFaceRight = true;
		public	static	bool		playerIsDead;
		public	static	bool		playerIsBurn;
		public	static	bool		playerIsHalt;
		public	static	bool		playerIsWarp;
		public	static	bool		playerIsCannon;
		public	static	bool		playerIsSwim;
		public	static	bool		playerIsBoots;
		public	static	bool		playerIsExit;
		public	static	bool		playerIsIce;
		public	static	int			playerInvincibleTime;
		public	static	int			playerJumpTimes;

		// warp and cannon
		public	static	Vector3		warpPosition;
		public	static	bool		warpShortCut;
		public	static	int			warpPointNo;
		public	static	Vector3		cannonPosition;
		public	static	Vector3		cannonForce;
	}
}
