/*
 * Keeps on-disk data for other users' stages under persistentDataPath/another_user_stage. The
 * cache folder holds one directory per stage with meta.xml and thumbnail.png, stagedatacache holds
 * map bytes named by stage ID, and history holds copied stage directories. Initiate must run
 * first, because it sets every path. AddHistory copies a cached stage into history, touches a
 * marker file and trims history to the newest 20. GetHistories returns history newest first and
 * copies each entry back into the cache. Both sorts share the static SortDirection.
 */
using UnityEngine;

public class OtherUserStage : MonoBehaviour {
	public static string OtherUserStagePathBase;
	public static string HistoryPath;
	public static string CachePath;
	
	public static string StageDataCachePath;


	public static int MaxMetaFiles = 10;
	/// <summary>
	/// One hour, 3600 seconds.
	/// </summary>
	private static int ExpireSecond = 60 *60*1;
	private static int MaxHistory = 20;
	
	/// <summary>
	/// CompareHistory multiplies by this value, so each caller sets it just before sorting.
	/// </summary>
	private static int SortDirection = 1;

	public static void Initiate(string persistentDataPath = "") {
		OtherUserStagePathBase = persistentDataPath + "/another_user_stage";
		HistoryPath = OtherUserStagePathBase + "/history";
		CachePath = OtherUserStagePathBase + "/cache";
		
		StageDataCachePath = OtherUserStagePathBase + "/stagedatacache";
		
		if (!System.IO.Directory.Exists(OtherUserStagePathBase)) {
			System.IO.Directory.CreateDirectory(OtherUserStagePathBase);
		}
		
		if (!System.IO.Directory.Exists(HistoryPath)) {
			System.IO.Directory.CreateDirectory(HistoryPath);
		}
		
		if (!System.IO.Directory.Exists(CachePath)) {
			System.IO.Directory.CreateDirectory(CachePath);
		}
		
		if (!System.IO.Directory.Exists(StageDataCachePath)) {
			System.IO.Directory.CreateDirectory(StageDataCachePath);
		}
	}
	
	
	/// <summary>
	/// Creates the stage's cache directory when needed, so later thumbnail writes have somewhere to
	/// go.
	/// </summary>
	public static void AddMeta(StageMetaItem item) {
		string dirpath = CachePath + "/" + item.StageID;

		if (!System.IO.Directory.Exists(dirpath) ) {
			System.IO.Directory.CreateDirectory(dirpath);
		}

		SerializeUtils.Serialize<StageMetaItem>(dirpath + "/meta.xml", item);
		// bytes[] are not be saved
	}
	
	/// <summary>
	/// WriteAllBytes does not create directories, so AddMeta must have run for this StageID first.
	/// </summary>
	public static string AddThumbnail(string StageID, byte[] binary) {
		string thumbnailname = CachePath + "/" + StageID + "/" + "thumbnail.png";
		System.IO.File.WriteAllBytes(thumbnailname, binary);
		return thumbnailname;
	}
	
	public static void SetStageDataCache(string StageID, byte[] binary) {
		string stageDataName = StageDataCachePath + "/" + StageID + ".bytes";
		System.IO.File.WriteAllBytes(stageDataName, binary);
	}
	
	/// <summary>
	/// Returns null when this stage's bytes are not cached.
	/// </summary>
	public static byte[] GetStageDataCache(string StageID) {
		string stageDataName = StageDataCachePath + "/" + StageID + ".bytes";
		byte[] map = null;
		if (System.IO.File.Exists(stageDataName)) {
			map = System.IO.File.ReadAllBytes(stageDataName);
		}
		return map;
	}
	
	/// <summary>
	/// Deletes cached map files created more than ExpireSecond ago. A file created 61 minutes ago
	/// is 3660 seconds old and is removed.
	/// </summary>
	public static void ClearStageDataCache() {
		string[] files = System.IO.Directory.GetFiles(StageDataCachePath, "*.bytes");
		
		System.DateTime nowdt = System.DateTime.Now;
		foreach (string stageDataName in files) {
			
			if (nowdt.Subtract(System.IO.File.GetCreationTime(stageDataName)).TotalSeconds > ExpireSecond) {
				System.IO.File.Delete(stageDataName);
			}
			
		}
	}

	
	/// <summary>
	/// Returns null when no meta.xml exists for the stage.
	/// </summary>
	public static StageMetaItem GetMeta(string StageID) {
		string metaFilePath = CachePath + "/" + StageID + "/meta.xml";
		return GetMetaFromFile(metaFilePath);
	}
	
	
	public static StageMetaItem GetMetaFromFile(string filename) {
		StageMetaItem meta = null;
		if (System.IO.File.Exists(filename) == true) {
			meta = SerializeUtils.DeSerializeFromFile<StageMetaItem>(filename);
		}
		return meta;
	}

	/// <summary>
	/// Deletes every stage directory in the cache. Stagedatacache and history are left alone.
	/// </summary>
	public static void ClearCache() {
		string[] cachedirs = System.IO.Directory.GetDirectories(CachePath);
		
		foreach (string dir in cachedirs) {
			System.IO.Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// Skips directories without a meta file or with a meta that loads as null, so the result can
	/// be empty but never null.
	/// </summary>
	public static System.Collections.Generic.List<StageMetaItem> LoadFromCache() {
		System.Collections.Generic.List<StageMetaItem> mlist = new System.Collections.Generic.List<StageMetaItem>();
		
		string[] cachedirs = System.IO.Directory.GetDirectories(CachePath);

		string metafilepath;
		
		foreach (string dir in cachedirs) {
			metafilepath = dir + "/meta.xml";
			if (System.IO.File.Exists(metafilepath)) {
				
				StageMetaItem meta = GetMetaFromFile(metafilepath);
				
				if (meta != null) {
					mlist.Add(meta);
				}
			}
		}
		return mlist;
	}
	
	private class FileManagementItem {
		
		public System.DateTime LastAccessTime;
		public string Path;
		
		public FileManagementItem(System.DateTime lastAccessTime, string path) {
			LastAccessTime = lastAccessTime;
			Path = path;
		}
	}
	
	/// <summary>
	/// Sorts by directory last-write time, newest first. Each entry is copied back into the cache
	/// with overwrite, so GetMeta can find it afterwards, for example in
	/// Menu.StartOtherUserStagePlay.
	/// </summary>
	public static System.Collections.Generic.List<StageMetaItem> GetHistories() {
		System.Collections.Generic.List<FileManagementItem> dirList = BuildStageDirectoryList();
		
		SortDirection = -1;//desc
		dirList.Sort(CompareHistory);
		
		System.Collections.Generic.List<StageMetaItem> mlist = new System.Collections.Generic.List<StageMetaItem>();
		{
			string StageID;
			for (int i = 0; i < dirList.Count; i++) {
				StageMetaItem meta = SerializeUtils.DeSerializeFromFile<StageMetaItem>(dirList[i].Path + "/meta.xml");
				mlist.Add(meta);
				
				StageID = System.IO.Path.GetFileName(dirList[i].Path);
				CopyDirectory(dirList[i].Path, CachePath + "/" + StageID, true);
			}
		}
		return mlist;
	}
	
	private static System.Collections.Generic.List<FileManagementItem> BuildStageDirectoryList() {
		System.Collections.Generic.List<FileManagementItem> dirList = new System.Collections.Generic.List<FileManagementItem>();
		
		string[] dirnames = System.IO.Directory.GetDirectories(HistoryPath);
		
		foreach (string dirname in dirnames) {
			dirList.Add(new FileManagementItem(System.IO.Directory.GetLastWriteTime(dirname), dirname));
		}
		return dirList;
	}
	
	/// <summary>
	/// Ascending when SortDirection is 1, descending when it is -1.
	/// </summary>
	private static int CompareHistory(FileManagementItem a, FileManagementItem b) {
		return a.LastAccessTime.CompareTo(b.LastAccessTime) * SortDirection;
	}
	
	public static void AddHistory(string StageID) {
		string srcdir = CachePath + "/" + StageID;
		if (System.IO.Directory.Exists(srcdir)) {
			string destdir = HistoryPath + "/" + StageID;
			CopyDirectory(srcdir, destdir, true);
			
			// Deleting and rewriting the marker file changes the history directory's contents, so
			// its write time, which the sorts use, reflects this addition.
			string dummyFileName = destdir + "/dummy.txt";
			if (System.IO.File.Exists(dummyFileName)) {
// File already exists.
				System.IO.File.Delete(dummyFileName);
			}
			System.IO.File.WriteAllText(dummyFileName, "dummy");
			
		}
		
		System.Collections.Generic.List<FileManagementItem> dirList = BuildStageDirectoryList();
		// Example: with 23 history directories, the ascending sort puts the oldest first and the
		// three oldest are deleted, leaving 20.
		if (dirList.Count > MaxHistory) {
			SortDirection = 1;//asc
			dirList.Sort(CompareHistory);
			
			// 溢れた数だけオブジェクトを削除する
			int leftDirCount = dirList.Count - MaxHistory;
			
			for (int i = 0; i < leftDirCount; i++) {
			
				System.IO.Directory.Delete(dirList[i].Path, true);
			}
			
		}
		
		
	}
	
	/// <summary>
	/// When the destination is new, it is created with the source's attributes and overwrite is
	/// forced. Otherwise, with overwrite off, only missing files are copied. Subdirectories recurse
	/// with the same flag.
	/// </summary>
	public static void CopyDirectory( string stSourcePath, string stDestPath, bool bOverwrite) {
		if (!System.IO.Directory.Exists(stDestPath)) {
			System.IO.Directory.CreateDirectory( stDestPath );
			System.IO.File.SetAttributes( stDestPath, System.IO.File.GetAttributes( stSourcePath) );
			bOverwrite = true;
		}
		if (bOverwrite ) {
			foreach( string stFilePath in System.IO.Directory.GetFiles( stSourcePath ) ) {
				string stDest = System.IO.Path.Combine( stDestPath, System.IO.Path.GetFileName( stFilePath ) );
				System.IO.File.Copy( stFilePath, stDest, true );
			}
		} else {
			foreach( string stFilePath in System.IO.Directory.GetFiles( stSourcePath ) ) {
				string stDest = System.IO.Path.Combine( stDestPath, System.IO.Path.GetFileName( stFilePath ) );
				if (System.IO.File.Exists( stDest ) == false ) {
					System.IO.File.Copy( stFilePath, stDest, false );
				}
			}
		}
		
		foreach( string stDirPath in System.IO.Directory.GetDirectories( stSourcePath ) ) {
			string stDestSubPath = System.IO.Path.Combine( stDestPath, System.IO.Path.GetFileName( stDirPath ) );
			CopyDirectory( stDirPath, stDestSubPath, bOverwrite );
		}
	}
}
