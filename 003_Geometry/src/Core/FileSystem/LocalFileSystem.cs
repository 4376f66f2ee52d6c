/*
 * Stores documents on local storage under one root directory. Paths are kept relative to that
 * root: FullPath turns them into absolute paths, ShortPath turns them back, and FromPath wraps a
 * disk entry as FileMetaData. Every operation reports through a callback, invoked before the
 * method returns, instead of throwing. The loader and uploader it creates reach disk through its
 * internal FullPath, so they share the same root. MoveDocumentsFrom copies .geom files and their
 * folders from another directory tree into the root.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Geometry.Core.FileSystem;

namespace Geometry.Core.FileSystem
{
    public class LocalFileSystem : IFileSystem, IDisposable
    {
        /// <summary>
        /// Absolute root directory; every relative path is combined onto it.
        /// </summary>
        private String _rootPath = null;
        private FileMetaData _root;
        
        public LocalFileSystem(String rootPath)
        {
            _rootPath = rootPath;
            // The root has an empty path and is named "/"; GetParent treats both "/" and an empty
            // path as the top and returns null for them.
            _root = new FileMetaData(string.Empty, "/", true, DateTime.Now);
        }
		
		public void MoveDocumentsFrom(String path)
		{
			CopyDocumentFiles(path, _rootPath);
		}

        /// <summary>
        /// Recursive copy in which each entry has its own try block, so one entry that cannot be
        /// copied does not stop its siblings. Folders named "#SharedObjects" are skipped, and a
        /// file is copied only if its path ends with "geom".
        /// </summary>
        private void CopyDocumentFiles(String pathFrom, String pathTo)
        {
            // This call sits outside the per-entry try, so a missing source directory throws to
            // the caller.
            String[] entries = Directory.GetFileSystemEntries(pathFrom);

            foreach (var path in entries)
            {
                try {
                    if (Directory.Exists(path))
                    {
                        // Try and copy the folder and its contents.
                        String folder = Path.GetFileName(path);
                        if (folder == "#SharedObjects")
                            continue;
                        String folderTarget = Path.Combine(pathTo, folder);
                        // CreateDirectory also succeeds when the folder already exists, so the
                        // contents are merged into it.
                        Directory.CreateDirectory(folderTarget);
                        CopyDocumentFiles(path, folderTarget);
                    }
                    else if (File.Exists(path) && path.EndsWith("geom"))
                    {
                        // Try and copy the file.
                        String fileTarget = Path.Combine(pathTo, Path.GetFileName(path));
                        // Copy is called without overwrite, so a file that already exists in the
                        // target throws; the catch skips it and the existing file is kept.
                        File.Copy(path, fileTarget);
                    }
                }
                catch (Exception)
                {
                    // Skip entries that cannot be copied.
                }
            }
        }

        #region IFileSystem implementation
        public String Id { get { return "local"; } }
        public void Initialize() { }
        public void Dispose() { }
        public bool IsInitialized { get { return true; } }
        public FileMetaData Root { get { return _root; } }

        /// <summary>
        /// Lists only the folder's direct children, both files and subfolders, each wrapped by
        /// FromPath. The callback receives either the list or null with the exception message.
        /// </summary>
        public void EnumerateFiles(FileMetaData folder, FilesEnumeratedDelegate callback)
        {
            try
            {
                IEnumerable<String> filePaths = Directory.EnumerateFileSystemEntries(FullPath(folder.Path));
                var files = new List<FileMetaData>();
                foreach (var path in filePaths)
                    files.Add(FromPath(path));

                callback(files, true);
            }
            catch (Exception ex)
            {
                callback(null, false, ex.Message);
            }
        }

        /// <summary>
        /// The parent path is made relative to the root. For "a/b.geom" the parent directory is
        /// root/a, which gives "a". For "b.geom" the parent is the root itself; GetRelativePath
        /// returns an empty string for identical paths, and passing that empty path back in returns
        /// null.
        /// </summary>
        public FileMetaData GetParent(FileMetaData file)
        {
            if (file.Path == "/" || file.Path == string.Empty)
                return null;

            DirectoryInfo parent = Directory.GetParent(FullPath(file.Path));
            if (parent == null)
                return null;
            
            return new FileMetaData(FileUtils.GetRelativePath(parent.FullName, _rootPath), parent.Name, true, parent.LastWriteTime);
        }

        /// <summary>
        /// Example: with root "/r", an empty folder path and "__new.geom", the full path is
        /// "/r/__new.geom", the short path "__new.geom" and the name "__new". A path that does not
        /// exist still gets metadata, so null comes only from a failing FromPath.
        /// </summary>
        public FileMetaData Resolve(FileMetaData folder, String path)
        {
            return FromPath(FullPath(Path.Combine(folder.Path, path)));
        }

        public void CreateFolder(FileMetaData parent, String name, OperationCompleteDelegate callback)
        {
            try
            {
                Directory.CreateDirectory(FullPath(Path.Combine(parent.Path, name)));
                callback(true);
            }
            catch (Exception ex)
            {
                callback(false, ex.Message);
            }
        }

        /// <summary>
        /// Folders are deleted with all their contents. Unlike the other operations, this one
        /// accepts a null callback.
        /// </summary>
        public void DeleteFile(FileMetaData file, OperationCompleteDelegate callback)
        {
            try
            {
                if (file.IsFolder)
                    Directory.Delete(FullPath(file.Path), true);
                else
                    File.Delete(FullPath(file.Path));

                if (callback != null)
                    callback(true, null);
            }
            catch (Exception ex)
            {
                if (callback != null)
                    callback(false, ex.Message);
            }
        }

        public IFileSystemLoader CreateLoader()
        {
            return new LocalFileSystemLoader(this);
        }

        public IFileSystemUploader CreateUploader()
        {
            return new LocalFileSystemUploader(this);
        }

        /// <summary>
        /// Reports every feature as supported.
        /// </summary>
        public bool HasFeature(FileSystemFeature feature)
        {
            return true;
        }
        #endregion

        internal String FullPath(String path)
        {
            return Path.Combine(_rootPath, path);
        }

        /// <summary>
        /// Strips the root prefix and any leading separators; for example "/r/docs/a.geom" with
        /// root "/r" becomes "docs/a.geom". A path outside the root is returned unchanged.
        /// </summary>
        private String ShortPath(String path)
        {
            var result = path;
            if (path.StartsWith(_rootPath))
            {
                result = path.Substring(_rootPath.Length);
                result = result.TrimStart(Path.DirectorySeparatorChar);
            }
            return result;
        }

        /// <summary>
        /// A file is named without its extension and a folder keeps its full name. A path that
        /// exists as neither is described as a file with the current time, which lets Resolve
        /// describe files that have not been written yet.
        /// </summary>
        private FileMetaData FromPath(String path)
        {
            try
            {
                if (File.Exists(path))
                {
                    return new FileMetaData(ShortPath(path), Path.GetFileNameWithoutExtension(path), false, File.GetLastWriteTime(path));
                }
                else
                {
                    if (Directory.Exists(path))
                        return new FileMetaData(ShortPath(path), Path.GetFileName(path), true, File.GetLastWriteTime(path));
                    else
                        return new FileMetaData(ShortPath(path), Path.GetFileNameWithoutExtension(path), false, DateTime.Now);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
