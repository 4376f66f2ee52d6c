/*
 * Adapts the Dropbox Sync API to the app's IFileSystem, behind one lazily created shared instance.
 * Setup has to run in order: InitializeWithContext creates the account manager, linking an account
 * raises LinkedAccountChanged, and OnLinked then calls Initialize, which opens the account's file
 * system and builds the root entry. The file and folder operations, loaders and uploaders all use
 * the DBFileSystem that Initialize creates. Results and errors go to callbacks: Dropbox exceptions
 * become a false flag plus a message instead of being thrown. Sync status changes from Dropbox are
 * passed on as the Synced event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.OS;
using Android.Util;
using Common.Core;
using DropboxSync.Android;

namespace Geometry.Core.FileSystem
{
	public class DropboxFileSystem : IFileSystem
	{
		DBFileSystem _dropbox;
		/// <summary>
		/// Null until Initialize succeeds; Root returns this field as it is.
		/// </summary>
		FileMetaData _root;
		static DropboxFileSystem _inst;
		DBAccountManager _dbAccounts;
		/// <summary>
		/// Base for converting Dropbox modification times, which the code treats as milliseconds
		/// since this moment.
		/// </summary>
		DateTime _timeStart = new DateTime (1970, 1, 1);

		/// <summary>
		/// Filtering is on by default, so listings show only folders and .geom files.
		/// </summary>
		DropboxFileSystem ()
		{
			IsFiltered = true;
		}

		public static DropboxFileSystem Instance {
			get {
				if (_inst == null) {
					_inst = new DropboxFileSystem ();
				}
				return _inst;
			}
		}

		public string Id {
			get {
				return "dropbox";
			}
		}

		public bool IsInitialized {
			get {
				return IsLinked && _dropbox != null;
			}
		}

		public bool IsLinked {
			get {
				return _dbAccounts != null && _dbAccounts.HasLinkedAccount;
			}
		}

		/// <summary>
		/// Both ABI strings are concatenated, and any occurrence of "64" marks the device as
		/// unsupported. For example, "arm64-v8a" returns false and "armeabi-v7a" plus "armeabi"
		/// returns true. When this is false, neither initializer does anything.
		/// </summary>
		public static bool IsSupported {
			get {
				var abi = Build.CpuAbi + Build.CpuAbi2;
				return abi.IndexOf ("64") < 0;
			}
		}

		/// <summary>
		/// Does nothing until InitializeWithContext has created the account manager.
		/// </summary>
		public void StartLink (Android.App.Activity activity, int returnRequestId)
		{
			if (_dbAccounts != null) {
				_dbAccounts.StartLink (activity, returnRequestId);
			}
		}

		public bool IsFiltered {
			get;
			set;
		}

		/// <summary>
		/// Takes effect at most once: the null check on _dropbox makes later calls no-ops. It also
		/// needs a linked account and a supported ABI.
		/// </summary>
		public void Initialize ()
		{
			if (_dropbox == null && _dbAccounts != null && _dbAccounts.HasLinkedAccount && IsSupported) {
				_dropbox = DBFileSystem.ForAccount (_dbAccounts.LinkedAccount);
				_root = new FileMetaData (DBPath.Root.Name, "/", true, DateTime.Now);
				_dropbox.SyncStatusEvent += (sender, e) => {
					OnSynced ();
				};
			}
		}

		/// <summary>
		/// Repeated calls are ignored once the manager exists. Every later account change goes
		/// through OnLinked, which initializes the file system.
		/// </summary>
		public void InitializeWithContext (Android.Content.Context context)
		{
			if (_dbAccounts == null && IsSupported) {
				_dbAccounts = DBAccountManager.GetInstance (context, "YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");
				_dbAccounts.LinkedAccountChanged += (sender, e) => {
					OnLinked ();
				};
			}
		}

		#region State

		public bool IsSynced {
			get {
				return _dropbox != null && _dropbox.HasSynced;
			}
		}

		#endregion

		#region Events

		void OnSynced () {
			if (Synced != null) {
				Synced (this, EventArgs.Empty);
			}
		}

		public event EventHandler Linked;
		public event EventHandler Synced;

		/// <summary>
		/// Initialize runs before Linked is raised, so handlers already see IsInitialized reflect
		/// the new account.
		/// </summary>
		public void OnLinked ()
		{
			Initialize ();
			if (Linked != null) {
				Linked (this, EventArgs.Empty);
			}
		}

		#endregion

		public void Dispose ()
		{
		}

		public FileMetaData Root {
			get {
				return _root;
			}
		}

		/// <summary>
		/// Expects Initialize to have created the file system. The callback runs before this method
		/// returns.
		/// </summary>
		public void EnumerateFiles (FileMetaData folder, FilesEnumeratedDelegate callback)
		{
			try {
				var fileList = _dropbox.ListFolder (new DBPath (folder.Path));
				var result = new List<FileMetaData> ();

				foreach (var item in fileList) {

					var title = item.Path.Name;

					// Folders always pass through. A file is kept only when its name ends in
					// ".geom", and its title then loses the extension, so "square.geom" is listed
					// as "square".
					if (!item.IsFolder && IsFiltered) {
						if (!title.EndsWith (".geom")) {
							continue;
						}
						title = Path.GetFileNameWithoutExtension (title);
					}

					var date = item.ModifiedTime;
					// Milliseconds become ticks at 10,000 per millisecond. For example, 86,400,000
					// ms gives 1970-01-02 00:00.
					var updated = new DateTime (_timeStart.Ticks + date.Time * 10000);

					// The computed time is marked as UTC and then converted to device local time.
					result.Add (new FileMetaData (item.Path.ToString(), title, item.IsFolder, DateTime.SpecifyKind (updated, DateTimeKind.Utc).ToLocalTime ()));
				}

				callback (result, true, null);
			}
			catch (DropboxSync.Android.DBException ex) {
				callback (null, false, ex.Message);
			}
		}

		/// <summary>
		/// Returns null for an empty path, and also when the parent is null or reading it throws. A
		/// parent that is found is reported as a folder stamped with the current time.
		/// </summary>
		public FileMetaData GetParent (FileMetaData file)
		{
			if (file.Path.Length == 0) {
				return null;
			}
			var path = new DBPath (file.Path);
			try {
				if (path.Parent == null) {
					return null;
				}
			}
			catch (Exception) {
				return null;
			}
			return new FileMetaData (path.Parent.ToString(), path.Parent.Name, true, DateTime.Now);
		}

		/// <summary>
		/// With an empty folder path, the path argument is used on its own. The result is always
		/// marked as a file, not a folder.
		/// </summary>
		public FileMetaData Resolve (FileMetaData folder, string path)
		{
			DBPath childPath = null;
			if (folder.Path.Length > 0) {
				var parentPath = new DBPath (folder.Path);
				childPath = new DBPath (parentPath, path);
			} else {
				childPath = new DBPath (path);
			}
			return new FileMetaData (childPath.ToString(), childPath.Name, false, DateTime.Now);
		}

		public void CreateFolder (FileMetaData parent, string name, OperationCompleteDelegate callback)
		{
			var path = new DBPath (Resolve (parent, name).Path);
			try {
				_dropbox.CreateFolder (path);
				callback (true, null);
			} catch (DropboxSync.Android.DBException ex) {
				callback (false, ex.Message);
			}
		}

		public void DeleteFile (FileMetaData file, OperationCompleteDelegate callback)
		{
			try {
				_dropbox.Delete (new DBPath (file.Path));
				callback (true, null);
			} catch (DropboxSync.Android.DBException ex) {
				callback (false, ex.Message);
			}
		}

		public IFileSystemLoader CreateLoader ()
		{
			return new DropboxFileLoader (_dropbox);
		}

		public IFileSystemUploader CreateUploader ()
		{
			return new DropboxFileUploader (_dropbox);
		}

		/// <summary>
		/// Claims support for every feature.
		/// </summary>
		public bool HasFeature (FileSystemFeature feature)
		{
			return true;
		}
	}
}
