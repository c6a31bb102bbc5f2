// Stand-in for the Boomlagoon JSON plug-in's JSONObject, JSONArray and JSONValue (only what src/ calls),
// reading real JSON with System.Text.Json. The value kinds are the project's own JSONValueType.
using System.Text.Json;
using UnityEngine;

namespace Boomlagoon.JSON
{
	public class JSONObject
	{
		readonly JsonElement element;

		internal JSONObject(JsonElement element)
		{
			this.element = element;
		}

		/// <summary>The object parsed from the text; null when the text is not JSON or not an object.</summary>
		public static JSONObject Parse(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString)) return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(jsonString))
				{
					if (document.RootElement.ValueKind != JsonValueKind.Object)
					{
						Debug.Log("JSONObject.Parse: not a JSON object");
						return null;
					}
					return new JSONObject(document.RootElement.Clone());
				}
			}
			catch (JsonException e)
			{
				Debug.Log("JSONObject.Parse: " + e.Message);
				return null;
			}
		}

		/// <summary>The value under key, or null when there is none.</summary>
		public JSONValue GetValue(string key)
		{
			JsonElement value;
			return element.TryGetProperty(key, out value) ? new JSONValue(value) : null;
		}

		/// <summary>The string under key; null when it is missing or not a JSON string.</summary>
		public string GetString(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? null : value.Str;
		}

		/// <summary>True only when the value under key is the JSON literal true.</summary>
		public bool GetBoolean(string key)
		{
			JSONValue value = GetValue(key);
			return value != null && value.Type == JSONValueType.Boolean && value.element.GetBoolean();
		}

		public JSONObject GetObject(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? null : value.Obj;
		}

		public JSONArray GetArray(string key)
		{
			JSONValue value = GetValue(key);
			return value != null && value.Type == JSONValueType.Array ? new JSONArray(value.element) : null;
		}

		public override string ToString()
		{
			return element.GetRawText();
		}
	}

	public class JSONArray
	{
		readonly JsonElement element;

		internal JSONArray(JsonElement element)
		{
			this.element = element;
		}

		public int Length
		{
			get { return element.GetArrayLength(); }
		}

		public JSONValue this[int index]
		{
			get { return new JSONValue(element[index]); }
		}

		public override string ToString()
		{
			return element.GetRawText();
		}
	}

	public class JSONValue
	{
		internal readonly JsonElement element;

		internal JSONValue(JsonElement element)
		{
			this.element = element;
		}

		public JSONValueType Type
		{
			get
			{
				switch (element.ValueKind)
				{
				case JsonValueKind.String: return JSONValueType.String;
				case JsonValueKind.Number: return JSONValueType.Number;
				case JsonValueKind.Object: return JSONValueType.Object;
				case JsonValueKind.Array: return JSONValueType.Array;
				case JsonValueKind.True:
				case JsonValueKind.False: return JSONValueType.Boolean;
				default: return JSONValueType.Null;
				}
			}
		}

		/// <summary>The string, or null when the value is not a JSON string.</summary>
		public string Str
		{
			get { return Type == JSONValueType.String ? element.GetString() : null; }
		}

		/// <summary>The object, or null when the value is not a JSON object.</summary>
		public JSONObject Obj
		{
			get { return Type == JSONValueType.Object ? new JSONObject(element) : null; }
		}

		public override string ToString()
		{
			return element.GetRawText();
		}
	}
}
