/*
 * Writes a document's bytes to its path under the owning LocalFileSystem's root, replacing any
 * existing file. Success, or the exception message, is passed to the callback before the method
 * returns.
 */
using System;
using System.IO;

namespace Geometry.Core.FileSystem
{
    public class LocalFileSystemUploader : IFileSystemUploader
    {
        private LocalFileSystem _fs;

        public LocalFileSystemUploader(LocalFileSystem fs)
        {
            _fs = fs;
        }

        public void Upload(FileMetaData file, byte[] data, OperationCompleteDelegate callback)
        {
            try
            {
                File.WriteAllBytes(_fs.FullPath(file.Path), data);
                callback(true);
            }
            catch (Exception ex)
            {
                callback(false, ex.Message);
            }
        }
    }
}
