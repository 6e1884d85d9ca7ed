using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Whether the file exists, looked up through the library's file system like EnsureDirExists
        /// (062's ArchiveProjectFileNameHelper, 120's ReportsManager).
        /// </summary>
        public static bool FileExists(string path)
        {
            return BridarixUtilsFileSystem.Default.File.Exists(path);
        }
    }
}
