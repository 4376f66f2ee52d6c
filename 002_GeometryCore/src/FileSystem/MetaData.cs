/*
 * Plain mutable records describing a file or folder entry, with its path, name, folder flag and
 * modification time, and a location given as a file system name plus a path.
 */
using System;

namespace Geometry.Core.FileSystem
{
    public class FileMetaData
    {
        public FileMetaData(string path, string name, bool isFolder,
            DateTime modDate)
        {
            Path = path;
            Name = name;
            IsFolder = isFolder;
            ModificationDate = modDate;
        }

        public string Path { get; set; }
        public string Name { get; set; }
        public bool IsFolder { get; set; }
        public DateTime ModificationDate { get; set; }
    }

    /// <summary>
    /// Identifies a place by a file system name together with a path inside it.
    /// </summary>
    public class LocationMetaData
    {
        public LocationMetaData(string fileSystem, string path)
        {
            FileSystem = fileSystem;
            Path = path;
        }

        public string FileSystem { get; set; }
        public string Path { get; set; }
    }
}
