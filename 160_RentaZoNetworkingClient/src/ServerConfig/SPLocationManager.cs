/*
 * Copies all files of a server project from a source folder to a destination through
 * IServerProjectManager, using the AsyncProcessingBase background runner with overall and
 * per-folder progress. The constructor sets success to true; CopyServerProjectFiles starts
 * CopyFiles and then returns that flag, which CopyFiles clears on a failed copy or cancellation
 * and handleCancel clears on cancel. Only a cancellation deletes the files already copied to the
 * destination.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using System.IO;

namespace RentaZo.Networking.Client.ServerConfig
{
    public class SPLocationManager : AsyncProcessingBase
    {
        IServerProjectManager projectManager;
        string source;
        string destination;
        bool success;

        public SPLocationManager(Form owner, IServerProjectManager projectManager, string source, string destination)
            : base(owner)
        {
            this.projectManager = projectManager;
            this.source = source;
            this.destination = destination;
            success = true;
        }

        /// <summary>
        /// Copies the server project files to the new location with reporting progress
        /// </summary>
        /// <returns>If successful returns true, if not returns false (if cancelled, it will delete the files from the destination directory)</returns>
        public bool CopyServerProjectFiles()
        {
            execInBackgroundWithProgress(CopyFiles, RentaZoResourceManager.Instance.GetString("ServerProject.CopyServerProjectFiles.Caption"));
            return success;
        }

        private void CopyFiles()
        {
            Dictionary<string, string[]> folderStructure = projectManager.GetServerProjectFolderStructure(source);

            // Total file count across all folders, used as the maximum for the overall progress
            // bar.
            int count = 0;
            foreach (KeyValuePair<string, string[]> kvp in folderStructure)
            {
                count += kvp.Value.Length;
            }
            appendProgressLine(RentaZoResourceManager.Instance.GetString("ServerProject.CopyServerProjectFiles.Message"));
            setMaxProgressForAll(count);
            resetProgress(true);

            foreach (KeyValuePair<string, string[]> kvp in folderStructure)
            {
                // The per-folder bar restarts for each folder, sized to that folder's file count.
                setMaxProgress(kvp.Value.Length);
                resetProgress(false);
                bool error = false;
                foreach (string s in kvp.Value)
                {
                    // Strips the source path and leading separators to get a relative path, e.g.
                    // source C:\a and file C:\a\b\c.txt give b\c.txt, which is then combined onto
                    // the destination.
                    string destFileName = s.Replace(source, "").TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                    if (projectManager.CopyServerProjectFile(Path.GetDirectoryName(s), Path.Combine(destination, destFileName), Path.GetFileName(s)))
                    {
                        stepProgress(false);
                    }
                    else
                    {
                        // A failed copy abandons this folder's remaining files.
                        error = true;
                        break;
                    }
                }
                // Checked only after each folder, so a cancel is noticed between folders; either
                // case stops all remaining folders, but only a cancel removes the destination
                // files.
                if (error || cancelled)
                {
                    if (cancelled)
                        projectManager.DeleteFilesInServerProjectFolder(destination);

                    success = false;
                    break;
                }
            }
        }

        protected override void handleCancel()
        {
            base.handleCancel();
            success = false;
        }
    }
}
