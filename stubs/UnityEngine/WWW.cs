// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request made with System.Net.Http on a background
// task, started by the constructor (GET, or POST of the form: url-encoded, multipart once binary data is added).
// The URL goes through EngineHost.MapUrl, so the scripts' server addresses reach the configured server.
// The scripts poll isDone (or yield the WWW) and then read text, bytes and error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string field, byte[] data, string fileName, string mimeType)> files =
			new List<(string field, byte[] data, string fileName, string mimeType)>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		internal HttpContent ToContent()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			// Quoted names and an unquoted boundary, as browsers and Unity send them.
			string boundary = "----WWWForm" + Guid.NewGuid().ToString("N");
			MultipartFormDataContent multipart = new MultipartFormDataContent(boundary);
			multipart.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data; boundary=" + boundary);
			foreach (var f in fields) {
				StringContent part = new StringContent(f.Value, Encoding.UTF8);
				part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(f.Key) };
				multipart.Add(part);
			}
			foreach (var f in files) {
				ByteArrayContent part = new ByteArrayContent(f.data);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType);
				part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(f.field), FileName = Quote(f.fileName) };
				multipart.Add(part);
			}
			return multipart;
		}

		static string Quote(string s) { return "\"" + s.Replace("\"", "") + "\""; }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string target = EngineHost.MapUrl(url);
			HttpContent body = form != null ? form.ToContent() : null;
			Task.Run(() => Fetch(target, body));
		}

		async Task Fetch(string target, HttpContent body)
		{
			try {
				HttpResponseMessage response = body != null
					? await client.PostAsync(target, body, cancel.Token)
					: await client.GetAsync(target, cancel.Token);
				using (response) {
					m_Bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Error = e.Message;
			} finally {
				done = true;
			}
		}

		public string url { get; private set; }

		public bool isDone { get { return done; } }

		/// <summary>Null when the request succeeded; otherwise why it failed ("404 Not Found", a connection error).</summary>
		public string error { get { return done ? m_Error : null; } }

		public byte[] bytes { get { return done ? m_Bytes : new byte[0]; } }

		/// <summary>The body as UTF-8 text (a byte order mark dropped).</summary>
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		/// <summary>Aborts a request still running.</summary>
		public void Dispose()
		{
			if (!done) cancel.Cancel();
		}
	}
}
