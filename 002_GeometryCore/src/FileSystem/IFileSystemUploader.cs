/*
 * Writes a byte array to a file and reports completion through a callback.
 */
namespace Geometry.Core.FileSystem {
    public interface IFileSystemUploader {
        void Upload(FileMetaData file, byte[] data, OperationCompleteDelegate callback);
    }
}
