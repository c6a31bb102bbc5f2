/*
 * Keeps the player color and the liked and disliked stage IDs in one instance, read from
 * usersetting.xml through Instance and written back by Save.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserSetting
{
	public Color PlayerColor = new Color(1.0f, 0.259f, 0.420f, 1.0f);
	public List<string> LikeList = new List<string>();
	public List<string> DislikeList = new List<string>();
	static UserSetting _Instance;

	static public string SettingFileName = Application.persistentDataPath + @"/usersetting.xml";
	static public UserSetting Instance
	{
		get
		{
			if (_Instance == null)
			{
				Load();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Adds the ID and saves only when it is not yet in the list, returning true; a repeated ID
	/// returns false and writes nothing.
	/// </summary>
	public bool CheckLike(string StageID)
	{

		string found = LikeList.Find(id => id == StageID);
		if (found == null)  //存在しない場合
		{
			Debug.Log("current" + found);
			LikeList.Add(StageID);
			Save();
			return true;
		}
		else   //既に存在している
		{ return false; }
	}

	/// <summary>
	/// Works the same way on a separate list, so one ID may be both liked and disliked.
	/// </summary>
	public bool CheckDisLike(string StageID)
	{

		string found = DislikeList.Find(id => id == StageID);
		if (found == null)  //存在しない場合
		{

			DislikeList.Add(StageID);
			Save();
			return true;
		}
		else   //既に存在している
		{ return false; }
	}

	public static void Save()
	{
		if (_Instance != null)
		{
			SerializeUtils.Serialize<UserSetting>(SettingFileName, _Instance);
		}
	}

	static void Load()
	{
		if (System.IO.File.Exists(SettingFileName))
		{
			var text = System.IO.File.ReadAllText(SettingFileName);
			_Instance = SerializeUtils.DeSerialize<UserSetting>(text);
		}
		else
		{
			// A missing file yields default settings, written only when Save is later called.
			_Instance = new UserSetting();
		}
	}

}
