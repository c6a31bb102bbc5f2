/*
 * Looks up localized UI strings by key from a shared CSV, with the column chosen by system
 * language.
 */
using UnityEngine;
using System;
public class LocalizeMaster : MonoBehaviour
{
	public TextAsset CSVFile;
	static CSVReader CSVData = null;
	string Language = "Japanese";
	public string Check(string key)
	{
		try
		{
			return CSVData.GetValue(key, Language);
		}
		catch (Exception e)
		{
			// Any lookup failure, such as a missing key or data not yet loaded, returns "N.A.".
			return "N.A.";
		}
	}
	void Awake()
	{
		if (CSVData == null)
		{
			CSVData = new CSVReader(Resources.Load<TextAsset>("localizedata"));
		}
		// Any language other than Japanese uses the English column.
		if (Application.systemLanguage.ToString() != "Japanese")
		{
			Language = "English";
		}
	}
}
