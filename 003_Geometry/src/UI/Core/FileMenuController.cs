/*
 * Turns file menu commands into folder-browser activities, feeds their results back into
 * DocumentTools save and open calls, and shows the dialogs that DocumentTools requests through
 * events. Save-as and open start FolderViewActivity with a request code, and the host activity
 * must pass the returned intent to ProcessActivityResult. The save confirmation either leads to
 * save-as or continues or cancels the pending file operation. The activity title follows the
 * document title on every change.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.IO;
using Geometry.Core.UI;
using Geometry.Core.FileSystem;
using Geometry.UI.Activities;
using Android.Support.V7.App;
using Common.Core.Resources;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Geometry.UI.Core
{
	public class FileMenuController 
	{
		Activity _context;
		GraphPaper _paper;
		DocumentTools _documents;

		/// <summary>
		/// Request codes that ProcessActivityResult uses to tell a save result from an open result.
		/// </summary>
		const int ResultCodeSave = 1;
		const int ResultCodeOpen = 2;

		public FileMenuController(Activity context, GraphPaper paper, DocumentTools documents)
		{
			_context = context;
			_paper = paper;
			_documents = documents;

			_documents.SaveConfirmation += ShowSaveConfirmation;
			_documents.Change += (object sender, EventArgs e) => 
			{	
				context.Title = _documents.DocumentTitle;				
			};

			_documents.OperationError += (object sender, EventArgs e) => ErrorMessage(_documents.LastError);

			// Choosing Yes in the mismatch dialog switches the theme setting to the document's
			// theme id.
			_documents.ThemeMismatch += (object sender, EventArgs e) => 
			{
				ShowConfirmation(context.Resources.GetString(Resource.String.MsgOpenThemeMismatch), 
					Resource.String.ButtonYes, GeometryPadApp.Instance.Name,
					() => 
					{
						Options.Settings.Instance.SetValue("theme", _documents.DocumentThemeId);
					});
			};
			
			context.Title = _documents.DocumentTitle;
		}

		public void CreateNew()
		{
			_documents.CreateNew(null);
		}		
		
		public void Edit()
		{

		}
			
		/// <summary>
		/// Yes leads to save-as, whose result later calls ContinueFileOperation; No continues
		/// without saving; Cancel aborts the pending operation.
		/// </summary>
		void ShowSaveConfirmation(object sender, EventArgs e)
		{
			ShowYesNoCancel(_context.Resources.GetString(Resource.String.MsgSaveChanges), 
				Resource.String.MenuSave, 
				() => { ShowSaveAs(); },
				() => { _documents.ContinueFileOperation(); },
				() => { _documents.CancelFileOperation(); }
			);
		}

		public void ShowSaveAs() {
			ShowFolderView(FolderViewActivity.Command.Save, ResultCodeSave);
		}

		public void ShowOpenFile()
		{
			ShowFolderView(FolderViewActivity.Command.Open, ResultCodeOpen);
		}

		/// <summary>
		/// Data must be non-null; its extra holds a location string that FileUtils.GetLocation
		/// splits into a file system and a path. Save returns true after saving and resuming any
		/// pending operation. Open loads the file and returns false, as do unknown codes.
		/// </summary>
		public bool ProcessActivityResult(int requestCode, Intent data)
		{
			if (requestCode == ResultCodeSave)
			{
				var value = data.GetStringExtra("stem.saveresult");
				var loc = FileUtils.GetLocation(value);					
				var fs = FileSystemFactory.Create(_context, loc.FileSystem);

				_documents.SaveAs(fs, fs.Resolve(fs.Root, loc.Path));
				_documents.ContinueFileOperation();
				
				return true;
			}
			else 
			if (requestCode == ResultCodeOpen)
			{
				var value = data.GetStringExtra("stem.openresult");
				var loc = FileUtils.GetLocation(value);

				_documents.OpenDocument(loc.FileSystem, loc.Path, null);
			}

			return false;
		}

		/// <summary>
		/// Opens the browser at the root path of the document's file system; for a save with a file
		/// open, the current name is prefilled.
		/// </summary>
		void ShowFolderView(FolderViewActivity.Command cmd, int resultCode)
		{
			var intent = new Intent (_context, typeof(FolderViewActivity));
			intent.PutExtra("stem.mode", (int)cmd);
			intent.PutExtra("stem.fs", _documents.DocumentFileSystem);
			intent.PutExtra("stem.path", string.Empty);

			if (cmd == FolderViewActivity.Command.Save && _documents.HasFileOpened)
			{
				intent.PutExtra("stem.name", _documents.DocumentName);
			}
		
			_context.StartActivityForResult (intent, resultCode);
		}

		public void DeleteFile()
		{
			// The message is formatted with the document name, and only the Delete button calls
			// DeleteFile.
			ShowConfirmation(ResourceManager.Instance.getString(string.Empty, "MsgConfirmDeleteFile", new string[] { _documents.DocumentName }), 
				Resource.String.ButtonDelete, Resource.String.MenuDelete,
				() => 
				{
					_documents.DeleteFile();
				});
		}

		void ShowConfirmation(string message, int buttonOK, int titleId, Action actionOK, 
			Action actionCancel = null)
		{
			// A titleId of 0 means the dialog gets no title.
			string title = titleId != 0 ? _context.Resources.GetString(titleId) : null;
			ShowConfirmation(message, buttonOK, title, actionOK, actionCancel);
		}

		void ShowConfirmation(string message, int buttonOK, string title, Action actionOK, 
			Action actionCancel = null)
		{
			var builder = new AlertDialog.Builder(_context);
			
			if (title != null)
			{
				builder.SetTitle(title);
			}

			builder.SetMessage(message);
			builder.SetPositiveButton(buttonOK, (object sender, DialogClickEventArgs e) => 
			{
				actionOK();
			});

			builder.SetNegativeButton(Resource.String.ButtonCancel, (object sender, DialogClickEventArgs e) => 
			{
				if (actionCancel != null)
				{
					actionCancel();
				}
			});

			var alert = builder.Create();
			alert.Show();	
		}

		/// <summary>
		/// actionYes must not be null; No and Cancel may be null, in which case those buttons only
		/// dismiss the dialog.
		/// </summary>
		void ShowYesNoCancel(string message, int titleId, Action actionYes, Action actionNo, 
			Action actionCancel = null)
		{
			var builder = new AlertDialog.Builder(_context);
			builder.SetTitle(titleId);
			builder.SetMessage(message);
			builder.SetPositiveButton(Resource.String.ButtonYes, (object sender, DialogClickEventArgs e) => 
			{
				actionYes();
			});

			builder.SetNegativeButton(Resource.String.ButtonNo, (object sender, DialogClickEventArgs e) => 
			{
				if (actionNo != null)
				{
					actionNo();
				}
			});

			builder.SetNeutralButton(Resource.String.ButtonCancel, (object sender, DialogClickEventArgs e) => 
			{
				if (actionCancel != null)
				{
					actionCancel();
				}
			});

			var alert = builder.Create();
			alert.Show();
		}

		void ErrorMessage(string message)
		{			
			var builder = new AlertDialog.Builder(_context);
			builder.SetMessage(message);
			// The OK button does nothing beyond dismissing the dialog.
			builder.SetPositiveButton(Resource.String.ButtonOk, (object sender, DialogClickEventArgs e) => 
			{

			});

			var alert = builder.Create();
			alert.Show();	
		}
	}
}
