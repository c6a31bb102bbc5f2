// Stand-in for the AdfurikunUtility ad plug-in component (found on the scene object "AdfurikunUtility"):
// prints the ad calls and shows nothing.
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
	public void showBannerAd(int index)
	{
		Debug.Log("AdfurikunUtility.showBannerAd " + index);
	}

	public void hideBannerAd(int index)
	{
		Debug.Log("AdfurikunUtility.hideBannerAd " + index);
	}

	public void showIntersAd(GameObject callbackObject, int index)
	{
		Debug.Log("AdfurikunUtility.showIntersAd " + index + " for " + (callbackObject != null ? callbackObject.name : "null"));
	}
}
