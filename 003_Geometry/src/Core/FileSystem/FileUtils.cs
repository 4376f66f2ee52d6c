using System;
using System.IO;
using System.Text;

namespace Geometry.Core.FileSystem
{
    public static class FileUtils
    {
        public static String GetFileDisplayName(FileMetaData file)
        {
            if (file.IsFolder)
                return file.Name;
            // Files show their name without extension; folders keep the full name.
            return file.Name != null ? Path.GetFileNameWithoutExtension(file.Name) : string.Empty;
        }

		public static String BuildFullFilePath(String fileSystemId, String path)
		{
			return fileSystemId + "://" + path;
		}

		public static LocationMetaData GetLocation(String fullPath)
		{
			var result = new LocationMetaData(string.Empty, string.Empty);
			
            // Parse the file system id and the path.
			var pos = fullPath.IndexOf("://");
			if (pos >= 0)
			{
				result.FileSystem = fullPath.Substring(0, pos);
				result.Path = fullPath.Substring(pos + 3);
			}
			else
			{
				result.FileSystem = "local";
				result.Path = fullPath;
			}
			
			return result;
		}
        
        public static String DocumentNameToFileName(String documentName)
        {
            return MakeFileName(documentName, "geom");
        }

        public static String MakeFileName(String name, String ext)
        {
            return name + "." + ext;
        }

        public static String GetRelativePath(String p_fullDestinationPath, String p_startPath)
        {
            // The start path is made absolute and trimmed of separators; the destination is
            // trimmed the same way but not made absolute, so it must already be absolute.
            String[] a_Source = Path.GetFullPath(p_startPath).Trim(new Char[] { Path.DirectorySeparatorChar }).Split(new Char[] { Path.DirectorySeparatorChar });
            String[] a_Dest = p_fullDestinationPath.Trim(new Char[] { Path.DirectorySeparatorChar }).Split(new Char[] { Path.DirectorySeparatorChar });

            // Find common root
            int l_common_length = 0;

            // The common prefix is matched case-insensitively.
            for (; l_common_length < a_Source.Length && (l_common_length < a_Dest.Length) && (a_Source[l_common_length].Equals(a_Dest[l_common_length], StringComparison.InvariantCultureIgnoreCase)); l_common_length++) ;

            // With no shared segment the destination is returned unchanged.
            if (l_common_length == 0)
                return p_fullDestinationPath;

            // build up the relative pStartPath
            StringBuilder sb_RelativePath = new StringBuilder();

            // Add on the ..
            for (int i1 = l_common_length; i1 < a_Source.Length; i1++)
            {
                sb_RelativePath.Append(".." + Path.DirectorySeparatorChar);
            }

            // Add on the folders
            for (int i1 = l_common_length; i1 < a_Dest.Length; i1++)
            {
                sb_RelativePath.Append(a_Dest[i1] + Path.DirectorySeparatorChar);
            }
            // Drops the trailing separator; if both paths are identical the builder is empty and
            // is left as it is.
            if (sb_RelativePath.Length > 0)
                sb_RelativePath.Length--;

            return sb_RelativePath.ToString();
        }
    }
}
