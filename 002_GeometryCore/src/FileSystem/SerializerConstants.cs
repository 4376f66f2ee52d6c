/*
 * Shared constants for saving: the size of the recent list, the default document name and the file
 * extension.
 */
namespace Geometry.Core.FileSystem {
    public static class SerializerConstants {
        public const int RecentCount = 5;
        public const string DefaultName = "__new";

        public const string FileExtension = "geom";
    }
}
