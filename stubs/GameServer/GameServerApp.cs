// A stand-in of the game's server: serves the routes src/ApiClient.cs calls, under /api/index.php/, on
// 127.0.0.1 only. Users and stages live in memory (one store per app instance); KeyValue and KeyBinary read
// a folder of key files. Every scalar in a JSON answer is a JSON string, and an empty list is "Data":[].
//
// Find: form fields Method, Value, Order, LimitFrom, LimitCount; answers the public stages only.
//   Method "Recommend"  Value "new" = newest first, "popular" = most played + cleared, "good" = most liked
//                       (any other Value = "new"); Order "asc" reverses the ranking.
//   Method "Category"   Value = a UserTagID ("1".."6").
//   Method "Freeword"   Value = words, each matched case-insensitively against StageName.
//   Method "Similar"    Value = a StageID: stages of the same StageSize and the same BGID or UserTagID, other than itself.
//   Method "StageID"    Value = a StageID: that one stage.
//   Category, Freeword and Similar are newest first; Order "asc" makes them oldest first.
// IncValue: form field Field: "CLEAR" -> ClearCount, "GOOD" -> GoodCount, "REPORT" -> ReportCount (kept, not in
//   the record). GetStageData counts DownloadCount and PlayCount (nothing in the client counts plays).
// Key folder: KeyValue/{key} answers the text of the file named exactly {key} (trailing line breaks dropped,
//   "" when missing); KeyBinary/{key} answers the bytes of binary/{key} in that folder (empty when missing),
//   so "StageAd" (a StageID) and binary/StageAd (its banner image) can live side by side.
// Settings (Main): GAME_SERVER_URL or --urls (default http://127.0.0.1:5080), GAME_SERVER_KEYS (default ./keys).
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class GameServerApp
{
	class Stage
	{
		public string StageID, UserID, StageName, StageSize, BGID, UserTagID, OfficialTagID = "0";
		public int StarCount, GoodCount, PlayCount, DownloadCount, ClearCount, ReportCount;
		public bool IsPublic = true;
		public long Seq;
		public byte[] Data = new byte[0], Thumbnail = new byte[0];

		public Dictionary<string, string> Record()
		{
			return new Dictionary<string, string> {
				["StageID"] = StageID, ["UserID"] = UserID, ["StageName"] = StageName, ["StageSize"] = StageSize,
				["BGID"] = BGID, ["StarCount"] = S(StarCount), ["OfficialTagID"] = OfficialTagID,
				["UserTagID"] = UserTagID, ["GoodCount"] = S(GoodCount), ["PlayCount"] = S(PlayCount),
				["DownloadCount"] = S(DownloadCount), ["ClearCount"] = S(ClearCount), ["IsPublic"] = IsPublic ? "1" : "0",
			};
		}
	}

	class Store
	{
		public readonly Dictionary<string, string> Users = new Dictionary<string, string>(); // UserID -> DeviceID
		public readonly Dictionary<string, string> DeviceInfo = new Dictionary<string, string>();
		public readonly Dictionary<string, Stage> Stages = new Dictionary<string, Stage>();
		public long Seq;

		public string NewId(Func<string, bool> taken)
		{
			string id;
			do id = RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz0123456789", 10); while (taken(id));
			return id;
		}
	}

	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static readonly string[] GetPost = { "GET", "POST" };
	const string Base = "/api/index.php/";

	static string S(int v) { return v.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	static IResult Ok(object data = null)
	{
		var body = new Dictionary<string, object> { ["Success"] = true };
		if (data != null) body["Data"] = data;
		return Results.Json(body, JsonOptions);
	}
	static IResult Fail() { return Results.Json(new Dictionary<string, object> { ["Success"] = false }, JsonOptions); }
	static async Task<IFormCollection> Form(HttpRequest request)
	{
		return request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
	}
	static int Int(string s, int fallback) { int v; return int.TryParse(s, out v) ? v : fallback; }
	static async Task<byte[]> FileBytes(IFormCollection form, string name)
	{
		var file = form.Files[name];
		if (file == null) return new byte[0];
		using (var ms = new MemoryStream()) { await file.CopyToAsync(ms); return ms.ToArray(); }
	}

	/// <summary>Builds (does not start) a server on 127.0.0.1 at url's port (0 = any free port; read app.Urls after StartAsync).</summary>
	public static WebApplication Build(string url, string keysFolder)
	{
		var builder = WebApplication.CreateSlimBuilder();
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		int port = new Uri(url).Port;
		builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
		var app = builder.Build();
		var store = new Store();
		string keys = Path.GetFullPath(keysFolder ?? "keys");

		app.MapMethods(Base + "addUser/{deviceId}", GetPost, (string deviceId) => {
			lock (store) {
				string id = store.NewId(store.Users.ContainsKey);
				store.Users[id] = deviceId;
				return Ok(id);
			}
		});
		app.MapMethods(Base + "login/{userId}/{deviceId}", GetPost, (string userId, string deviceId) => {
			lock (store) {
				if (!store.Users.ContainsKey(userId)) return Fail();
				return Ok(new Dictionary<string, string> { ["UserID"] = userId });
			}
		});
		app.MapMethods(Base + "updateDeviceInfo/{userId}", GetPost, async (HttpRequest request, string userId) => {
			var form = await Form(request);
			lock (store) {
				if (!store.Users.ContainsKey(userId)) return Fail();
				store.DeviceInfo[userId] = form["DeviceInfo"].ToString();
				return Ok();
			}
		});
		app.MapMethods(Base + "postData/{userId}", GetPost, async (HttpRequest request, string userId) => {
			var form = await Form(request);
			byte[] data = await FileBytes(form, "StageData"), thumbnail = await FileBytes(form, "Thumbnail");
			lock (store) {
				if (!store.Users.ContainsKey(userId)) return Fail();
				string stageId = form["StageID"].ToString();
				Stage stage;
				if (stageId == "" || !store.Stages.TryGetValue(stageId, out stage)) {
					stage = new Stage { StageID = store.NewId(store.Stages.ContainsKey), UserID = userId, Seq = ++store.Seq };
					store.Stages[stage.StageID] = stage;
				} else if (stage.UserID != userId) {
					return Fail();
				}
				stage.StageName = form["StageName"].ToString();
				stage.StageSize = form["StageSize"].ToString();
				stage.BGID = form["BGID"].ToString();
				stage.StarCount = Int(form["StarCount"], 0);
				stage.UserTagID = form["UserTagID"].ToString();
				stage.Data = data;
				stage.Thumbnail = thumbnail;
				stage.IsPublic = true;
				return Ok(stage.StageID);
			}
		});

		// Runs change on the user's own stage; unknown stage or another user's stage = Success false.
		Func<string, string, Action<Stage>, IResult> own = (userId, stageId, change) => {
			lock (store) {
				Stage stage;
				if (!store.Stages.TryGetValue(stageId, out stage) || stage.UserID != userId) return Fail();
				change(stage);
				return Ok();
			}
		};
		app.MapMethods(Base + "close/{userId}/{stageId}", GetPost, (string userId, string stageId) =>
			own(userId, stageId, s => s.IsPublic = false));
		app.MapMethods(Base + "Reset/{userId}/{stageId}", GetPost, (string userId, string stageId) =>
			own(userId, stageId, s => s.GoodCount = s.PlayCount = s.DownloadCount = s.ClearCount = s.ReportCount = 0));

		app.MapMethods(Base + "IncValue/{userId}/{stageId}", GetPost, async (HttpRequest request, string userId, string stageId) => {
			var form = await Form(request);
			lock (store) {
				Stage s;
				if (!store.Stages.TryGetValue(stageId, out s)) return Fail();
				switch (form["Field"].ToString().ToUpperInvariant()) {
					case "CLEAR": return Ok(S(++s.ClearCount));
					case "GOOD": return Ok(S(++s.GoodCount));
					case "REPORT": return Ok(S(++s.ReportCount));
					default: return Fail();
				}
			}
		});

		app.MapMethods(Base + "Find/{userId}", GetPost, async (HttpRequest request, string userId) => {
			var form = await Form(request);
			string method = form["Method"].ToString(), value = form["Value"].ToString();
			bool asc = string.Equals(form["Order"].ToString(), "asc", StringComparison.OrdinalIgnoreCase);
			int from = Math.Max(0, Int(form["LimitFrom"], 0)), count = Int(form["LimitCount"], 10);
			if (count <= 0) count = 10;
			lock (store) {
				var open = store.Stages.Values.Where(s => s.IsPublic);
				Func<Stage, long> rank = s => s.Seq;
				Stage like;
				switch (method.ToLowerInvariant()) {
					case "recommend":
						if (value.Equals("popular", StringComparison.OrdinalIgnoreCase)) rank = s => s.PlayCount + s.ClearCount;
						else if (value.Equals("good", StringComparison.OrdinalIgnoreCase)) rank = s => s.GoodCount;
						break;
					case "category":
						open = open.Where(s => s.UserTagID == value);
						break;
					case "freeword":
						var words = value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
						open = open.Where(s => words.All(w => (s.StageName ?? "").Contains(w, StringComparison.OrdinalIgnoreCase)));
						break;
					case "similar":
						if (!store.Stages.TryGetValue(value, out like)) return Ok(new object[0]);
						open = open.Where(s => s != like && s.StageSize == like.StageSize && (s.BGID == like.BGID || s.UserTagID == like.UserTagID));
						break;
					case "stageid":
						open = open.Where(s => s.StageID == value);
						break;
					default:
						return Fail();
				}
				var sorted = asc ? open.OrderBy(rank).ThenBy(s => s.Seq) : open.OrderByDescending(rank).ThenByDescending(s => s.Seq);
				return Ok(sorted.Skip(from).Take(count).Select(s => s.Record()).ToArray());
			}
		});

		app.MapMethods(Base + "GetThumbnail/{userId}/{stageId}", GetPost, (string userId, string stageId) => {
			lock (store) {
				Stage s;
				if (!store.Stages.TryGetValue(stageId, out s)) return Results.NotFound();
				return Results.Bytes(s.Thumbnail, "image/png");
			}
		});
		app.MapMethods(Base + "GetStageData/{userId}/{stageId}", GetPost, (string userId, string stageId) => {
			lock (store) {
				Stage s;
				if (!store.Stages.TryGetValue(stageId, out s)) return Results.NotFound();
				s.DownloadCount++;
				s.PlayCount++;
				return Results.Bytes(s.Data, "application/octet-stream");
			}
		});

		// A key is one path segment naming a file in the key folder; anything else counts as missing.
		Func<string, string, string> keyFile = (sub, key) => {
			if (key.Length == 0 || key.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || key == "." || key == "..") return null;
			string path = Path.Combine(keys, sub, key);
			return File.Exists(path) ? path : null;
		};
		app.MapMethods(Base + "KeyValue/{key}", GetPost, (string key) => {
			string path = keyFile("", key);
			return Ok(path == null ? "" : File.ReadAllText(path).TrimEnd('\r', '\n'));
		});
		app.MapMethods(Base + "KeyBinary/{key}", GetPost, (string key) => {
			string path = keyFile("binary", key);
			return Results.Bytes(path == null ? new byte[0] : File.ReadAllBytes(path), "application/octet-stream");
		});
		return app;
	}

	public static void Main(string[] args)
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--urls" && i + 1 < args.Length) url = args[i + 1];
			else if (args[i].StartsWith("--urls=")) url = args[i].Substring("--urls=".Length);
		}
		if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:5080";
		string keys = Environment.GetEnvironmentVariable("GAME_SERVER_KEYS");
		if (string.IsNullOrEmpty(keys)) keys = "keys";
		var app = Build(url, keys);
		app.Start();
		Console.WriteLine("Game server stand-in on " + string.Join(", ", app.Urls) + ", keys in " + Path.GetFullPath(keys));
		app.WaitForShutdown();
	}
}
