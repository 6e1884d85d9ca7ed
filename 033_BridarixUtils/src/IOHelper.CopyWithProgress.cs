using System.IO;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Copies the folder with its files and subfolders into the target folder, one file a progress step (120's project
        /// archive and restore jobs); false when the progress is cancelled, leaving what was copied so far.
        /// </summary>
        public static bool RecursiveCopyDirectoryWithProgress(string sourceFolder, string targetFolder, ISimpleProgressContext progress)
        {
            string source = sourceFolder.TrimEnd('\\', '/');
            string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
            progress.MaxProgress = files.Length;
            progress.CurrentProgress = 0;
            Directory.CreateDirectory(targetFolder);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(targetFolder, dir.Substring(source.Length + 1)));
            foreach (string file in files)
            {
                if (progress.IsCancelled)
                    return false;
                File.Copy(file, Path.Combine(targetFolder, file.Substring(source.Length + 1)), true);
                progress.CurrentProgress++;
            }
            return true;
        }
    }
}
