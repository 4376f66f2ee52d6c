/*
 * Callback for a folder listing: the files, a success flag and an optional error.
 */
using System.Collections.Generic;

namespace Geometry.Core.FileSystem {
    public delegate void FilesEnumeratedDelegate(List<FileMetaData> files, bool result, string error = null);
}
