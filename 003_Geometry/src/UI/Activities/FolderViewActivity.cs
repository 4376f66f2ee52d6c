/*
 * Lets the user browse a local or Dropbox file system, either to pick a document to open or to
 * choose a name and folder to save to, then hands the full path back to the caller. The mode, file
 * system id, start path and suggested name come from intent extras. _fs and _path hold the current
 * location. BuildContent resolves that location, shows the path and enumerates files
 * asynchronously into FilesEnumerated, which filters, sorts and binds them through a new grid
 * adapter. Tapping a folder descends into it, tapping a file opens it or fills in the save name,
 * and an action mode lets checked items be deleted.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content.Res;
using Android.Extra;
using Geometry.Core.FileSystem;
using Geometry.UI.Core;

namespace Geometry.UI.Activities
{
	[Activity (Label = "FolderViewActivity", Theme = "@style/AppTheme.Light")]			
	public class FolderViewActivity : BaseActivity, ActionMode.ICallback, Android.Support.V7.App.ActionBar.IOnNavigationListener
	{
		/// <summary>
		/// Intent extra keys. SaveResult and OpenResult are also the keys under which the chosen
		/// path is returned in the result intent.
		/// </summary>
		public const string Mode = "stem.mode";
		public const string FS = "stem.fs";
		public const string Path = "stem.path";
		public const string Name = "stem.name";
		public const string SaveResult = "stem.saveresult";
		public const string OpenResult = "stem.openresult";

		public enum Command
		{
			Open,
			Save
		}

		string _fileSystemId;
		string _path;
		IFileSystem _fs;
		/// <summary>
		/// Entries with these exact names are hidden from the listing, whatever their type or
		/// extension.
		/// </summary>
		string[] _builtInFiles = new string[] { ".__override__", "__new" };
		Command _command;

		/// <summary>
		/// Positions of the entries in the action bar navigation list. Their order must match the
		/// string array built in OnCreate.
		/// </summary>
		const int FileSystem_Local = 0;
		const int FileSystem_Dropbox = 1;

		const int REQUEST_LINK_TO_DBX = 10;  // request code used to start the DBX activity
		FolderViewGridAdapter _adapter;
		ActionMode _editMode;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			GeometryPadApp.Instance.Context = this;

			// Without Dropbox support, the FS extra is ignored and the local file system is
			// forced.
			_fileSystemId = DropboxFileSystem.IsSupported ? Intent.GetStringExtra(FS) : "local";
			_path = Intent.GetStringExtra(Path);

            DropboxFileSystem.Instance.InitializeWithContext(this.ApplicationContext);

			SupportActionBar.SetHomeButtonEnabled (true);

			if (DropboxFileSystem.IsSupported)
			{
				SupportActionBar.NavigationMode = Android.Support.V7.App.ActionBar.NavigationModeList;
				var adapter = new ArrayAdapter<string>(
					this, 
					Android.Resource.Layout.SimpleSpinnerDropDownItem, 
					new string[] { Resources.GetString(Resource.String.folder_view_fs_local),
						Resources.GetString(Resource.String.folder_view_fs_dropbox) });

				SupportActionBar.SetListNavigationCallbacks(adapter, this);
				// Any id other than "local", including a missing FS extra, selects the Dropbox
				// entry.
				SupportActionBar.SetSelectedNavigationItem(_fileSystemId == "local" ? 0 : 1);
			}

			// Mode defaults to Open when the extra is missing. The Save layout must contain the
			// FileName edit read through FileNameEdit.
			Command command = (Command)Intent.GetIntExtra(Mode, (int)Command.Open);
			_command = command;
			SetContentView(command == Command.Open ? Resource.Layout.FolderView : Resource.Layout.FolderView_Save);
			// The file system must exist before BuildContent runs, because BuildContent resolves
			// _path against _fs.
			InitFileSystem ();

			BuildContent ();

			if (_command == Command.Save)
			{
				FileNameEdit.Text = Intent.GetStringExtra(Name);
			}
				
			var grid = FindViewById<GridView>(Resource.Id.GridView);
			grid.ChoiceMode = ChoiceMode.None;

			// Clicks are ignored while the edit action mode is active, so taps only change checks.
			// In Open mode a file finishes with its full path. A folder, including the ".." parent
			// entry, becomes the new _path and the grid is rebuilt. In Save mode, tapping a file
			// copies its name into the name field.
			grid.ItemClick += (sender, e) => {
				if (_editMode == null)
				{
					var file = _adapter[e.Position];
					if ((_command == Command.Open) && !file.IsFolder)
					{
						FinishWithResult(OpenResult, FileUtils.BuildFullFilePath(_fileSystemId, file.Path));
					} 
					else if (file.IsFolder) 
					{
						_path = file.Path;
						BuildContent ();						
					}
					else if (_command == Command.Save)
					{
						FileNameEdit.Text = file.Name;
					}
				}
			};
		}

		public bool OnNavigationItemSelected (int itemPosition, long itemId)
		{
			// Picking Dropbox while unlinked does not switch yet. Premium users start the link
			// activity, whose result arrives in OnActivityResult. Other users are sent back to the
			// local entry and shown a premium alert.
			if ((itemPosition == FileSystem_Dropbox) && !Geometry.Core.FileSystem.DropboxFileSystem.Instance.IsLinked)
			{
				// show a dialog to ask the user to login

				if (GeometryPadApp.Instance.HasPremiumFeatures)
				{
					DropboxFileSystem.Instance.StartLink(this, REQUEST_LINK_TO_DBX);
				}
				else
				{
					SupportActionBar.SetSelectedNavigationItem(0);
					GeometryPadApp.Instance.ShowPremiumRequiredAlert(this);

				}

				return true;
			}

			// The file system is recreated only when the selection actually changes, so
			// reselecting the current entry does not enumerate again.
			var fsId = _fileSystemId;
			switch (itemPosition)
			{
				case FileSystem_Local:
					fsId = "local";
					break;

				case FileSystem_Dropbox:
					fsId = "dropbox";
					break;
			}

			if (fsId != _fileSystemId)
			{
				_fileSystemId = fsId;
				SelectFileSystem();
			}
			return true;
		}

		private void SelectFileSystem()
		{
			InitFileSystem ();
			BuildContent ();
		}

		protected override void OnActivityResult (int requestCode, Android.App.Result resultCode, Intent data)
		{
			// After a successful link, the listing waits for the first Dropbox sync if it has not
			// finished. The handler unsubscribes itself, so it runs only once.
			if ((requestCode == REQUEST_LINK_TO_DBX) && (resultCode == Android.App.Result.Ok))
			{
				_fileSystemId = "dropbox";
				SupportActionBar.SetSelectedNavigationItem(1);
				if (!Geometry.Core.FileSystem.DropboxFileSystem.Instance.IsSynced)
				{
					Geometry.Core.FileSystem.DropboxFileSystem.Instance.Synced += OnDropboxSynced;
				}
				else
				{
					SelectFileSystem();		
				}
			}
			else
				base.OnActivityResult(requestCode, resultCode, data);
		}

		private void OnDropboxSynced(object sender, EventArgs e)
		{
			Geometry.Core.FileSystem.DropboxFileSystem.Instance.Synced -= OnDropboxSynced;
			SelectFileSystem();		
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			if (_command == Command.Save)
				MenuInflater.Inflate (Resource.Menu.FolderViewMenu_Save, menu);
			else if (_command == Command.Open)
				MenuInflater.Inflate (Resource.Menu.FolderViewMenu, menu);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) 
			{
				// Home behaves like Back and leaves without setting a result.
				case Android.Resource.Id.Home:
					OnBackPressed ();
					return true;
				case Resource.Id.SaveButton:
					SaveToFile (FileNameEdit.Text);
					return true;
				case Resource.Id.NewFolderButton:
					CreateNewFolder ();
					return true;
				case Resource.Id.EditButton:
					StartEditing ();
					return true;
			}
			return base.OnOptionsItemSelected (item);
		}

		private void InitFileSystem()
		{
			_fs = FileSystemFactory.Create (this, _fileSystemId);
		}

		private void BuildContent() 
		{
			var titleId = _command == Command.Open ? Resource.String.title_open : Resource.String.title_save;
			Title = Resources.GetString (titleId);
			// Each call resolves _path again from the root. The file list arrives later through
			// FilesEnumerated, which replaces the grid adapter.
			var folder = _fs.Resolve (_fs.Root, _path);
			FindViewById<TextView>(Resource.Id.PathView).Text = Folder.Path;
			_fs.EnumerateFiles(folder, FilesEnumerated);
		}

		private void FilesEnumerated(List<FileMetaData> files, bool result, string error)
		{
			// On failure, the error text is shown and the previous grid and adapter stay in place.
			if (!result)
			{
				new Android.Support.V7.App.AlertDialog.Builder(this)
					.SetMessage(error)
					.SetPositiveButton(Resource.String.dialog_ok, (sender, e) => { })
					.Create()
					.Show();
				return;
			}
			BuildFileList (files);
		}

		private void BuildFileList(List<FileMetaData> files)
		{
			FilterFileList (files);
			var folder = _fs.Resolve (_fs.Root, _path);
			// The parent of the current folder is added as a ".." entry unless GetParent returns
			// null.
			folder = _fs.GetParent(folder);
			if (folder != null)
			{
				folder.Name = "..";
				files.Insert (0, folder);
			}
			// Sorting puts every folder ahead of every file and orders each group by name.
			files.Sort (CompareFiles);

			var grid = FindViewById<GridView> (Resource.Id.GridView);
			var adapter = new FolderViewGridAdapter (this, files.ToArray());
			grid.Adapter = adapter;
			_adapter = adapter;
		}

		/// <summary>
		/// Folders come before files. Within a group, names are ordered with string.CompareTo,
		/// which is culture-sensitive. Example: folder "b" against file "a.geom" returns -1, so the
		/// folder comes first.
		/// </summary>
		private int CompareFiles(FileMetaData file1, FileMetaData file2)
		{
			if (file1.IsFolder && !file2.IsFolder)
				return -1;
			if (!file1.IsFolder && file2.IsFolder)
				return 1;
			return file1.Name.CompareTo(file2.Name);
		}

		private void FilterFileList(List<FileMetaData> files)
		{
			int n = files.Count;
			string ext = ".geom";
			// The loop walks backwards so that RemoveAt does not shift indexes still to be
			// visited. Example: of "a.geom", "notes.txt", "A.GEOM" and folder "Docs", both
			// "notes.txt" and "A.GEOM" are removed, because the extension match is exact and
			// folders skip the check entirely.
			for (int i = n - 1; i >= 0; i--)
			{
				var file = files[i];
				if (Array.IndexOf(_builtInFiles, file.Name) >= 0)
					files.RemoveAt (i);
				else if (!file.IsFolder && System.IO.Path.GetExtension(file.Path) != ext)
					files.RemoveAt (i);
			}
		}

		private void SaveToFile(string name)
		{
			// A null or empty name does nothing and leaves the activity open.
			if ((name == null) || (name.Length == 0))
				return;
			// The document name is converted to a file name and resolved inside the current folder
			// before the full path is returned.
			var file = _fs.Resolve (Folder, FileUtils.DocumentNameToFileName (name));
			FinishWithResult (SaveResult, FileUtils.BuildFullFilePath(_fileSystemId, file.Path));
		}

		private FileMetaData Folder
		{
			// The folder is resolved again on every access, so it always follows the current _fs
			// and _path.
			get { return _fs.Resolve (_fs.Root, _path); }
		}

		private void FinishWithResult(string resultParam, string result)
		{
			var intent = new Intent (this, typeof (MainActivity));
			intent.PutExtra (resultParam, result);
			SetResult(Android.App.Result.Ok, intent);
			Finish ();
		}

		private EditText FileNameEdit
		{
			get { return FindViewById<EditText>(Resource.Id.FileName); }
		}

		private GridView Grid
		{
			get { return FindViewById<GridView>(Resource.Id.GridView); }
		}

		private void CreateNewFolder()
		{
			var edit = new EditText (this);
			edit.SetLines (1);
			edit.Text = string.Empty;
			
			var dlg = new Android.Support.V7.App.AlertDialog.Builder (this);

			dlg.SetTitle (Resource.String.folder_view_create_title);
			// The folder is created inside the current folder, using the typed text as its name.
			// OnFolderCreated rebuilds the listing whatever the result.
			dlg.SetPositiveButton (Resource.String.dialog_ok, (sender, e) => { _fs.CreateFolder (Folder, edit.Text, OnFolderCreated); });
			dlg.SetNegativeButton (Resource.String.dialog_cancel, (sender, e) => {});
			dlg.SetView (edit);

			dlg.Create ().Show ();
		}

		private void OnFolderCreated(bool result, string error = null)
		{
			BuildContent ();
		}

		private void StartEditing()
		{
			// This activity is its own ActionMode callback. A non-null _editMode is what disables
			// normal item clicks.
			_editMode = StartActionMode (this);
		}

		public bool OnCreateActionMode (ActionMode mode, IMenu menu)
		{
			mode.MenuInflater.Inflate (Resource.Menu.FolderFilesMenu, menu);
			// Multiple choice lets grid taps toggle checks while the mode is active.
			Grid.ChoiceMode = ChoiceMode.Multiple;
			return true;
		}

		public bool OnPrepareActionMode (ActionMode mode, IMenu menu)
		{
			// Returning false tells the framework the menu was not changed.
			return false;
		}

		public bool OnActionItemClicked (ActionMode mode, IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.DeleteButton:
					ConfirmAndDeleteChecked ();
					break;
				default:
					break;
			}
			return true;
		}

		public void OnDestroyActionMode (ActionMode mode)
		{
			// Clears every check and reassigns the same adapter so the cells are requested again.
			// It then returns to no choice mode, letting item clicks navigate again.
			var grid = Grid;
			for (int i = 0; i < grid.Count; i++)
			{
				grid.SetItemChecked (i, false);
			}
			grid.Adapter = _adapter;
			_editMode = null;
			Grid.ChoiceMode = ChoiceMode.None;
		}

		private void ConfirmAndDeleteChecked()
		{
			// Cancel is given null, so it only closes the dialog.
			AlertDialogFactory.ShowConfirmation (
				this,
				Resource.String.alert_caption_delete,
				Resources.GetString (Resource.String.folder_view_prompt_delete),
				() => DeleteChecked (),
				null);
		}

		private void DeleteChecked()
		{
			// Eligible items are counted first so that each asynchronous delete callback can tell
			// whether it is the last one, and the listing is rebuilt only once. ".." is skipped
			// even if checked. Example: with three files checked, count starts at 3, and the
			// callback that brings it to 0 calls BuildContent. If nothing eligible is checked, no
			// callback runs and no rebuild happens.
			var grid = Grid;
			var checked_items = (SparseBooleanArray) grid.CheckedItemPositions;
			var count = 0;
			for (int i = 0; i < checked_items.Size (); i++)
			{
				if (checked_items.ValueAt (i) && _adapter [checked_items.KeyAt (i)].Name != "..")
					count++;
			}
			for (int i = 0; i < checked_items.Size (); i++)
			{
				if (checked_items.ValueAt (i) && _adapter [checked_items.KeyAt (i)].Name != "..")
				{
					var file = _adapter [checked_items.KeyAt (i)];
					_fs.DeleteFile (file, (res, msg) => {
						count--;
						if (count == 0) BuildContent ();
					});
				}
			}
		}
	}

}
