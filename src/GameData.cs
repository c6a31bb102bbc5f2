/*
 * Provides static game data from Resources: localized share templates, preset stage titles, and
 * the lazily loaded preset and background CSV tables.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class GameData : MonoBehaviour {
    public enum SocialTemplateNames
    {
        ClearPresetStageComplete,
        ClearPresetStageHasMedal,
        ClearPresetStageNormal,
        CoverPanel,
        PublishStage,
    }
    private static string SocialTextTemplatePath = "result/SocialTextTemplate";
    public static string LoadSocialTemplate(SocialTemplateNames name)
    {
        var path = SocialTextTemplatePath;
        // Japanese system language selects the Japanese folder; every other language falls back to
        // English, for example result/SocialTextTemplate/English/CoverPanel.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            path += "/Japanese/" + name.ToString();
        }
        else
        {
            path += "/English/" + name.ToString();
        }
        var asset = Resources.Load<TextAsset>(path);
        // Resources.Load returns null for a missing template, so asset.text throws in that case.
        return asset.text;
    }

    static CSVReader _PresetStageList;

    /// <summary>
    /// プリセットステージのステージ情報
    /// </summary>
    public static StageMetaItem GetStageInfo(string StageID)
    {
        StageMetaItem info = new StageMetaItem();

        // Only IDs starting with "Stage" get a title from the preset CSV; any other ID returns a
        // meta with no name set.
        if (Regex.Match(StageID, @"^Stage").Success)
        {
            CSVReader.CSVRecord record = GameData.csvPresetStage.GetRecord(StageID);
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    info.StageName = record["JapaneseTitle"];
                    break;
                default:
                    info.StageName = record["EnglishTitle"];
                    break;
            }
        }
        return info;
    }

    // ステージリストcsv CSVReaderで返す
    public static CSVReader csvPresetStage
    {
        get
        {
            // Loaded on first access and kept for the rest of the process.
            if (_PresetStageList == null)
            {
                _PresetStageList = new CSVReader(Resources.Load<TextAsset>("stagelist"));
            }
            return _PresetStageList;
        }
    }

    static CSVReader _csvBgList;

    public static CSVReader csvBgList
    {
        get
        {
            if (_csvBgList == null)
            {
                // Background table keyed by BGID; EventHandler reads its BGPath column.
                _csvBgList = new CSVReader(Resources.Load<TextAsset>("bglist"));
            }
            return _csvBgList;
        }
    }

	// Use this for initialization
	void Start () 
	{
	}

    /// <summary>
    /// テスト用のステージをStageListに追加する
    /// </summary>
    private void AddTestStage()
    {
        // Builds a preset record with the same columns as the stage list and inserts it under
        // StageTest.
        CSVReader.CSVRecord record = new CSVReader.CSVRecord();
        record.Add("StageID", "StageTest");
        record.Add("StagePath", "StageTest");
        record.Add("JapaneseTitle", "TestStage");
        record.Add("EnglishTitle", "TestStage");
        record.Add("StarCount", "5");
        record.Add("StageSize", "2");
        record.Add("ClearTime", "10");
        record.Add("Order", "0");

        csvPresetStage.InsertRecord("StageTest", record);
    }
}
