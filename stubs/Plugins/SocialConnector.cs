// Stand-in for the SocialConnector plug-in (the OS share sheet): prints what it is asked to share.
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text)
	{
		Debug.Log("SocialConnector.Share: " + text);
	}

	public static void Share(string text, string url, string textureUrl)
	{
		Debug.Log("SocialConnector.Share: " + text + " | url: " + url + " | image: " + textureUrl);
	}
}
