using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Moves the directory to the target (which must not exist), trying again a few times while another
        /// process holds it. Callers use it both as IOHelper.MoveDirectoryRetry(a, b) and as a.MoveDirectoryRetry(b).
        /// </summary>
        public static void MoveDirectoryRetry(this string sourcePath, string targetPath)
        {
            retryWhileHeld(() => BridarixUtilsFileSystem.Default.Directory.Move(sourcePath, targetPath));
        }
    }
}
