/*
 * Optional capabilities a file system can report through HasFeature. Folders is the only one.
 */
namespace Geometry.Core.FileSystem {
    public enum FileSystemFeature {
        Folders
    }
}
