/*
 * Completion callback for a load, carrying the bytes, a success flag and error text.
 */
namespace Geometry.Core.FileSystem {
    public delegate void FileLoadedDelegate(byte[] data, bool result, string error);
}
