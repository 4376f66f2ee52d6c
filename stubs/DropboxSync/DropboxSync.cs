// Stand-in for DropboxSync.Android (the Dropbox Sync API): a sign-in that links at once, and a "Dropbox" that is a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace DropboxSync.Android
{
	public class DBException : Java.Lang.Exception
	{
		public DBException(string message) : base(message) { }
	}

	public sealed class DBAccount : Java.Lang.Object
	{
		internal DBAccount(string appKey) { AppKey = appKey; }
		internal string AppKey { get; private set; }
	}

	/// <summary>Keeps whether the app is linked in the app's preferences, so it lasts between runs.</summary>
	public sealed class DBAccountManager : Java.Lang.Object
	{
		const string PrefsName = "dropbox-account", LinkedKey = "linked";
		static DBAccountManager _instance;
		readonly string _appKey;
		DBAccount _account;

		DBAccountManager(string appKey) { _appKey = appKey; }

		public static DBAccountManager GetInstance(Context applicationContext, string appKey, string appSecret)
		{
			if (_instance == null || _instance._appKey != appKey) _instance = new DBAccountManager(appKey);
			return _instance;
		}

		public event EventHandler LinkedAccountChanged;

		public bool HasLinkedAccount { get { return Device.Preferences(PrefsName).GetString(LinkedKey, null) == _appKey; } }

		public DBAccount LinkedAccount
		{
			get
			{
				if (!HasLinkedAccount) return null;
				return _account ?? (_account = new DBAccount(_appKey));
			}
		}

		/// <summary>Opens the sign-in screen; it links the app and answers Result.Ok to the activity's OnActivityResult.</summary>
		public void StartLink(Activity activity, int requestCode)
		{
			var intent = new Intent(activity, typeof(LinkScreen));
			intent.PutExtra(LinkScreen.ExtraAppKey, _appKey);
			activity.StartActivityForResult(intent, requestCode);
		}

		internal void Link()
		{
			if (HasLinkedAccount) return;
			Device.Preferences(PrefsName).Edit().PutString(LinkedKey, _appKey).Commit();
			if (LinkedAccountChanged != null) LinkedAccountChanged(this, EventArgs.Empty);
		}

		sealed class LinkScreen : Activity
		{
			internal const string ExtraAppKey = "stand-in.appKey";

			protected override void OnCreate(Bundle savedInstanceState)
			{
				base.OnCreate(savedInstanceState);
				Title = "Dropbox";
				var manager = _instance != null && _instance._appKey == Intent.GetStringExtra(ExtraAppKey) ? _instance : null;
				if (manager == null) { SetResult(Result.Canceled); }
				else { manager.Link(); SetResult(Result.Ok); }
				// Closed from the queue, as a screen that was shown, so the caller resumes in order.
				new Handler().Post(Finish);
			}
		}
	}

	/// <summary>A path in the Dropbox: names joined by "/" after a "/" for the root.</summary>
	public sealed class DBPath : Java.Lang.Object
	{
		readonly string[] _parts;

		public static readonly DBPath Root = new DBPath(new string[0]);

		DBPath(string[] parts) { _parts = parts; }

		public DBPath(string path) : this(Split(path)) { }

		public DBPath(DBPath parent, string child) : this(parent._parts.Concat(Split(child)).ToArray()) { }

		static string[] Split(string path) { return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }

		public string Name { get { return _parts.Length == 0 ? string.Empty : _parts[_parts.Length - 1]; } }

		public DBPath Parent { get { return _parts.Length == 0 ? null : new DBPath(_parts.Take(_parts.Length - 1).ToArray()); } }

		internal string[] Parts { get { return _parts; } }

		public override string ToString() { return "/" + string.Join("/", _parts); }
	}

	public class DBFileInfo : Java.Lang.Object
	{
		internal DBFileInfo(DBPath path, FileSystemInfo entry)
		{
			Path = path;
			IsFolder = entry is DirectoryInfo;
			Size = IsFolder ? 0 : ((FileInfo)entry).Length;
			ModifiedTime = new Java.Util.Date(new DateTimeOffset(entry.LastWriteTimeUtc).ToUnixTimeMilliseconds());
		}

		public DBPath Path { get; private set; }
		public bool IsFolder { get; private set; }
		public long Size { get; private set; }
		public Java.Util.Date ModifiedTime { get; private set; }
	}

	/// <summary>An open file. ReadStream reads its contents; WriteStream replaces them; Close ends both.</summary>
	public class DBFile : Java.Lang.Object
	{
		readonly DBPath _path;
		readonly string _local;
		Stream _read, _write;

		internal DBFile(DBPath path, string local) { _path = path; _local = local; }

		public DBFileInfo Info { get { return new DBFileInfo(_path, new FileInfo(_local)); } }

		public Stream ReadStream { get { return _read = DBFileSystem.Io(() => (Stream)File.OpenRead(_local), _path); } }

		public Stream WriteStream { get { return _write = DBFileSystem.Io(() => (Stream)new FileStream(_local, FileMode.Create, FileAccess.Write), _path); } }

		public void Close()
		{
			if (_read != null) _read.Dispose();
			if (_write != null) _write.Dispose();
			_read = _write = null;
		}
	}

	/// <summary>
	/// The account's files: a local folder, named by the environment variable GEOMETRY_DROPBOX_DIR,
	/// else the folder "dropbox" in the app's data folder. It is always in sync.
	/// </summary>
	public class DBFileSystem : Java.Lang.Object
	{
		public const string FolderVariable = "GEOMETRY_DROPBOX_DIR";
		readonly string _folder;

		DBFileSystem(string folder)
		{
			_folder = System.IO.Path.GetFullPath(folder);
			Directory.CreateDirectory(_folder);
		}

		public static DBFileSystem ForAccount(DBAccount account)
		{
			var folder = Environment.GetEnvironmentVariable(FolderVariable);
			if (string.IsNullOrEmpty(folder))
				folder = System.IO.Path.Combine(Device.DataDir, "dropbox");
			return Io(() => new DBFileSystem(folder), DBPath.Root);
		}

		public bool HasSynced { get { return true; } }

		// The local folder is never out of sync, so this is not raised.
		public event EventHandler SyncStatusEvent;

		internal static T Io<T>(Func<T> action, DBPath path)
		{
			try { return action(); }
			catch (IOException e) { throw new DBException(e.Message + " (" + path + ")"); }
			catch (UnauthorizedAccessException e) { throw new DBException(e.Message + " (" + path + ")"); }
		}

		static void Io(Action action, DBPath path) { Io(() => { action(); return true; }, path); }

		string Local(DBPath path) { return path.Parts.Length == 0 ? _folder : System.IO.Path.Combine(_folder, System.IO.Path.Combine(path.Parts)); }

		public bool Exists(DBPath path)
		{
			var local = Local(path);
			return File.Exists(local) || Directory.Exists(local);
		}

		FileSystemInfo Entry(DBPath path)
		{
			var local = Local(path);
			if (Directory.Exists(local)) return new DirectoryInfo(local);
			if (File.Exists(local)) return new FileInfo(local);
			throw new DBException("Not found: " + path);
		}

		public IList<DBFileInfo> ListFolder(DBPath path)
		{
			var folder = Entry(path) as DirectoryInfo;
			if (folder == null) throw new DBException("Not a folder: " + path);
			return Io(() => folder.EnumerateFileSystemInfos().OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase)
				.Select(e => new DBFileInfo(new DBPath(path, e.Name), e)).ToList(), path);
		}

		public DBFile Open(DBPath path)
		{
			if (Entry(path) is DirectoryInfo) throw new DBException("Is a folder: " + path);
			return new DBFile(path, Local(path));
		}

		/// <summary>Creates an empty file, and the folders above it.</summary>
		public DBFile Create(DBPath path)
		{
			if (Exists(path)) throw new DBException("Already exists: " + path);
			if (path.Parent == null) throw new DBException("Not a file: " + path);
			MakeFolders(path.Parent);
			var local = Local(path);
			Io(() => File.WriteAllBytes(local, new byte[0]), path);
			return new DBFile(path, local);
		}

		public void CreateFolder(DBPath path)
		{
			if (Exists(path)) throw new DBException("Already exists: " + path);
			MakeFolders(path);
		}

		void MakeFolders(DBPath path)
		{
			for (var p = path; p != null; p = p.Parent)
				if (File.Exists(Local(p))) throw new DBException("Not a folder: " + p);
			Io(() => Directory.CreateDirectory(Local(path)), path);
		}

		/// <summary>Deletes a file, or a folder with all it holds.</summary>
		public void Delete(DBPath path)
		{
			if (path.Parent == null) throw new DBException("The root cannot be deleted.");
			var entry = Entry(path);
			Io(() => { if (entry is DirectoryInfo) ((DirectoryInfo)entry).Delete(true); else entry.Delete(); }, path);
		}
	}
}
