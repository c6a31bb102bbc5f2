/*
 * Global settings and file locations for stage editing and test play, kept in statics under the
 * app's persistent data folder. The current edited stage lives in three files: map bytes, a
 * thumbnail PNG and meta XML. ResetStageData rewrites the map from a size template, StartTestPlay
 * passes it to Play.Interface and loads the play scene, and PlayingStageThumbnailPath records
 * where the stage being played gets its thumbnail.
 */
using UnityEngine;
using System.IO;

public class Shared {
	public static string IPHONE_URL  = "http://";
	public static string ANDROID_URL = "http://";
	
	public static bool NetworkEnabled = true;
	public static bool BGMEnabled = true;
	
	public static string PlayerFacePicturePath = Application.persistentDataPath + "/PlayerFace.png";
	public static Color PlayerColor = new Color(1f, 0.259f, 0.42f, 1f);
	public static string EnemyFacePicturePathA = Application.persistentDataPath + "/EnemyFaceA.png";
	public static string EnemyFacePicturePathB = Application.persistentDataPath + "/EnemyFaceB.png";
	public static string CurrentStageDataPath = Application.persistentDataPath + "/CurrentStage.bytes";
	public static string CurrentStageThumbnailPath = Application.persistentDataPath + "/CurrentStage.png";
	public static string CurrentStageMetaPath = Application.persistentDataPath + "/CurrentStage.xml";
	public static string TestPlayerName = "Player/playerA/Player";
	public static string BackGroundResPath = "Stage1/Bg";
	public static bool UseStageMap = true;

	/// <summary>
	/// Holds a file path for local or cached stages or a Resources path for built-in ones;
	/// GetPlayingStageThumbnai tells them apart by substring.
	/// </summary>
	public static string PlayingStageThumbnailPath = string.Empty;

	/// <summary>
	/// The names match Resources text assets, so StageSize.STAGE_M makes ResetStageData load
	/// STAGE_M.
	/// </summary>
	public enum StageSize{
		STAGE_S,
		STAGE_M,
		STAGE_L,
	};

	public static void CopyDummyFace(){
		var image = Resources.Load<Texture2D>("PlayerFace");
		File.WriteAllBytes(PlayerFacePicturePath, image.EncodeToPNG());
		image = Resources.Load<Texture2D>("EnemyFaceA");
		File.WriteAllBytes(EnemyFacePicturePathA, image.EncodeToPNG());
		image = Resources.Load<Texture2D>("EnemyFaceB");
		File.WriteAllBytes(EnemyFacePicturePathB, image.EncodeToPNG());
	}

	public static void StartTestPlay(){
		var bytes = File.ReadAllBytes(CurrentStageDataPath);
		var hintText = new string[0];

		// PlayerPrefs.GetInt returns 0 for a missing key, so unset values start at (0,0); a
		// negative X or Y makes setMapData use its default start.
		float testStartX = PlayerPrefs.GetInt("TEST_X");
		float testStartY = PlayerPrefs.GetInt("TEST_Y");

		if(testStartX >= 0 && testStartY >= 0){
			Play.Interface.setMapData(bytes, new Vector2(testStartX,testStartY));
		}else{
			Play.Interface.setMapData(bytes);
		}

		Play.Interface.setBackground(BackGroundResPath);
		Play.Interface.setPlayer(TestPlayerName);
		Play.Interface.setHintArray(hintText);
		Play.Interface.setSceneName("editor","editor");
		Play.Interface.setStageName("Test Play");
		PlayingStageThumbnailPath = CurrentStageThumbnailPath;
		Application.LoadLevel("play");
	}

	/// <summary>
	/// Deleting the meta makes the next LoadCurrentStageMeta fall back to a new StageMetaItem.
	/// </summary>
	public static void ResetStageData(StageSize size){
		var mapData = Resources.Load<TextAsset>(size.ToString());
		File.WriteAllBytes(CurrentStageDataPath, mapData.bytes);

		if(File.Exists(CurrentStageMetaPath))
			File.Delete(CurrentStageMetaPath);
	}

	public static void SaveCurrentStageMeta(StageMetaItem item){
		SerializeUtils.Serialize<StageMetaItem>(Shared.CurrentStageMetaPath, item);
	}

	/// <summary>
	/// A missing file throws from the read and gives a fresh item here; malformed XML is caught
	/// inside DeSerialize and comes back as null instead.
	/// </summary>
	public static StageMetaItem LoadCurrentStageMeta(){
		StageMetaItem result;
		try{
			result = SerializeUtils.DeSerializeFromFile<StageMetaItem>(Shared.CurrentStageMetaPath);
		}catch(System.Exception){
			result = new StageMetaItem();
		}
		return result;
	}

	/// <summary>
	/// File paths are read into a 1×1 point-filtered texture that LoadImage resizes; any other path
	/// is loaded from Resources and may return null. A failing read is logged and the blank 1×1
	/// texture is returned.
	/// </summary>
	public static Texture2D GetPlayingStageThumbnai(){
		byte[] bytes;
		Texture2D tex2D = null;
		tex2D                = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		tex2D.filterMode     = FilterMode.Point;

		try{
			if(PlayingStageThumbnailPath.Contains(OtherUserStage.CachePath)){
				bytes = File.ReadAllBytes(PlayingStageThumbnailPath);
				tex2D.LoadImage(bytes);
			}else if(PlayingStageThumbnailPath.Contains(CurrentStageThumbnailPath)){
				bytes = File.ReadAllBytes(PlayingStageThumbnailPath);
				tex2D.LoadImage(bytes);
			}else{
				tex2D = Resources.Load<Texture2D>(PlayingStageThumbnailPath); 
			}
		}catch(System.Exception e){
			Debug.Log(e.Message);
		}

		return tex2D;
	}
}
