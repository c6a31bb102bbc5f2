// Stand-in for the Boomlagoon JSON plug-in's JSONObject, JSONArray and JSONValue (only what src/ calls),
// reading real JSON with System.Text.Json.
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
			return value != null && value.element.ValueKind == JsonValueKind.True;
		}

		public JSONObject GetObject(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? null : value.Obj;
		}

		public JSONArray GetArray(string key)
		{
			JSONValue value = GetValue(key);
			return value != null && value.element.ValueKind == JsonValueKind.Array ? new JSONArray(value.element) : null;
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
	}

	public class JSONValue
	{
		internal readonly JsonElement element;

		internal JSONValue(JsonElement element)
		{
			this.element = element;
		}

		/// <summary>The string, or null when the value is not a JSON string.</summary>
		public string Str
		{
			get { return element.ValueKind == JsonValueKind.String ? element.GetString() : null; }
		}

		/// <summary>The object, or null when the value is not a JSON object.</summary>
		public JSONObject Obj
		{
			get { return element.ValueKind == JsonValueKind.Object ? new JSONObject(element) : null; }
		}
	}
}
