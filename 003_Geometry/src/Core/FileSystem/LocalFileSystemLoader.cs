/*
 * Reads a local document's whole contents in one synchronous call, with the path taken against the
 * owning LocalFileSystem's root. It passes the bytes or the exception message to the callback
 * before returning, and Cancel has nothing to stop.
 */
using System;
using System.IO;

namespace Geometry.Core.FileSystem
{
    public class LocalFileSystemLoader : IFileSystemLoader
    {
        private LocalFileSystem _fs;

        public LocalFileSystemLoader(LocalFileSystem fs)
        {
            _fs = fs;
        }

        #region IFileSystemLoader implementation

        public void LoadData(FileMetaData file, FileLoadedDelegate callback)
        {
            try
            {
                var data = File.ReadAllBytes(_fs.FullPath(file.Path));
                callback(data, true, null);
            }
            catch (Exception ex)
            {
                callback(null, false, ex.Message);
            }
        }

        public void Cancel() { }
        #endregion
    }
}
