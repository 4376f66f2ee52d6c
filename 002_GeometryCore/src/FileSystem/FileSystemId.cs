/*
 * String identifiers for the local, Dropbox and iCloud storage back ends.
 */
namespace Geometry.Core.FileSystem {
    public static class FileSystemId {
        public const string Local = "local";
        public const string Dropbox = "dropbox";
        public const string iCloud = "icloud";
    }
}
