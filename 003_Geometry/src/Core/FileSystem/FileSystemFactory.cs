/*
 * Returns an initialized file system for a location id. The id "local" yields a new
 * LocalFileSystem rooted at the app's files directory, and any other id yields the shared
 * DropboxFileSystem instance.
 */
using System;
using Android.Content;
using Geometry.UI.Core.Options;

namespace Geometry.Core.FileSystem
{
    public static class FileSystemFactory
    {
        public static IFileSystem Create(Context context, String id)
        {
            IFileSystem result;
            if (id == "local")
            {
                result = new LocalFileSystem(context.FilesDir.AbsolutePath);
                // One time migration from air to Xamarin.
                if (!Settings.Instance.GetBool("documentsConverted", false))
                {
                    try
                    {
                        (result as LocalFileSystem).MoveDocumentsFrom("/data/data/air.com.lansania.GeomWorkbook/com.lansania.GeomWorkbook/Local Store");

                    }
                    catch (Exception)
                    {
                    }
                    // The flag is stored after the attempt whether or not the copy worked, so the
                    // migration runs at most once per installation.
                    Settings.Instance.SetValue("documentsConverted", true);
                }
            }
            else
                result = DropboxFileSystem.Instance;

            // Initialize runs on every call, including each time the shared instance is handed
            // out.
            result.Initialize();
            return result;
        }
    }
}
