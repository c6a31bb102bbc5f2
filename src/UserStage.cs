/*
 * Manages the player's ten stage slots on disk, each a numbered folder under user_stage holding
 * map.bytes, thumbnail.png and meta.xml. Initiate seeds every slot from the bundled small-stage
 * assets, and InitiateStageMeta writes a fresh meta file. The load and save methods read and write
 * that meta through SerializeUtils. CurrentSlot holds the slot last shown by StageDetailPanel.
 */
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.UI;

public class UserStage : MonoBehaviour {


	public static int MaxUserStages = 10;

	// 選択されているスロット
	public static int CurrentSlot = 0;

	public static string UserStagePathBase = Application.persistentDataPath + "/user_stage";


	private static string DefaultBGID = "Stage1";

	public static void Initiate(string persistentDataPath = "")
	{
		// Seeding runs only when the base folder is missing; if the folder exists, missing slot
		// folders or files are not recreated.
		if (!Directory.Exists(UserStagePathBase))
		{
			// ステージセーブ場所を初期化
			Directory.CreateDirectory(UserStagePathBase);

			// マイステージスロットを最大数だけ初期化
			for (int i = 0; i < MaxUserStages; i++)
			{
				string userStage = UserStagePathBase + "/" + i.ToString();
				Directory.CreateDirectory(userStage);

				// マイステージのデフォルトデータを生成する
				// マップデータのコピーを作成する
				// S
				{
					var source = Resources.Load<TextAsset>(Shared.StageSize.STAGE_S.ToString());
					File.WriteAllBytes(GetUserStageFilePath(i), source.bytes);


					var texture = Resources.Load<Texture2D>(Shared.StageSize.STAGE_S.ToString());
					// The bundled texture is written as PNG so that StageDetailPanel can read it
					// back with LoadImage.
					File.WriteAllBytes(GetUserStageThumbnailFilePath(i), texture.EncodeToPNG());


					// メタ情報を作成する
					InitiateStageMeta(i, Shared.StageSize.STAGE_S);
				}
			}
		}
	}

	public static void InitiateStageMeta(int slot,Shared.StageSize stageSize)
	{
		// StageIDは保存し再利用する
		var fromFile = LoadUserStageMeta(slot);		//ファイルから
		// Only StageID survives a reset; a slot without a meta file gets an empty ID.
		var stage = new StageMetaItem();
		if (fromFile != null)
		{
			stage.StageID = fromFile.StageID;				// ファイルが存在したら再利用する
		}

		stage.BGID = DefaultBGID;
		stage.StageSize = stageSize.ToString();
		stage.StageName = string.Empty;

		stage.EDITOR_BASE_X = 0;
		// The editor base Y depends on size: 2 for small, 27 for medium and 57 for large, while X
		// is always 0. Any other size leaves Y at 0.
		switch(stageSize)
		{
			case Shared.StageSize.STAGE_S:
				stage.EDITOR_BASE_Y = 2;
				break;
			case Shared.StageSize.STAGE_M:
				stage.EDITOR_BASE_Y = 27;
				break;
			case Shared.StageSize.STAGE_L:
				stage.EDITOR_BASE_Y = 57;
				break;
		}

		SaveUserStageMeta(slot, stage);
	}






	public static string GetUserStageFilePath(int slot)
	{
		// E.g. slot 3 gives user_stage/3/map.bytes under the persistent data path.
		return UserStagePathBase + "/" + slot.ToString() + "/map.bytes";
	}
	public static string GetUserStageMetaFilePath(int slot)
	{
		return UserStagePathBase + "/" + slot.ToString() + "/meta.xml";
	}
	public static string GetUserStageThumbnailFilePath(int slot)
	{
		return UserStagePathBase + "/" + slot.ToString() + "/thumbnail.png";
	}



	/// <summary>
	/// マイステージのメタ情報を返す
	/// </summary>
	/// <param name="slot">マイステージボタンのindex 0~9のな何か</param>
	/// <returns></returns>
	public static StageMetaItem LoadUserStageMeta(int slot)
	{
		// Returns null when the slot has no meta file, so callers must check before use.
		if (File.Exists(GetUserStageMetaFilePath(slot)))
		{
			return SerializeUtils.DeSerializeFromFile<StageMetaItem>(GetUserStageMetaFilePath(slot));
		}
		return null;
	}






	public static void SaveUserStageMeta(int slot, StageMetaItem item)
	{
		SerializeUtils.Serialize<StageMetaItem>(GetUserStageMetaFilePath(slot), item);
	}

	public static string UserTagToCategory(int UserTagID)
	{
		return string.Empty;
	}



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
