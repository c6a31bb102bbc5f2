/*
 * Fills one detail panel in three modes: built-in stages from CSV tables and the player's score,
 * the player's own slots from files under the user stage folder, and published stages from a cache
 * folder. Each Show method first moves the matching layout to the local origin and sends the other
 * two back through UIPlace. It then chooses whether the clear-data block or the stage-information
 * block is active. The helper SetStageInfo formats category, play, clear, rate and like counts for
 * the last two modes. Every Show ends by storing the shown stage's ID in the static
 * CurrentStageID, which all instances share.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プリセットステージ選択時とマイステージ選択時に表示される詳細パネル
/// </summary>
public class StageDetailPanel : MonoBehaviour
{
	// クリアデータ表示専用
	public GameObject ClearData;
	public UnityEngine.UI.Text StarCount;
	public UnityEngine.UI.Text ClearTime;
	public UnityEngine.UI.Text DeathCount;
	public UnityEngine.UI.Image ClearTimeIcon;
	public UnityEngine.UI.Image StarCountIcon;
	public UnityEngine.UI.Image DeathCountIcon;

	// 詳細情報表示専用
	public GameObject StageInformation;
	public UnityEngine.UI.Image Thumbnail;
	public UnityEngine.UI.Image PublicStatusIcon;
	public UnityEngine.UI.RawImage StageThumbnail;
	public UnityEngine.UI.Text Title;
	public UnityEngine.UI.Text CategoryAndSize;
	public UnityEngine.UI.Text PlayCount;
	public UnityEngine.UI.Text ClearCount;
	public UnityEngine.UI.Text ClearPerPlay;
	public UnityEngine.UI.Text IineCount;

	public GameObject LockedPresetColor;

	public GameObject ForEditorLayout;
	public GameObject ForPresetLayout;
	public GameObject ForSearchLayout;


/// <summary>
/// 編集しているステージのID
/// </summary>
static string _CurrentStageID;
/// <summary>
/// 編集しているステージのID
/// </summary>
public static string CurrentStageID
{
	set
	{
		_CurrentStageID = value;
	}
	get
	{
		return _CurrentStageID;
	}
}

/// <summary>
/// プレステージをパネルに表示する
/// </summary>
/// <param name="stageID"></param>
public void ShowPreset(string stageID)
{
	// Only the preset layout is brought to the origin; Return puts the other two back where
	// UIPlace first recorded them.
	ForEditorLayout.GetComponent<UIPlace>().Return();
	ForPresetLayout.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
	ForSearchLayout.GetComponent<UIPlace>().Return();


	StageInformation.SetActive(false);
	StageInformation.transform.localPosition = Vector3.zero;
	ClearData.SetActive(true);
	ClearData.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	// The record is read by column name, so the preset CSV must hold JapaneseTitle and
	// EnglishTitle for this ID.
	var record = GameData.csvPresetStage.GetRecord(stageID);

	// Any system language other than Japanese falls back to the English title.
	if (Application.systemLanguage == SystemLanguage.Japanese)
	{
		Title.text = record["JapaneseTitle"];
	}
	else
	{
		Title.text = record["EnglishTitle"];
	}

	// プレビューをセットする
	var bgSpriteName = GameData.csvBgList.GetValue(stageID, "SpriteName");
	var bgSprite = SpriteMaster.GetSprite("MenuParts2",bgSpriteName);
	Thumbnail.sprite = bgSprite;
	// The thumbnail comes from a Resources texture named by the stage ID plus "Thumbnail", e.g. ID
	// "Stage1" loads "Stage1Thumbnail".
	StageThumbnail.texture = Resources.Load<Texture2D>(stageID + "Thumbnail");

	// Presets have no public status, so a transparent sprite blanks the icon.
	PublicStatusIcon.sprite = SpriteMaster.GetSprite("MenuParts", "Transparent8x8");



	MyScore.MyScoreItem mScore;
	Compo.MyScore.FindScore(stageID, out mScore);

	// Plain icons are set first so that medals from a previously shown stage never carry over;
	// each is replaced below only when its medal flag is true.
	ClearTimeIcon.sprite = SpriteMaster.GetSprite("MenuParts", "MenuTime");
	StarCountIcon.sprite = SpriteMaster.GetSprite("MenuParts", "MenuStar");
	DeathCountIcon.sprite = SpriteMaster.GetSprite("MenuParts", "MenuRetry");


	string starCountText = GameData.csvPresetStage.GetValue(stageID, "StarCount");

	// A null score means FindScore found no entry; placeholders such as "--/3" for a three-star
	// stage are shown, and the locked overlay is turned on, which OnClickLargeThumbnail checks.
	if (mScore != null)
	{
		// E.g. 2 stars collected with a StarCount of "3" shows "2/3".
		StarCount.text = mScore.Star.ToString() + "/" + starCountText;
		DeathCount.text = mScore.Retry.ToString();
		ClearTime.text = MyScore.ClearTimeFormat(mScore.Time);

		if (mScore.ClearTimeMedal == true)
		{
			ClearTimeIcon.sprite = SpriteMaster.GetSprite("MenuParts", "result_medal_time");
		}
		if (mScore.StarCountMedal == true)
		{
			StarCountIcon.sprite = SpriteMaster.GetSprite("MenuParts", "result_medal_star");
		}
		if (mScore.RetryCountMedal == true)
		{
			DeathCountIcon.sprite = SpriteMaster.GetSprite("MenuParts", "result_medal_retry");
		}

		LockedPresetColor.SetActive(false);
	}
	else
	{
		StarCount.text = "--/" + starCountText;
		DeathCount.text = "--";
		ClearTime.text = "00:00:00";

		LockedPresetColor.SetActive(true);
	}

	CurrentStageID = stageID;

}

/// <summary>
/// Expects the slot's meta file and thumbnail.png to exist: LoadUserStageMeta returns null for a
/// missing meta file, and File.ReadAllBytes throws for a missing thumbnail.
/// </summary>
public void ShowMyStage(int slot)
{
	// Own stages are never locked, so the overlay is cleared before the layout switch.
	LockedPresetColor.SetActive(false);

	ForEditorLayout.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);
	ForPresetLayout.GetComponent<UIPlace>().Return();
	ForSearchLayout.GetComponent<UIPlace>().Return();

	StageInformation.SetActive(true);
	StageInformation.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	ClearData.SetActive(false);

	var item = UserStage.LoadUserStageMeta(slot);

	Title.text = item.StageName;

	// プレビューをセットする
	var bgSpriteName = GameData.csvBgList.GetValue(item.BGID, "SpriteName");
	var bgSprite = SpriteMaster.GetSprite("MenuParts2", bgSpriteName);
	Thumbnail.sprite = bgSprite;

	// サムネイルをセットする

	var texture = new Texture2D(StageThumbnail.texture.width, StageThumbnail.texture.height, TextureFormat.ARGB32, false, false);
	texture.filterMode = FilterMode.Point;
	string fileName = string.Format("{0}/{1}/thumbnail.png", UserStage.UserStagePathBase, slot);
	var bytes = File.ReadAllBytes(fileName);
	texture.LoadImage(bytes);
	StageThumbnail.texture = texture;

	SetStageInfo(item);


	// 公開ステータスをセットする
	PublicStatusIcon.color = Color.white;
	// Only the value 1 counts as public; any other value shows the closed icon.
	if (item.IsPublic == 1)
	{
		// 公開中
		PublicStatusIcon.sprite = SpriteMaster.GetSprite("MenuParts", "status_open");
	}
	else
	{
		// 非公開
		PublicStatusIcon.sprite = SpriteMaster.GetSprite("MenuParts", "status_closed");
	}

	// 選択スロットをセットする
	UserStage.CurrentSlot = slot;

	CurrentStageID = item.StageID;


}


private void SetStageInfo(StageMetaItem item)
{
	var LM = Compo.LocalizeMaster;
	// The numeric UserTagID indexes the category keys: "1" gives btnCategoryBeginer, "6" gives
	// btnCategoryOther and "0" gives an empty key. A value outside 0 to 6 throws
	// IndexOutOfRangeException, and a non-numeric value throws FormatException from int.Parse.
	string[] categoryKeys = { string.Empty, "btnCategoryBeginer", "btnCategoryGigantic", "btnCategoryDotpic", "btnCategoryAuto", "btnCategoryUnfair", "btnCategoryOther" };
	CategoryAndSize.text = string.Format("{0} : ({1})",
		LM.Check(categoryKeys[int.Parse(item.UserTagID)]),
		LM.Check(item.StageSize));

	// プレイ回数とクリア数は保存は別々、ここからはクリア数は必ずプレイ回数以下になる
	if (item.ClearCount > item.PlayCount) { item.ClearCount = item.PlayCount; }
	PlayCount.text = string.Format("{0} : {1}", LM.Check("labelPlay"), item.PlayCount);
	ClearCount.text = string.Format("{0} : {1}", LM.Check("labelClear"), item.ClearCount);
	// The clamp above also changes the passed item itself, so the rate never exceeds 100%: 12
	// clears over 10 plays become 10 and show 100.0%, while 3 over 8 shows 37.5%. Zero plays show
	// "----" instead of dividing by zero.
	ClearPerPlay.text = (item.PlayCount != 0)
		? string.Format("{0} : {1:f1}%", LM.Check("labelClearRate"), (1f * item.ClearCount / item.PlayCount) * 100f)
		: "----";
	IineCount.text = string.Format("{0} : {1}", LM.Check("labelIine"), item.GoodCount);
}

/// <summary>
/// Reads the thumbnail from the cache folder under the stage ID, so the file must be cached before
/// this call; unlike ShowMyStage, it leaves UserStage.CurrentSlot unchanged.
/// </summary>
public void ShowPublishedStage(StageMetaItem item)
{
	LockedPresetColor.SetActive(false);

	ForEditorLayout.GetComponent<UIPlace>().Return();
	ForPresetLayout.GetComponent<UIPlace>().Return();
	ForSearchLayout.GetComponent<UIPlace>().SetLocalPosition(Vector3.zero);

	StageInformation.SetActive(true);
	StageInformation.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	ClearData.SetActive(false);

	Title.text = item.StageName;

	// プレビューをセットする
	var bgSpriteName = GameData.csvBgList.GetValue(item.BGID, "SpriteName");
	var bgSprite = SpriteMaster.GetSprite("MenuParts2", bgSpriteName);
	Thumbnail.sprite = bgSprite;

	// サムネイルをセットする
	var texture = new Texture2D(StageThumbnail.texture.width, StageThumbnail.texture.height, TextureFormat.ARGB32, false, false);
	texture.filterMode = FilterMode.Point;
	string fileName = string.Format("{0}/{1}/thumbnail.png", OtherUserStage.CachePath, item.StageID);
	var bytes = File.ReadAllBytes(fileName);
	texture.LoadImage(bytes);
	StageThumbnail.texture = texture;

	SetStageInfo(item);

	// 公開ステータスをセットする
	PublicStatusIcon.sprite = SpriteMaster.GetSprite("MenuParts", "Transparent8x8");

	CurrentStageID = item.StageID;
}

/// <summary>
/// While the locked overlay is active, which only happens for a preset without a score, the
/// "locked" texture replaces the real thumbnail.
/// </summary>
public void OnClickLargeThumbnail()
{
	if (LockedPresetColor.activeSelf)
	{
		Compo.DialogThumbnail.Show(this.Thumbnail.sprite, Resources.Load<Texture>("locked"));
	}
	else
	{
		Compo.DialogThumbnail.Show(this.Thumbnail.sprite, this.StageThumbnail.texture);
	}
}

/// <summary>
/// 検索結果を表示する
/// </summary>
/// <param name="stageID"></param>
public void ShowSearchResult(string stageID)
{
}

void Start()
{

}

void Update()
{

}
}
