/*
 * Keeps each stage's best personal result in MyScore.xml under persistentDataPath. SetScore goes
 * through FindScore, which reloads the whole list from disk before searching. It then either
 * improves the entry found or appends a new one, and always writes the full list back.
 */
using UnityEngine;

public class MyScore : MonoBehaviour {
	public class MyScoreItem {
		public string StageID;
		public int Time;
		public int Star;
		public int Retry;

		public bool ClearTimeMedal;
		public bool StarCountMedal;
		public bool RetryCountMedal;
		
		}

	public class MyScoreitemList : System.Collections.Generic.List<MyScoreItem> {
		
	}
	
	MyScoreitemList ScoreList;
	
	public string MyScoreFilePath {
		get {
			return Application.persistentDataPath + "/MyScore.xml";
		}
	}

	// Use this for initialization
	void Start () {
		ScoreList = new MyScoreitemList();
		
	}
	
	
	/// <summary>
	/// Keeps the best of each value: a lower time, more stars, fewer retries. Example: stored time
	/// 90 and new time 75 stores 75, while a new time of 100 leaves 90.
	/// </summary>
	public void SetScore(string stageId, int time, int star, int retry, bool ClearTimeMedal, bool StarCountMedal, bool RetryCountMedal) {
		MyScoreItem item;

		if (FindScore(stageId, out item)) {

			if (item.Time > time ) {
				item.Time = time;
			}
			if (item.Star < star) {
				item.Star = star;
			}
			if (item.Retry > retry) {
				item.Retry = retry;
			}

			// メダルは常に最大値を取る（つまり、一個でもメダルを獲得すれば、以後はメダル数を維持する）
			item.ClearTimeMedal = item.ClearTimeMedal || ClearTimeMedal;
			item.StarCountMedal= item.StarCountMedal || StarCountMedal;
			item.RetryCountMedal = item.RetryCountMedal || RetryCountMedal;
			
		} else {
			MyScoreItem newItem = new MyScoreItem();
			newItem.StageID = stageId;
			newItem.Time = time;
			newItem.Star = star;
			newItem.Retry = retry;

			
			// A new item's flags start false, so these ORs just store the passed medals.
			newItem.ClearTimeMedal = newItem.ClearTimeMedal || ClearTimeMedal;
			newItem.StarCountMedal= newItem.StarCountMedal || StarCountMedal;
			newItem.RetryCountMedal = newItem.RetryCountMedal || RetryCountMedal;
			

			ScoreList.Add(newItem);
		}

		save ();
	}

	 /// <summary>
	 /// Reloads from disk first, so the file wins over in-memory changes that were not saved.
	 /// Returns false and a null item when no entry matches.
	 /// </summary>
	 public bool FindScore(string stageId, out MyScoreItem theItem) {
		theItem = null;
		
		load();
		
		if (ScoreList != null ) {
			theItem = ScoreList.Find( item => {
				return item.StageID == stageId;
			});
		}
		
		return (theItem != null);
	}

	public void save() {

		
		SerializeUtils.Serialize<MyScoreitemList>(MyScoreFilePath, ScoreList);
	}
	
	/// <summary>
	/// When the file is missing, the current list stays as it is. A null result is replaced by an
	/// empty list, so callers never see null.
	/// </summary>
	public void load() {
		
		if (System.IO.File.Exists(MyScoreFilePath)) {
			ScoreList =
				SerializeUtils.DeSerializeFromFile<MyScoreitemList>(MyScoreFilePath);
		}
		
		if (ScoreList == null) {
			ScoreList = new MyScoreitemList();
		}
	}
	
	
	
	/// <summary>
	/// Example: 3725 seconds gives "01:02:05". TimeSpan.Hours wraps at 24, so 90000 seconds also
	/// gives "01:00:00".
	/// </summary>
	public static string ClearTimeFormat(int second) {
		System.TimeSpan Time = System.TimeSpan.FromSeconds( second );
		
		return string.Format("{0:d2}:{1:d2}:{2:d2}", Time.Hours, Time.Minutes, Time.Seconds);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
