using System.IO;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// The copy the HTML filter's export and font substitution call (<c>CopyFileWithoutReadonlyFlagKeepOriginalWriteTime</c>,
    /// in no part; Bridarix.Utils.IOHelper lacks it), written from its callers; the other IOHelper calls of this part go to
    /// Bridarix.Utils.IOHelper.
    /// </summary>
    internal static class IOHelper
    {
        /// <summary>Copies the file over the target (a read-only target made writable first); the target keeps the source's write time.</summary>
        internal static void CopyFileWithoutReadonlyFlagKeepOriginalWriteTime(string sourcePath, string targetPath)
        {
            if (File.Exists(targetPath))
            {
                File.SetAttributes(targetPath, File.GetAttributes(targetPath) & ~FileAttributes.ReadOnly);
            }
            File.Copy(sourcePath, targetPath, true);
            File.SetAttributes(targetPath, File.GetAttributes(targetPath) & ~FileAttributes.ReadOnly);
            File.SetLastWriteTimeUtc(targetPath, File.GetLastWriteTimeUtc(sourcePath));
        }

        internal static void DeleteFileRetry(string filePath)
        {
            Bridarix.Utils.IOHelper.DeleteFileRetry(filePath);
        }
    }
}
