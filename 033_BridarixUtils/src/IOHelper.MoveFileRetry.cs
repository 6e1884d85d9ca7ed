using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Moves the file to the target (which must not exist), trying again a few times while another
        /// process holds it.
        /// </summary>
        public static void MoveFileRetry(string sourcePath, string targetPath)
        {
            retryWhileHeld(() => BridarixUtilsFileSystem.Default.File.Move(sourcePath, targetPath));
        }
    }
}
