/*
 * Copies every file of a server project folder from source to destination through the server
 * project manager, with progress reporting. CopyServerProjectFiles runs CopyFiles through
 * execInBackgroundWithProgress and then returns the success flag as it stands. The flag is cleared
 * by a failed copy, by a cancel seen in CopyFiles, and by handleCancel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using System.Reflection;
using System.IO;

namespace RentaZo.Networking.Client.ServerProject
{
    public class SPLocationManager : AsyncProcessingBase
    {
        IServerProjectManager projectManager = null;
        string source = null;
        string destination = null;
        /// <summary>
        /// Starts true and is set back to true only in the constructor. Any failure or cancel
        /// leaves it false.
        /// </summary>
        bool success = true;

        public SPLocationManager(Form owner, IServerProjectManager projectManager, string source, string destination) : base(owner)
        {
            this.projectManager = projectManager;
            this.source = source;
            this.destination = destination;
            this.success = true;
        }

        public bool CopyServerProjectFiles()
        {
            execInBackgroundWithProgress(new SimpleProcessingDelegate(this.CopyFiles), RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "ServerProject.CopyServerProjectFiles.Caption"));
                        
            return success;
        }

        private void CopyFiles()
        {
            // Keys are folders and values are their file paths. The overall progress maximum is
            // the total file count, and each folder resets the per-folder bar to its own count.
            // Example: folders with 3 and 2 files give an overall maximum of 5, then per-folder
            // maximums of 3 and 2.
            Dictionary<string, string[]> files = projectManager.GetServerProjectFolderStructure(source);

            int count = 0;
            foreach (KeyValuePair<string, string[]> folder in files)
            {
                count += folder.Value.Length;                
            }

            appendProgressLine(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "ServerProject.CopyServerProjectFiles.Message"));
            setMaxProgressForAll(count);
            resetProgress(true);

            foreach (KeyValuePair<string, string[]> folder in files)
            {
                this.setMaxProgress(folder.Value.Length);
                this.resetProgress(false);

                // Set when the manager reports a failed copy; the rest of that folder's files are
                // skipped.
                bool handleError = false;
                foreach (string file in folder.Value)
                {
                    // Removes the source prefix to get the path below the project folder; the
                    // source string is removed wherever it occurs in the path.
                    // The leading separator is trimmed, so Path.Combine does not treat the relative
                    // path as rooted.
                    string relativePath = file.Replace(source, "").TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    // The destination argument is the file's new path: destination joined with its
                    // relative path.
                    if (projectManager.CopyServerProjectFile(Path.GetDirectoryName(file), Path.Combine(destination, relativePath), Path.GetFileName(file)))
                    {
                        stepProgress(false);
                    }
                    else
                    {
                        handleError = true;
                        break;
                    }
                }
                // Checked after each folder, so a cancel takes effect only once the current folder
                // finishes. On cancel the destination's files are deleted through the manager. On
                // a failed copy, files already copied stay. Either way, the remaining folders are
                // not copied.
                if (handleError || cancelled)
                {
                    if (cancelled) //delete files copied so far
                    {
                        projectManager.DeleteFilesInServerProjectFolder(destination);
                    }
                    success = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears success as well, so a cancel is reported as failure even if CopyFiles makes no
        /// later check of cancelled.
        /// </summary>
        protected override void handleCancel()
        {
            base.handleCancel();
            this.success = false;
        }
    }
}
