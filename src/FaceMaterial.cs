/*
 * Loads face pictures at startup from file paths held in Shared and puts them into the _SubTex
 * slot of three materials. If the player's file is missing, its material uses the
 * inspector-assigned default texture instead. Each enemy material gets _Threshold 0.5 when its
 * picture loads and 1.0 when it does not. ApplyFace reads these materials from the scene object
 * named FaceMaterial.
 */
using UnityEngine;

//シーン内に表示する表情の参照(シャドウの場合)

using System.IO;

public class FaceMaterial : MonoBehaviour {
	
	//シャドウ表現の、各表情に使用するマテリアルを参照する変数
	public Material PlayerAFaceMaterial;
	public Material EnemyAFaceMaterial;
	public Material EnemyBFaceMaterial;
	
	public Texture2D defaultFaceTexture;

	// Use this for initialization
	void Start () {
		// 選択した画像を設定
		Texture2D playerFace = LoadTexture( Shared.PlayerFacePicturePath );
		// A UnityEngine.Object reference converts to false when it is null, so a missing file
		// takes the else branch.
		if( playerFace )
			PlayerAFaceMaterial.SetTexture("_SubTex", LoadTexture( Shared.PlayerFacePicturePath ));
		else
			PlayerAFaceMaterial.SetTexture("_SubTex", defaultFaceTexture );
		
		Texture2D enemyAFace = LoadTexture( Shared.EnemyFacePicturePathA );
		if( enemyAFace ){
						EnemyAFaceMaterial.SetTexture ("_SubTex", enemyAFace);
						EnemyAFaceMaterial.SetFloat ("_Threshold", 0.5f);
		}else{
						EnemyAFaceMaterial.SetFloat ("_Threshold", 1.0f);
				}
		
		EnemyBFaceMaterial.SetTexture("_SubTex", LoadTexture( Shared.EnemyFacePicturePathB ));
		Texture2D enemyBFace = LoadTexture( Shared.EnemyFacePicturePathB );
		if( enemyBFace ){
			EnemyBFaceMaterial.SetTexture ("_SubTex", enemyBFace);
			EnemyBFaceMaterial.SetFloat ("_Threshold", 0.5f);
		}else{
			EnemyBFaceMaterial.SetFloat ("_Threshold", 1.0f);
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Returns null when no file exists at the path. Otherwise it reads the whole file into a byte
	/// array, and LoadImage decodes it and resizes the 0x0 texture to the image's size.
	/// </summary>
	Texture2D LoadTexture(string path_)
	{
		if( ! System.IO.File.Exists(path_) ) return null;
		
		FileStream fileStream = 
			new FileStream( path_, System.IO.FileMode.Open, FileAccess.Read );
		BinaryReader bin = new BinaryReader( fileStream);
		byte[] img = bin.ReadBytes( (int)bin.BaseStream.Length );
		bin.Close();
		
		Texture2D texture  = new Texture2D(0,0);
		texture.LoadImage( img );
		
		return texture;
	}
}
