/*
 * Manages the one document shown on a GraphPaper: which file it is bound to, whether it has
 * unsaved edits, and how it is opened, saved, cleared and remembered between sessions through
 * settings. Opening a file and creating a new document both go through Close, which saves, asks
 * for confirmation through SaveConfirmation and waits for ContinueFileOperation, or goes straight
 * on, and then runs a completion step. Loads and saves call a loader or uploader whose callbacks
 * update state and raise events. A document with no file is bound to a local placeholder,
 * __new.geom, which the title, the recent list and HasFileOpened treat as no file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.Content;
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Events;
using Geometry.UI.Core.Options;
using Geometry.Core.FileSystem;
using Geometry.Core.Serialization;
using Geometry.Core.UI;
using System.Text;


namespace Geometry.UI.Core
{
    /// <summary>
    /// Carries the file system id and path of the file about to be opened, raised through
    /// OpenStart.
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs()
        {
        }

        public String FileSystemId { get; set; }
        public String Path { get; set; }
    }

	public class DocumentTools
	{
        private GraphPaper _paper;
        private Context _context;
        private String _fileSystemId;
        private String _filePath;
        private IFileSystem _fs;
        private FileMetaData _file;
        /// <summary>
        /// Set by every undo/redo change; cleared by LoadDocument, ClearDocument and SaveAs.
        /// </summary>
        private bool _modified;
       
        /// <summary>
        /// Static, so it outlives any one instance; OpenDefault loads it and then sets it back to
        /// null, so it is used once.
        /// </summary>
        private static byte[] _startupData;

        /// <summary>
        /// Describes a requested or running open; IsSilent suppresses the error report when the
        /// load fails.
        /// </summary>
        private class OpenFileAction
        {
            public OpenFileAction()
            {
            }

            public String FileSystemId { get; set; }
            public String Path { get; set; }
            public bool IsSilent { get; set; }
            public IFileSystemLoader Downloader { get; set; }
            
        }

        private static DocumentTools _instance = null;

        private String _documentTitle = string.Empty;
        /// <summary>
        /// The open requested by OpenDocument, held across Close until CompleteOpenDocument starts
        /// it.
        /// </summary>
        private OpenFileAction _loadAction;
        private Action _openCompleteAction;
        private Action _newCompleteAction;
        private IFileSystemUploader _uploader;
        private Action _saveCompleteAction;
        private Action _saveConfirmationComplete;
        /// <summary>
        /// When true, Autosave is switched back on after a load. Reopening the file already open
        /// stores the previous Autosave value here and turns Autosave off, so Close discards the
        /// unsaved edits instead of writing them before the reload.
        /// </summary>
        private bool _resetAutoSave = true;
        /// <summary>
        /// The download in progress; OnFileLoaded does nothing while this is null.
        /// </summary>
        private OpenFileAction _openAction;
        
        public DocumentTools(Context context, GraphPaper paper)
		{
            _context = context;
            _paper = paper;
            // Every undo/redo change marks the document as modified.
            _paper.UndoRedoManager.Change += (sender, e) => _modified = true;

            _instance = this;
		}

        public void OpenDefault()
        {
            var fullPath = Settings.Instance.GetString("activeDocument", string.Empty);
            var loc = string.IsNullOrEmpty(fullPath) ? null : FileUtils.GetLocation(fullPath);  
            if (loc != null && _startupData == null)
                AttachToFile(loc.FileSystem, loc.Path);
            else
                AttachToDefaultFile();

            // Check if there is a document passed as startup data.
            bool hadStartOption = _startupData != null;
            if (_startupData != null)
            {
                this.LoadDocumentFromBytes(_startupData);
                _startupData = null;
            }

            // Try and open the active document from the last session.
            if (hadStartOption || !OpenFileFrom(_fileSystemId, _filePath, true))
            {
                // Make sure this is a blank document.
                this.AttachToDefaultFile();
                OnFileNameChange();
            }
        }

        /// <summary>
        /// Loads the content as an unbound document marked modified, so the next Close offers to
        /// save it through ConfirmSave.
        /// </summary>
        public void OpenDocument(byte[] data)
        { 
            LoadDocumentFromBytes(data);
            AttachToDefaultFile(); // meaning there is no file attached.
            this._modified = true;
            OnFileNameChange();
            _paper.Validate(null);
        }

        /// <summary>
        /// Records the open to perform and runs it after Close has saved or confirmed. The
        /// completion callback runs after the load has been started.
        /// </summary>
        public void OpenDocument(String fileSystemId, String path, Action completeAction)
        {
            _resetAutoSave = true;
            if (_fileSystemId == fileSystemId && path == _filePath)
            {
                _resetAutoSave = _paper.Autosave;
                _paper.Autosave = false;
            }

            // Save the callback and do the load after the file is closed.
            _openCompleteAction = completeAction;
            _loadAction = new OpenFileAction()
            {
                FileSystemId = fileSystemId,
                Path = path,
                IsSilent = false
            };

            Close(new Action(this.CompleteOpenDocument));
        }
        
        /// <summary>
        /// The recent entry is removed and the document cleared immediately; a deletion error is
        /// reported later through OnDeleteComplete.
        /// </summary>
        public void DeleteFile()
        {
            if (_file != null && _fs != null)
            {
                _fs.DeleteFile(_file, OnDeleteComplete);
                RemoveFileFromRecent(_fileSystemId, _filePath);
                ClearDocument();
            }
        }

		public event EventHandler Change;
		public event EventHandler<FileEventArgs> OpenStart;
        public event EventHandler OpenComplete;
        public event EventHandler OperationError;
        public event EventHandler ThemeMismatch;
        public event EventHandler SaveConfirmation;

        /// <summary>
        /// Only the placeholder counts as no file; a null _file also gives true.
        /// </summary>
        public bool HasFileOpened { get { return !IsDefaultFile(this._file); } }
		public String DocumentTitle { get { return _documentTitle; } }
		public String LastError { get; set; }
        public String DocumentThemeId { get; private set; }
		public bool IsModified { get { return _modified; } }
        /// <summary>
        /// Falls back to "local" when no file system is bound.
        /// </summary>
        public String DocumentFileSystem { get { return _fs != null ? _fs.Id : "local"; } }
        public String DocumentName { get { return _file != null ? FileUtils.GetFileDisplayName(_file) : string.Empty; } }
        /// <summary>
        /// Stored as one setting separated by ';', most recent first, with at most five entries.
        /// </summary>
        public static String[] RecentFiles { get { return Settings.Instance.GetStringArray("recentList", ';'); } }

        /// <summary>
        /// Also drops a pending save confirmation and a queued open, so a later
        /// ContinueFileOperation does nothing.
        /// </summary>
        public void CancelFileOperation()
        {
            if (_openAction != null)
            {
                _openAction.Downloader.Cancel();
                _openAction = null;
            }

            _saveConfirmationComplete = null;
            _loadAction = null;
        }

        /// <summary>
        /// Writes only when Autosave is on or forceSave is set; otherwise completeAction runs at
        /// once. A started save finishes through OnFileUploaded.
        /// </summary>
        public void SaveChanges(Action completeAction, bool forceSave = false)
        {
            var fileSaveNeeded = _paper.Autosave || forceSave;

            if (fileSaveNeeded)
            {
                if (_file != null)
                    SaveToFile(_file, completeAction);
            }
            else if (completeAction != null)
                completeAction();
        }

        /// <summary>
        /// Rebinds to the target, records it as recent, updates the title and forces a write, so
        /// the current content reaches the new file even with Autosave off.
        /// </summary>
        public void SaveAs(IFileSystem fs, FileMetaData file)
        {
            AttachToFile(fs.Id, file.Path);
            AddFileToRecent(fs.Id, file.Path);
            OnFileNameChange();
			this._modified = false;
            SaveChanges(null, true);
        }

        /// <summary>
        /// Goes through the same Close path as opening; CompleteCreateNew then runs the callback,
        /// clears the paper and turns Autosave on.
        /// </summary>
        public void CreateNew(Action completeAction)
        {
            _newCompleteAction = completeAction;
            Close(new Action(this.CompleteCreateNew));
        }

        /// <summary>
        /// Resumes the step that ConfirmSave held back, at most once.
        /// </summary>
        public void ContinueFileOperation()
        {
            if (_saveConfirmationComplete != null)
			{
                _saveConfirmationComplete();
				_saveConfirmationComplete = null;
			}
        }

        private void CompleteCreateNew()
        {
            if (_newCompleteAction != null)
            {
                _newCompleteAction();
                _newCompleteAction = null;
            }

            ClearDocument();
            _paper.Autosave = true;
        }

        /// <summary>
        /// An unbound document with objects, or any modified one, needs attention. An unbound one
        /// asks for confirmation; a bound one is saved under the usual SaveChanges rule, and the
        /// handler runs without waiting for the upload. Example: unbound, unmodified, 3 objects →
        /// ConfirmSave.
        /// </summary>
        private void Close(Action completeHandler)
        {
            if (this.IsModified || (this.IsDefaultFile(this._file) && _paper.Objects.Count > 0))
            {
                if (IsDefaultFile(this._file))
                    ConfirmSave(completeHandler);
                else
                {
                    SaveChanges(null);
                    completeHandler.Invoke();
                }
            }
            else
            {
                // No need to save.
                completeHandler.Invoke();
            }
        }

        // Should always be called after openning a document or creating a new one.
        private void SaveToFile(FileMetaData file, Action completeAction)
        {
            // Only one upload runs at a time: _uploader stays set until OnFileUploaded clears it,
            // and a request made in between is ignored.
            if ((_fs != null) && (_uploader == null))
            {
                _saveCompleteAction = completeAction;

                _uploader = _fs.CreateUploader();
                // The paper is serialized at this moment, so edits made after this point are not
                // part of this upload.
                _uploader.Upload(file, SaveToBytes(), OnFileUploaded);
            }
        }

        /// <summary>
        /// Starts the queued open as a non-silent one, then runs the caller's callback once.
        /// </summary>
        private void CompleteOpenDocument()
        {
            if (_loadAction != null)
                OpenFileFrom(_loadAction.FileSystemId, _loadAction.Path, _loadAction.IsSilent);
		
			if (_openCompleteAction != null)
			{
				_openCompleteAction();
				_openCompleteAction = null;
			}
        }

        /// <summary>
        /// When no one handles SaveConfirmation, the handler is dropped, so the pending open or new
        /// document does not go ahead.
        /// </summary>
        private void ConfirmSave(Action completeHandler)
        {
            _saveConfirmationComplete = completeHandler;
			if (SaveConfirmation != null)
				SaveConfirmation.Invoke(this, EventArgs.Empty);
			else
				_saveConfirmationComplete = null;
		}

        /// <summary>
        /// LastError is overwritten on every upload, with null on success. Clearing _uploader
        /// allows the next save, and the stored completion runs once.
        /// </summary>
        private void OnFileUploaded(bool result, String error = null)
        {
            LastError = error;
            _uploader = null;
            if (!result)
                OnError();

            if (_saveCompleteAction != null)
            {
                _saveCompleteAction();
                _saveCompleteAction = null;
            }
        }

        /// <summary>
        /// Serializes a paper to XML and encodes it as UTF-8; it is static, so any paper can be
        /// serialized.
        /// </summary>
        public static byte[] SaveDocumentToBytes(GraphPaper paper)
        {
            GraphPaperSerializer s = new GraphPaperSerializer(new Geometry.Core.Serialization.XmlWorkbookSerializer());
            var data = s.save(paper);
            return UTF8Encoding.UTF8.GetBytes(data);
        }

        private byte[] SaveToBytes()
        {
            return SaveDocumentToBytes(this._paper);
        }

        private void AttachToDefaultFile()
        {
            AttachToFile("local", FileUtils.DocumentNameToFileName("__new"));
        }

        /// <summary>
        /// A file system is created through the factory on every call; if none is returned, _file
        /// is set to null.
        /// </summary>
        private void AttachToFile(String fileSystemId, String path)
        {
            _fileSystemId = fileSystemId;
            _filePath = path;
            _fs = FileSystemFactory.Create(_context, _fileSystemId);
            if (_fs != null)
                _file = _fs.Resolve(_fs.Root, _filePath);
            else
                _file = null;
        }

        /// <summary>
        /// Builds the title as the app name, plus the file's display name in parentheses when a
        /// real file is bound; for example "drawing.geom" adds " (drawing)". It then stores the
        /// location so OpenDefault can restore it, and raises Change.
        /// </summary>
        private void OnFileNameChange()
        {
            _documentTitle = GeometryPadApp.Instance.Name;
            bool opened = !IsDefaultFile(this._file);
            if (opened)
                _documentTitle += " (" + FileUtils.GetFileDisplayName(_file) + ")";

            Settings.Instance.SetValue("activeDocument", FileUtils.BuildFullFilePath(_fileSystemId, _filePath));
            OnChange();
        }

        /// <summary>
        /// File names are stored without their extension, so "__new.geom" matches "__new".
        /// </summary>
        private bool IsDefaultFile(FileMetaData file)
        {
            return file != null && file.Name == "__new";
        }

        /// <summary>
        /// Returns false only when the file system or the file cannot be resolved. True means the
        /// load has started, and the outcome arrives in OnFileLoaded.
        /// </summary>
        private bool OpenFileFrom(String fileSystemId, String path, bool silent = false)
        {
            var fs = FileSystemFactory.Create(_context, fileSystemId);
            if (fs == null)
                return false;

            var file = fs.Resolve(fs.Root, path);
            if (file == null)
                return false;

            if (OpenStart != null)
                OpenStart(this, new FileEventArgs()
                      {
                          FileSystemId = fileSystemId,
                          Path = path
                      });

            var downloader = fs.CreateLoader();
            // Set before LoadData because a synchronous loader, such as the local one, calls
            // OnFileLoaded from inside LoadData.
            _openAction = new OpenFileAction()
            {
                FileSystemId = fileSystemId,
                Path = path,
                IsSilent = silent,
                Downloader = downloader
            };


            downloader.LoadData(
                file,
                OnFileLoaded);

            return true;
        }

        /// <summary>
        /// On success the bytes become the document. On failure an error is reported unless the
        /// open was silent, the file is dropped from the recent list, and the paper is cleared.
        /// </summary>
        private void OnFileLoaded(byte[] data, bool result, String error)
        {
            // CancelFileOperation nulls _openAction, so a callback arriving after cancel is ignored.
            if (_openAction == null)
                return;

            if (result)
            {
                LoadDocument(_openAction.FileSystemId, _openAction.Path, data);
            }
            else
            {
                // attempted to load default file, but nothing was saved
                if (!_openAction.IsSilent)
                {
                    LastError = error;
                    OnError();
                }

                RemoveFileFromRecent(_openAction.FileSystemId, _openAction.Path);
                ClearDocument();
            }

            // Example: if Autosave was on before reopening the same file, it is turned back on
            // here; if it was off, it stays off. The flag then returns to true for the next open.
            if (_resetAutoSave)
                _paper.Autosave = true;
            _resetAutoSave = true;

            if (OpenComplete != null)
                OpenComplete(this, EventArgs.Empty);

            _openAction = null;
        }

        /// <summary>
        /// LoadDocumentFromBytes first rebinds to the placeholder through ClearDocument;
        /// AttachToFile and OnFileNameChange then bind the real file and store its location.
        /// _modified is cleared after both steps.
        /// </summary>
        private void LoadDocument(String fileSystemId, String path, byte[] data)
        {
            LoadDocumentFromBytes(data);

            AttachToFile(fileSystemId, path);
            _modified = false;

            AddFileToRecent(fileSystemId, path);
            OnFileNameChange();
            OnChange();
        }

        /// <summary>
        /// Clears, then deserializes the UTF-8 XML into the paper. An empty theme on either side
        /// counts as "white", so an app theme other than white with an unthemed document raises
        /// ThemeMismatch.
        /// </summary>
        private void LoadDocumentFromBytes(byte[] data)
        {
            ClearDocument();

            GraphPaperDeserializer w = new GraphPaperDeserializer(new Geometry.Core.Serialization.XmlWorkbookDeserializer());
            w.load(UTF8Encoding.UTF8.GetString(data), _paper);

            var appTheme = Settings.Instance.GetString("theme", string.Empty);
            if (appTheme == null || appTheme.Length == 0)
                appTheme = "white";

            var docTheme = w.getThemeId();

            if (docTheme == null || docTheme.Length == 0)
                docTheme = "white";

            DocumentThemeId = docTheme;
            if (appTheme != docTheme && ThemeMismatch != null)
                ThemeMismatch(this, EventArgs.Empty);

            if (_resetAutoSave)
                _paper.Autosave = true;
        }

        /// <summary>
        /// Empties the paper and its undo history, rebinds to the placeholder, refreshes the title
        /// and marks the document unmodified.
        /// </summary>
        private void ClearDocument()
        {
            _paper.RemoveAll();
            _paper.UndoRedoManager.clear();
            AttachToDefaultFile();
            OnFileNameChange();
            this._modified = false;
            Settings.Instance.SetValue("activeDocument", FileUtils.BuildFullFilePath("local", FileUtils.DocumentNameToFileName("__new")));
        }

        private void OnError()
        {
            if (OperationError != null)
                OperationError(this, EventArgs.Empty);
        }

        private void OnChange()
        {
            if (Change != null)
                Change(this, new EventArgs());
        }

        /// <summary>
        /// Example: adding c to [a,b,c,d,e] gives [c,a,b,d,e]; adding f gives [f,a,b,c,d]. The
        /// placeholder is excluded by its name.
        /// </summary>
        private void AddFileToRecent(String fileSystemId, String path)
        {
            // Exclude the default document.
            if (!Path.GetFileNameWithoutExtension(path).Equals("__new"))
            {
                var fullName = FileUtils.BuildFullFilePath(fileSystemId, path);

                var recent = RecentFiles;
                List<String> recentList = new List<String>(recent);
                int index = recentList.IndexOf(fullName);
                if (index >= 0)
                    recentList.Remove(fullName);

                recentList.Insert(0, fullName);
                if (recentList.Count > 5)
                    recentList.RemoveRange(5, recentList.Count - 5);

                Settings.Instance.SetValue("recentList", recentList.ToArray(), ';');
            }
        }

        public static void RemoveFileFromRecent(String fileSystemId, String path)
        {
            var fullName = FileUtils.BuildFullFilePath(fileSystemId, path);

            var recent = RecentFiles;
            List<String> recentList = new List<String>(recent);
            recentList.Remove(fullName);
            Settings.Instance.SetValue("recentList", recentList.ToArray(), ';');
        }

        /// <summary>
        /// Only failures need handling: they store the message and raise OperationError.
        /// </summary>
        private void OnDeleteComplete(bool result, String error = null)
        {
            if (!result)
            {
                LastError = error;
                OnError();
            }
        }
	}

	
}
