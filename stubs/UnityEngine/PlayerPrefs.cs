// Stand-in for the Unity engine's PlayerPrefs: integers kept in <persistentDataPath>/playerprefs.txt
// ("key<TAB>value" lines), written on every change.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Values;
		static string s_File;

		static Dictionary<string, int> Values()
		{
			string file = Path.Combine(EngineHost.PersistentDataPath, "playerprefs.txt");
			// Unlike Unity, whose store is fixed for each product, the store here follows
			// EngineHost.PersistentDataPath. A changed path reloads the values from the file in
			// that folder.
			if (s_Values != null && s_File == file) return s_Values;
			s_File = file;
			s_Values = new Dictionary<string, int>();
			if (File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					int tab = line.LastIndexOf('\t');
					int v;
					if (tab > 0 && int.TryParse(line.Substring(tab + 1), out v)) s_Values[line.Substring(0, tab)] = v;
				}
			}
			return s_Values;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Values().TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in s_Values) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(s_File, lines);
		}
	}
}
