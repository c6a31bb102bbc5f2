/*
 * Copies the bundled Stage1 map to the current stage data path, then starts a test play.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class TestEventHandler : MonoBehaviour {



	public void OnClickTest001()
	{
		DataCopy();
		Shared.StartTestPlay();
	}

	private void DataCopy()
	{
		var map = Resources.Load<TextAsset>("Stage1/map");
		File.WriteAllBytes(Shared.CurrentStageDataPath, map.bytes);
	}
}
