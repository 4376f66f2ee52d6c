/*
 * Writes a whole byte array to a Dropbox path, opening the file if it exists or creating it if
 * not. It reports success, or the DBException message, through the callback.
 */
using DropboxSync.Android;

namespace Geometry.Core.FileSystem
{
	public class DropboxFileUploader : IFileSystemUploader
	{
		DBFileSystem _db;

		public DropboxFileUploader(DBFileSystem db) {
			_db = db;
		}

		public void Upload (FileMetaData file, byte[] data, OperationCompleteDelegate callback)
		{
			try {
				var path = new DBPath (file.Path);
				var dbfile = _db.Exists (path) ? _db.Open (path) : _db.Create (path);
				dbfile.WriteStream.Write (data, 0, data.Length);
				dbfile.Close ();
				callback (true, null);
			}
			catch (DropboxSync.Android.DBException ex) {
				callback (false, ex.Message);
			}
		}
	}
}
