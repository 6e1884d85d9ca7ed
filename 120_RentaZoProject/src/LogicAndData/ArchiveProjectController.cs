/*
 * Archives, deletes and restores projects for the project manager, and keeps the recycle bin list
 * of archived projects in an XML file in the user's roaming application data folder. The singleton
 * loads that list on first access, and SaveRecycleBin writes it back. The static Archive, Delete
 * and Restore methods ask the user first (Archive only when asked to) and check preconditions.
 * They then hand the work to a job run through ClientJobExecuter. Delete and Restore return the
 * items their job reports, or an empty list when the user declines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Project;
using RentaZo.TranslationMemory;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Job;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;
using System.Windows.Forms;
using RentaZo.Common;
using DevExpress.XtraEditors;
using RentaZo.Controls.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Application;
using RentaZo.Project.LogicAndData.RecycleBin;
using RentaZo.Common.Resources;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project.LogicAndData
{
    public class ArchiveProjectController
    {
        /// <summary>
        /// Created lazily on first read. The recycle bin is loaded right after construction, so
        /// ArchivedProjects is populated before this getter returns.
        /// </summary>
        public static ArchiveProjectController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ArchiveProjectController();
                    instance.loadRecycleBin();
                }
                return instance;
            }
        }

        /// <summary>
        /// Holds the recycle bin entries. Only loadRecycleBin assigns it, so it stays null on a
        /// controller built directly through the public constructor.
        /// </summary>
        public List<ArchivedProjectItem> ArchivedProjects { get; private set; }

        /// <summary>
        /// Serializes the whole list to recycleBinFilePath. Changes made to ArchivedProjects are
        /// kept only in memory until this runs.
        /// </summary>
        public void SaveRecycleBin()
        {
            SerializationHelper.SerializeXML(ArchivedProjects, this.recycleBinFilePath);
        }

        /// <summary>
        /// A missing file gives an empty list, so a first run starts with an empty recycle bin. An
        /// existing file is deserialized into the list.
        /// </summary>
        private void loadRecycleBin()
        {
            if (SafeSaveLoadFileStream.FileExists(this.recycleBinFilePath))
            {
                this.ArchivedProjects = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<List<ArchivedProjectItem>>(this.recycleBinFilePath, true);
            }
            else
            {
                this.ArchivedProjects = new List<ArchivedProjectItem>();
            }
        }

        /// <summary>
        /// Wraps the WinForms form in an IParentForm so both overloads share one implementation.
        /// </summary>
        internal static void Archive(List<ProjectAdminInfoBlock> rec, Form parentForm, bool showConfirmation = true)
        {
            Archive(rec, ParentForm.CreateParentForm(parentForm), showConfirmation);
        }

        /// <summary>
        /// Steps run in this order: refuse the open project, confirm, check disk space, run the
        /// job. Each failed step returns before any archiving starts.
        /// </summary>
        internal static void Archive(List<ProjectAdminInfoBlock> rec, IParentForm parentForm, bool showConfirmation = true)
        {
            // Cannot archive current project:
            if (ClientApplication.Instance.CurrentProjectDocument != null)
            {
                // Matches by project ID against the document currently open. With two entries of
                // that same ID, SingleOrDefault throws instead of returning.
                ProjectAdminInfoBlock currentProjectInfo = rec.SingleOrDefault(r => r.CoreInfo.ID == ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.ID);
                if (currentProjectInfo != null)
                {
                    string message = RentaZoResourceManager.Instance.GetString("ProjectManager.CannotArchiveCurrent.Text");
                    string title = currentProjectInfo.CoreInfo.Name;
                    MessageBox.Show(parentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }

            // Request confirmation from user:
            if (showConfirmation)
            {
                string title = RentaZoResourceManager.Instance.GetString("ProjectManager.ArchiveProject.Caption");
                string message = RentaZoResourceManager.Instance.GetString("ProjectManager.ArchiveProject.AreYouSure");
                // The default button is No, and any answer other than Yes aborts.
                if (DialogResult.Yes != MessageBox.Show(parentForm, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    return;
                }
            }

            // Check if enough space is available for archiving:
            string volumeRoot = Path.GetPathRoot(UserApplicationData.Instance.ArchivedProjectsPath);
            // Only a root that ends in ":\" (a drive-letter volume such as D:\) gets the space
            // check, because DriveInfo needs such a root. A UNC root like \\host\share skips the
            // check.
            if (volumeRoot.EndsWith(@":\"))
            {
                // If any selected project is a server project, the whole space check is skipped.
                if (rec.All(r => r.CoreInfo.Type != ProjectType.ServerProject))
                {
                    // check free space
                    long size = 0;
                    foreach (ProjectAdminInfoBlock info in rec)
                    {
                        if (Directory.Exists(info.ProjectFolderFullPath))
                        {
                            // Sums the length of every file under each existing project folder,
                            // including subfolders. Folders that do not exist add 0.
                            size += new DirectoryInfo(info.ProjectFolderFullPath).GetFiles("*.*", SearchOption.AllDirectories).Sum(@file => @file.Length);
                        }
                    }
                    DriveInfo dInfo = new DriveInfo(volumeRoot);
                    string message = RentaZoResourceManager.Instance.GetString("ArchiveProjectController.Archive.NotEnoughDiskSpace.Message");
                    string title = RentaZoResourceManager.Instance.GetString("ArchiveProjectController.Archive.NotEnoughDiskSpace.Caption");
                    // For example, two projects of 300 MB and 500 MB need 800 MB, so 700 MB free
                    // blocks archiving with a warning.
                    if (dInfo.AvailableFreeSpace < size)
                    {
                        MessageBox.Show(parentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
            }

            // Perform archival:
            ArchiveProjectJob job = new ArchiveProjectJob(rec, parentForm);
            ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, false);
        }

        /// <summary>
        /// Returns an empty list when the user declines. Otherwise it returns the DeletedProjects
        /// list of the job run here.
        /// </summary>
        internal static List<ArchivedProjectItem> Delete(List<ArchivedProjectItem> projects, string serverURL, Form parentForm)
        {
            ConfirmationAnswer answer = askUserForConfirmation(projects, serverURL, parentForm);
            if (!answer.DoDeleteProjects)
            {
                return new List<ArchivedProjectItem>();
            }
            DeleteProjectsJob job = new DeleteProjectsJob(projects, serverURL);
            ClientJobExecuter.ExecuteWithHideableProgress(job, parentForm, true, true, null);
            return job.DeletedProjects;
        }

        /// <summary>
        /// Restores only after the user answers Yes (No is the default). It returns the job's
        /// RestoredProjects list, or an empty list when refused.
        /// </summary>
        internal static List<ArchivedProjectItem> Restore(List<ArchivedProjectItem> projectsToRestore, string serverURL, Form parentForm)
        {
            string message = RentaZoResourceManager.Instance.GetString("ProjectManager.RestoreProjects.AreYouSure");
            string title = RentaZoResourceManager.Instance.GetString("ProjectManager.RestoreProjects.Caption");
            // Request confirmation from user:
            if (DialogResult.Yes != MessageBox.Show(parentForm, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                return new List<ArchivedProjectItem>();
            }

            RestoreProjectsJob job = new RestoreProjectsJob(projectsToRestore, serverURL);
            ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, false);
            return job.RestoredProjects;
        }

        private static ConfirmationAnswer askUserForConfirmation(List<ArchivedProjectItem> projects, string serverURL, Form parentForm)
        {
            return askForDeletingRegularProjects(projects, parentForm);
        }

        private static ConfirmationAnswer askForDeletingRegularProjects(List<ArchivedProjectItem> projects, Form parentForm)
        {
            string title = RentaZoResourceManager.Instance.GetString("ProjectManager.DeleteProjects.Caption");
            string message = null;
            // A single project is named in the message. Any other count, zero included, uses the
            // count-based text followed by a name list.
            if (projects.Count == 1)
            {
                message = string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.DeleteProjects.Confirmation.OneProject"), projects[0].Name);
            }
            else
            {
                message = string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.DeleteProjects.Confirmation"), projects.Count);
                StringBuilder longMessage = new StringBuilder(message);
                longMessage.AppendLine();
                longMessage.AppendLine();
                longMessage.Append(getListOfFirst5ProjectNames(projects));
                message = longMessage.ToString();
            }
            DialogResult serverConfirmationAnswer = MessageBox.Show(parentForm, message, title,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            // Yes, No and Cancel are offered, but only Yes deletes; No and Cancel both return
            // false.
            return new ConfirmationAnswer(serverConfirmationAnswer == DialogResult.Yes);
        }

        /// <summary>
        /// Lists at most five names, one per line, and adds a "..." line when more exist. For
        /// example, seven projects show the first five names and then "...".
        /// </summary>
        private static string getListOfFirst5ProjectNames(List<ArchivedProjectItem> projects)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ArchivedProjectItem project in projects.Take(5))
            {
                sb.AppendLine(project.Name);
            }
            if (projects.Count > 5)
            {
                sb.AppendLine("...");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Carries the user's delete decision from the dialog back to Delete.
        /// </summary>
        class ConfirmationAnswer
        {
            public bool DoDeleteProjects;
            public ConfirmationAnswer(bool doDeleteProjects)
            {
                this.DoDeleteProjects = doDeleteProjects;
            }
        }

        #region Instance members

        /// <summary>
        /// Does not load the recycle bin; only the Instance getter calls loadRecycleBin.
        /// </summary>
        public ArchiveProjectController()
        {

        }

        private static ArchiveProjectController instance;

        /// <summary>
        /// The path is built as ApplicationData\&lt;client app dir&gt;\ArchivedProjects.xml. Field
        /// initializers run before the constructor, so the path is set by the time Instance calls
        /// loadRecycleBin.
        /// </summary>
        readonly string recycleBinFilePath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), RentaZo.Common.AppDefines.ClientAppDirName), "ArchivedProjects.xml");

        #endregion
    }
}
