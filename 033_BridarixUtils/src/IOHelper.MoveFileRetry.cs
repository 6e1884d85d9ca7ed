using System.IO;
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
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    BridarixUtilsFileSystem.Default.File.Move(sourcePath, targetPath);
                    return;
                }
                catch (IOException) when (attempt < 5)
                {
                    System.Threading.Thread.Sleep(100 * attempt);
                }
            }
        }
    }
}
