using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System;
using System.Xml;

/// <summary>
/// Converts objects to and from UTF-8 XML without a byte-order mark using XmlSerializer, reading
/// from a Resources text asset, a file or a string, and writing to a file.
/// </summary>
public class SerializeUtils
{
	#region DeSerialize
	
	public static T DeSerializeFromResource<T>(string path)
	{
		var xml = Resources.Load(path) as TextAsset;
		return DeSerialize<T>(xml.text);
	}
	
	public static T DeSerializeFromFile<T>(string path)
	{
		var encoding = new UTF8Encoding(false);   // without BOM 
		string textData = File.ReadAllText(path, encoding);
		return DeSerialize<T>(textData);
	}

	/// <summary>
	/// DTD processing is refused and no resolver is set, so documents cannot pull in external
	/// entities. Any parse error is logged and default(T) is returned, which is null for class
	/// types, so callers must check for it.
	/// </summary>
	public static T DeSerialize<T>(string textData)
	{
		try{
			var encoding = new UTF8Encoding(false);
			Stream stream = new MemoryStream(encoding.GetBytes(textData));
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ProhibitDtd = true;
			settings.XmlResolver = null;
			XmlReader reader = XmlReader.Create(stream, settings);
			return (T)xmlSerializer.Deserialize(reader);
		}
		catch(Exception e){
			Debug.Log(e.Message);
			return default(T);
		}
	}
	
	#endregion
	
	#region Serialize
	
	/// <summary>
	/// Overwrites the file at path and serializes by the runtime type of obj; on any failure it
	/// logs and returns false.
	/// </summary>
	public static bool Serialize<T>(string path, T obj)
	{
		try {
			var xmlSerializer = new XmlSerializer(obj.GetType());
			var sw = new StreamWriter(path, false, new UTF8Encoding(false));
			xmlSerializer.Serialize(sw, obj);
			sw.Close();
			return true;
		}
		catch(System.Exception e) {
			Debug.Log(e.Message);
			return false;
		}
	}
	#endregion
}
