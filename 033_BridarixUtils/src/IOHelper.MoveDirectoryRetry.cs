using System.Linq;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Moves the directory to the target, trying again a few times while another process holds it. Callers use it
        /// both as IOHelper.MoveDirectoryRetry(a, b) and as a.MoveDirectoryRetry(b). Most of them create the target
        /// folder first (082's chained import, 038's muse import): an empty target is taken over by the moved folder.
        /// </summary>
        public static void MoveDirectoryRetry(this string sourcePath, string targetPath)
        {
            retryWhileHeld(() =>
            {
                var directory = BridarixUtilsFileSystem.Default.Directory;
                if (directory.Exists(targetPath) && !directory.EnumerateFileSystemEntries(targetPath).Any())
                    directory.Delete(targetPath);
                directory.Move(sourcePath, targetPath);
            });
        }
    }
}
