/*
 * Contract for a storage back end. After Initialize it exposes a Root folder, lists, resolves,
 * creates and deletes entries, and reports through callbacks. It also hands out loaders and
 * uploaders for file content, and being IDisposable lets its owner release it.
 */
using System;

namespace Geometry.Core.FileSystem {
    public interface IFileSystem : IDisposable {
        
        string Id { get; }
        bool IsInitialized { get; }

        void Initialize();

        FileMetaData Root { get; }
        
        void EnumerateFiles(FileMetaData folder, FilesEnumeratedDelegate callback);
        FileMetaData GetParent(FileMetaData file);
        FileMetaData Resolve(FileMetaData folder, string path);

        void CreateFolder(FileMetaData parent, string name, OperationCompleteDelegate callback);
        void DeleteFile(FileMetaData file, OperationCompleteDelegate callback);

        IFileSystemLoader CreateLoader();
        IFileSystemUploader CreateUploader();
        
        bool HasFeature(FileSystemFeature feature);
    }
}
