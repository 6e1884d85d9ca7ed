// Missing from the first commit: written from its callers (RentaZo.ClientBackup.Logic's RestoreJob,
// RentaZo.Project, RentaZo.Migration, RentaZo.TranslationMemory, RentaZo.Translation).
using System.IO;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Copies the folder with all its files and subfolders into the target folder (created when
        /// missing); files already there are overwritten. A missing source folder throws.
        /// </summary>
        public static void RecursiveCopyDirectory(string sourceFolder, string targetFolder)
        {
            if (!BridarixUtilsFileSystem.Default.Directory.Exists(sourceFolder))
                throw new DirectoryNotFoundException(sourceFolder);
            CopyContentOfFolder(sourceFolder, targetFolder);
        }

        /// <summary>
        /// Clears read-only and other attributes of every file and folder below the path, so it can be deleted.
        /// </summary>
        public static void SetFileAttributesToNormalRecursively(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            foreach (var dir in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories))
                new DirectoryInfo(dir).Attributes = FileAttributes.Directory;
        }

        public static void SetFileAttribute(string filePath, FileAttributes attributes)
        {
            File.SetAttributes(filePath, attributes);
        }

        /// <summary>
        /// Moves the file; where it can't be moved (another volume, a file in use) it is copied instead,
        /// leaving the source in place. With overwrite off, an existing target makes it throw.
        /// </summary>
        public static void LongPathMoveOrCopyFile(string sourcePath, string targetPath, bool overwrite)
        {
            if (overwrite && File.Exists(targetPath))
                File.Delete(targetPath);
            try
            {
                File.Move(sourcePath, targetPath);
            }
            catch (IOException) when (!File.Exists(targetPath))
            {
                File.Copy(sourcePath, targetPath, overwrite);
            }
        }
    }
}
