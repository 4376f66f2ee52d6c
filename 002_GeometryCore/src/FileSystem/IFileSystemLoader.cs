/*
 * Loads one file's bytes and reports through a callback, with Cancel for a pending load.
 */
namespace Geometry.Core.FileSystem {
    public interface IFileSystemLoader {
        void LoadData(FileMetaData file, FileLoadedDelegate callback);
        void Cancel();
    }
}
