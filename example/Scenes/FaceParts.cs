// The host's part: the face pictures' objects of the "play" scene. The object "FaceMaterial" (FaceMaterial with
// its three face materials, shader properties _SubTex and _Threshold, and the default face) that ApplyFace finds
// by name, ApplyFace on the face sprites of the player's model and the enemies, and ApplyPlayerColor on the
// player's body sprite.
using UnityEngine;

public static class FaceParts {
	/// <summary>The scene object "FaceMaterial"; build it with the play scene.</summary>
	public static GameObject BuildFaceMaterial() {
		GameObject go = new GameObject("FaceMaterial");
		FaceMaterial faces = go.AddComponent<FaceMaterial>();
		faces.PlayerAFaceMaterial = FaceShadow("PlayerAFace");
		faces.EnemyAFaceMaterial = FaceShadow("EnemyAFace");
		faces.EnemyBFaceMaterial = FaceShadow("EnemyBFace");
		faces.defaultFaceTexture = Resources.Load<Texture2D>("PlayerFace");
		return go;
	}

	/// <summary>ApplyFace of that type on target, the face's sprite (a SpriteRenderer is added if it has none).</summary>
	public static ApplyFace AddApplyFace(GameObject target, ApplyFace.FaceType type) {
		if (target.GetComponent<SpriteRenderer>() == null) target.AddComponent<SpriteRenderer>();
		ApplyFace face = target.AddComponent<ApplyFace>();
		face.type = type;
		return face;
	}

	/// <summary>ApplyPlayerColor on the player's body sprite (a SpriteRenderer is added if it has none).</summary>
	public static ApplyPlayerColor AddPlayerColor(GameObject body) {
		if (body.GetComponent<SpriteRenderer>() == null) body.AddComponent<SpriteRenderer>();
		return body.AddComponent<ApplyPlayerColor>();
	}

	static Material FaceShadow(string name) {
		Material m = new Material(Shader.Find("Sprites/Default"));
		m.name = name;
		return m;
	}
}
