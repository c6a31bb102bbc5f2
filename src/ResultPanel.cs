/*
 * Renders the result screen. Show fills in time, stars and retries when the stage was cleared, and
 * hides the medals and the share button. For preset stages, Menu.ShowResult then calls ShowMedal,
 * which picks a background by medal count and animates the medals one at a time while OK and Share
 * are locked. Sharing captures a screenshot and posts a template chosen by the same medal count.
 */
using UnityEngine;
using System.Collections;

public class ResultPanel : MonoBehaviour {
	public UnityEngine.UI.Text ScoreClearTime;
	public UnityEngine.UI.Text ScoreStarCount;
	public UnityEngine.UI.Text ScoreRetryCount;
	
	public UnityEngine.UI.Button OKButton;
	public UnityEngine.UI.Button ShareButton;
	
	public GameObject ClearTimeMedal;
	public GameObject StarCountMedal;
	public GameObject RetryCountMedal;

	public TextAsset ClearPresetStageNormal;
	public TextAsset ClearPresetStageHasMedal;
	public TextAsset ClearPresetStageComplete;
	
	public TextAsset ClearPresetStageNormalEnglish;
	public TextAsset ClearPresetStageHasMedalEnglish;
	public TextAsset ClearPresetStageCompleteEnglish;
	
	string NormalBG = "result/result_back_01";
	string HasMedalBG = "result/result_back_02";
	string CompleteBG = "result/result_back_03";

	/// <summary>
	/// Shared by ShowMedal and ExecuteShare. Show clears it, so a stage that is not a preset shares
	/// the normal template.
	/// </summary>
	System.Collections.Generic.List<GameObject> medals = new System.Collections.Generic.List<GameObject>();
	
	string StageNameForShare = string.Empty;


	public void Show(int time, int star, int totalStar, int retry) {
		ClearTimeMedal.SetActive(false);
		StarCountMedal.SetActive(false);
		RetryCountMedal.SetActive(false);

		ShareButton.gameObject.SetActive(false);
		
		medals.Clear();

		// When the stage was not cleared, the text fields keep whatever they showed before.
		if (Play.Interface.clear) {
			ScoreClearTime.text = MyScore.ClearTimeFormat(time);
			ScoreStarCount.text = star.ToString();
			// Example: 3 stars out of 5 shows "3 / 5". With a total of 0, only "3" is shown.
			if (totalStar > 0) {
				ScoreStarCount.text += " / " + totalStar.ToString();
			}
			ScoreRetryCount.text = retry.ToString();
		}

	}
	
	public void SetBackGroundNoPreset() {
		GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load<Texture>(NormalBG);
	}
	
	public void ShowMedal(string PresetStageName, bool ClearTime, bool StarCount, bool RetryCount) {
		
		StageNameForShare = PresetStageName;
		
		// Share button enabled at stage medals showed up
		ShareButton.gameObject.SetActive(true);

		OKButton.interactable = false;
		ShareButton.interactable = false;

		medals.Clear();
		
		if (ClearTime) {
			medals.Add(ClearTimeMedal);
		}
		if (StarCount) {
			medals.Add(StarCountMedal);
		}
		if (RetryCount) {
			medals.Add(RetryCountMedal);
		}

		// 0 medals gives the normal background, 1 or 2 the has-medal background, and 3 the
		// complete background.
		if (medals.Count == 0) {
			GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load<Texture>(NormalBG);
		} else if (medals.Count < 3) {
			GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load<Texture>(HasMedalBG);
		} else {
			GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load<Texture>(CompleteBG);
		}

		// medalが有る場合のみアニメーションする
		if (medals.Count > 0) {
			StartCoroutine(ExecuteShowMedal(medals));
		} else {
			// With no medals to animate, the buttons unlock right away.
			OKButton.interactable = true;
			ShareButton.interactable = true;
		}
	}

	/// <summary>
	/// Waits 0.5 s, then shows each medal scaled up from 0.7 over 0.7 s, 1.2 s apart. With three
	/// medals, the buttons unlock after 0.5 + 3 × 1.2 = 4.1 s.
	/// </summary>
	System.Collections.IEnumerator ExecuteShowMedal(System.Collections.Generic.List<GameObject> medals) {
		float initialWaitTime = 0.5f;
		float tweenTime = 0.7f;
		float waitTime = 1.2f;

		yield return new WaitForSeconds(initialWaitTime);

		for (int i = 0; i < medals.Count; i++) {

			medals[i].SetActive(true);
			var hash = iTween.Hash("EaseType", "easeOutElastic",
			                       "scale", new Vector3(0.7f, 0.7f, 1),
			                       "time", tweenTime
			                       );
			// Each medal object needs a child named "Medal" for the tween to find.
			iTween.ScaleFrom(medals[i].transform.FindChild("Medal").gameObject, hash);

			yield return new WaitForSeconds(waitTime);
		}

		OKButton.interactable = true;
		ShareButton.interactable = true;
	}


	/// <summary>
	/// Any other scene value leaves OK with no action.
	/// </summary>
	public void OnClickOk() {

		switch (Menu.CurrentScene) {

			case Menu.SceneStatus.SCENE_PLAYER_PRESET: {

				Compo.EventHandler.OnClickPlayButtonAtMainPanel();

				break;
			}

			case Menu.SceneStatus.SCENE_PLAYER_PUBLIC: {
				Compo.EventHandler.OnClickSearchButton(false);
				break;

			}
		}

	}

	public void OnClickSocialOk() {
		StartCoroutine(ExecuteShare());
	}

	private System.Collections.IEnumerator ExecuteShare() {
		string filename = "result.png";
		// The shared path expects the capture to land in persistentDataPath. The 0.1 s wait gives
		// the capture time to be written before sharing.
		Application.CaptureScreenshot(filename);
		
		yield return new WaitForSeconds(0.1f);

		string msg;

		if (medals.Count == 0) {
			msg = GameData.LoadSocialTemplate(GameData.SocialTemplateNames.ClearPresetStageNormal);
		} else if (medals.Count < 3) {
			msg = GameData.LoadSocialTemplate(GameData.SocialTemplateNames.ClearPresetStageHasMedal);
		} else {
			msg = GameData.LoadSocialTemplate(GameData.SocialTemplateNames.ClearPresetStageComplete);
		}
	
		// The template takes the stage name as {0} and the two store URLs as {1} and {2}.
		msg = string.Format(msg, StageNameForShare, Shared.IPHONE_URL, Shared.ANDROID_URL);
		SocialConnector.Share(msg, string.Empty, Application.persistentDataPath + "/" + filename);
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	


}
