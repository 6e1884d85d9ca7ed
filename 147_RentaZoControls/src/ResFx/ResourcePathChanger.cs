// Written for the build (no part held it): moves a resource folder to the place the user chose (147's light resource
// path and 120's Muse path changers call it at start-up, when a change is pending).
using System;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.Controls.ResFx
{
    public static class ResourcePathChanger
    {
        /// <summary>True when the folder holds nothing (a folder that does not exist yet counts as empty).</summary>
        public static bool IsDirectoryEmpty(string folder) => IOHelper.IsDirectoryEmpty(folder);

        /// <summary>
        /// Moves the old folder, with all it holds, to the new (empty) folder's place, then calls onFinished, which
        /// records the new path. With no old folder there is nothing to move.
        /// </summary>
        public static void CheckIfPathChangeIsPendingAndExecute(string newFolder, string oldFolder, Action onFinished)
        {
            if (Directory.Exists(oldFolder))
            {
                if (Directory.Exists(newFolder))
                    Directory.Delete(newFolder);
                oldFolder.MoveDirectoryRetry(newFolder);
            }
            onFinished();
        }
    }
}
