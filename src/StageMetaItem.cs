/*
 * Holds one stage's descriptive data and counters. It is filled either from a JSON record or field
 * by field, and UserStage saves it to each slot's meta file and loads it back.
 */
using Boomlagoon.JSON;

/// <summary>
/// DBに保存される情報はStageDataとStageMetaItem
/// </summary>
public class StageMetaItem
{
	// ステージの識別文字列
	public string StageID = string.Empty;

	// ステージの作成者のUserID
	public string UserID = string.Empty;

	// ステージの作成者が命名したステージ名
	public string StageName = string.Empty;

	// ステージのサイズ(stage_l,stage_m,stage_sのどれか)
	public string StageSize = string.Empty;

	// 背景の種類
	public string BGID = string.Empty;
	public string OfficialTagID = string.Empty;
	/// <summary>
	/// The default "1" selects the beginner category key in StageDetailPanel.SetStageInfo.
	/// </summary>
	public string UserTagID = "1";
	public string StatisticalTagID = string.Empty;
	public string GoodCountUpdateTime = string.Empty;
	public string StageUpdateTime = string.Empty;
	public string PostTime = string.Empty;

	public string StageData = string.Empty;


	public int StarCount = 0;
	public int GoodCount = 0;
	public int PlayCount = 0;
	public int DownloadCount = 0;
	public int ClearCount = 0;
	public int IsPublic = 0;

	public int EDITOR_BASE_X = 0;
	public int EDITOR_BASE_Y = 0;

	/// <summary>
	/// Sets only the ID and background; every other field keeps its default.
	/// </summary>
	public void SetAsPreset(string stageId, string bgId)
	{
		this.StageID = stageId;
		this.BGID = bgId;
	}


	/// <summary>
	/// Counters arrive as strings and go through int.Parse, so a non-numeric value throws
	/// FormatException. Fields not read here, such as StageData, the times and the editor base,
	/// keep their previous values.
	/// </summary>
	public void LoadFromJSONObject(JSONObject record)
	{
		StageID = record.GetString("StageID");
		UserID = record.GetString("UserID");

		StageName = record.GetString("StageName");
		StageSize = record.GetString("StageSize");
		BGID = record.GetString("BGID");
		StarCount = int.Parse(record.GetString("StarCount"));
		OfficialTagID = record.GetString("OfficialTagID");
		UserTagID = record.GetString("UserTagID");
		GoodCount = int.Parse(record.GetString("GoodCount"));
		PlayCount = int.Parse(record.GetString("PlayCount"));
		DownloadCount = int.Parse(record.GetString("DownloadCount"));
		ClearCount = int.Parse(record.GetString("ClearCount"));
		IsPublic = int.Parse(record.GetString("IsPublic"));
	}
}
