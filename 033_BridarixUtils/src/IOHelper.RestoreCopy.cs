// Missing from the first commit: written from its callers (RentaZo.Project's RestoreFromBackupController,
// RentaZo.TranslationMemory's OldTMEngine): a restore moves a folder's content aside, copies the backup in and,
// if that fails, copies the old content back.
using System.IO;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Moves everything in the folder into the temporary folder's "Rollback" subfolder (emptied first); the folder
        /// itself stays, empty.
        /// </summary>
        public static void MoveCurrentContentToTempDirectory(string folder, string tempFolder)
        {
            string rollback = Path.Combine(tempFolder, "Rollback");
            if (Directory.Exists(rollback))
                Directory.Delete(rollback, true);
            Directory.CreateDirectory(rollback);
            if (!Directory.Exists(folder))
                return;
            foreach (var file in Directory.GetFiles(folder))
                File.Move(file, Path.Combine(rollback, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(folder))
                Directory.Move(dir, Path.Combine(rollback, Path.GetFileName(dir)));
        }

        /// <summary>
        /// Copies the folder into the target as RecursiveCopyDirectory does; the copies are not read-only and keep the
        /// originals' last write time.
        /// </summary>
        public static void RecursiveCopyFolderWithoutReadonlyFlagKeepOriginalWriteTime(string sourceFolder, string targetFolder)
        {
            RecursiveCopyDirectory(sourceFolder, targetFolder);
            foreach (var file in Directory.GetFiles(sourceFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(targetFolder, file.Substring(sourceFolder.Length).TrimStart('/', '\\'));
                File.SetAttributes(copy, File.GetAttributes(copy) & ~FileAttributes.ReadOnly);
                File.SetLastWriteTime(copy, File.GetLastWriteTime(file));
            }
        }
    }
}
