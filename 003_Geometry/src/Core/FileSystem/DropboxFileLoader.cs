/*
 * Reads the whole content of a Dropbox-synced file into one byte array and reports the outcome
 * through the callback. On success the callback gets the bytes, true and a null message. A short
 * read or a DBException gives null bytes, false and an error text. Cancel does nothing, so a load
 * always runs to completion.
 */
namespace Geometry.Core.FileSystem
{
    /// <summary>
    /// Dropbox file loader
    /// </summary>
    public class DropboxFileLoader:IFileSystemLoader
    {
        DropboxSync.Android.DBFileSystem _db;

        public DropboxFileLoader(DropboxSync.Android.DBFileSystem db)
        {
            _db = db;
        }
        #region IFileSystemLoader implementation
        public void LoadData(FileMetaData file, FileLoadedDelegate callback)
        {
            try {
                var path = new DropboxSync.Android.DBPath(file.Path);
                var f = _db.Open(path);
                // The file's reported size sets both the buffer length and how many bytes the loop
                // must read.
                var size = (int)f.Info.Size;
                var bytes = new byte[size];
                // Read is called until the buffer is full or the stream ends.
                var stream = f.ReadStream;
                var read = 0;
                int n;
                while (read < size && (n = stream.Read(bytes, read, size - read)) > 0)
                    read += n;
                f.Close();
                // A stream that ends early, for example after 60 of 100 bytes, is reported as a
                // failure, and the partial buffer is discarded.
                if (read < size) {
                    callback(null, false, "Unexpected end of file.");
                    return;
                }
                callback(bytes, true, null);
            } catch(DropboxSync.Android.DBException ex) {
                callback(null, false, ex.Message);
            }
        }

        public void Cancel()
        {
        }
        #endregion
    }
}
