/*
 * Deletes recycle-bin projects as a progress-reporting job, on the local machine or on a project
 * server depending on the server URL. DoJob sizes the progress bars to the project count and picks
 * one of the two paths. The local path looks for each project folder, asks the user through a
 * dialog when it is missing, removes the project's restricted resources and its folder, and then
 * drops it from the recycle bin. The remote path only starts a delete job on the server for each
 * project. Both paths add to DeletedProjects only the projects they handled, and each project
 * failure is logged without stopping the loop.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.ArchiveProject;
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Project.LogicAndData.RecycleBin
{
    public class DeleteProjectsJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Filled while the job runs, so callers read it after DoJob returns. Remote entries mean a
        /// server delete was started, not that it finished.
        /// </summary>
        public List<ArchivedProjectItem> DeletedProjects { get; private set; }

        private readonly List<ArchivedProjectItem> projects;

        private readonly string serverURL;

        /// <summary>
        /// What becomes of a deleted project's Language Terminal connection (written from its caller, 120's local
        /// finances model). This job removes no connection, so KeepCancelled, the only policy its caller asks
        /// for, is what it does.
        /// </summary>
        public enum ServerLTConnectionRemovalPolicy
        {
            KeepCancelled
        }

        /// <summary>
        /// The removal policy is accepted but not stored, so both constructors build the same job.
        /// </summary>
        public DeleteProjectsJob(List<ArchivedProjectItem> projects, string serverURL, ServerLTConnectionRemovalPolicy ltConnectionRemovalPolicy)
            : this(projects, serverURL)
        {
        }

        public DeleteProjectsJob(List<ArchivedProjectItem> projects, string serverURL)
        {
            this.projects = projects;
            this.serverURL = serverURL;
            this.DeletedProjects = new List<ArchivedProjectItem>();
        }

        public override void DoJob()
        {
            // Each project advances both bars by one. With 5 projects both maxima are 5, and after
            // 5 handled items both bars are full.
            base.JobInfo.MaxGlobalProgress = this.projects.Count;
            base.JobInfo.MaxProgress = this.projects.Count;
            base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ProjectManager.Deleting.Caption");
            // Any URL that is not the local-computer URL counts as a server.
            if (!Defines.IsMyComputerUrl(this.serverURL))
            {
                this.deleteRemoteProjects();
            }
            else
            {
                this.deleteLocalProjects();
            }
        }

        private void deleteLocalProjects()
        {
            // These variables live outside the loop, so a folder choice or a "do for all" answer
            // carries over to the following projects.
            var cancel = false;
            List<string> knownFolders = new List<string>();
            bool doForAll = false;
            var command = ProjectNotFoundForm.ProjectNotFoundCommand.Cancel;
            string projPath = "";
            foreach (var project in this.projects)
            {
                try
                {
                    if (base.JobInfo.IsCancelled)
                    {
                        // This return skips the summary line. A cancel from the dialog breaks out
                        // below and still logs it.
                        return;
                    }
                    bool skipped = false;
                    bool removed = false;

                    base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.Deleting"), (object)project.Name));

                    // This loop keeps asking until the folder exists, the user skips or removes
                    // the project, or the job is cancelled. After a NewFolder answer the condition
                    // is checked again against the new path.
                    while (!Directory.Exists(this.getSourcePath(project)) && !skipped && !removed && !cancel && !base.JobInfo.IsCancelled)
                    {
                        bool found = false;
                        // For each folder chosen earlier, the code checks the parent of that
                        // folder for this project's folder name. If it finds it, that parent
                        // becomes the project's path and the dialog is not shown.
                        foreach (string folder in knownFolders)
                        {
                            DirectoryInfo dir = new DirectoryInfo(folder);
                            string projectName = project.ArchivedFolderName ?? project.Name;
                            var folderPath = Path.Combine(dir.Parent.FullName, projectName);
                            if (Directory.Exists(folderPath))
                            {
                                found = true;
                                project.AbsolutePath = dir.Parent.FullName;
                                break;
                            }
                        }

                        // A match ends the search loop without checking the path again, and
                        // deletion goes ahead.
                        if (found) break;

                        base.JobInfo.LogWarningLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.ProjectNotFound");

                        // The dialog is shown again when "for all" was not ticked, or when the
                        // remembered NewFolder answer already points at this path and the folder
                        // still is not there. Without the second case, a wrong folder chosen "for
                        // all" would loop forever.
                        if (!doForAll || (command == ProjectNotFoundForm.ProjectNotFoundCommand.NewFolder && project.AbsolutePath == projPath))
                        {
                            // The dialog must run on the UI thread. Its answers are copied into
                            // the loop's shared variables so that later projects can reuse them.
                            ThreadParentFormHelper.InvokeActionInMainFormIfNotInUIThread(() =>
                            {
                                using (ProjectNotFoundForm dlg = new ProjectNotFoundForm(project.Name))
                                {
                                    dlg.ShowDialog();

                                    doForAll = dlg.DoForAll;
                                    command = dlg.Result;
                                    projPath = dlg.Path;
                                }
                            });
                        }

                        switch (command)
                        {
                            case ProjectNotFoundForm.ProjectNotFoundCommand.Cancel:
                                // Filling both bars marks the job as finished even though the
                                // remaining projects are left alone.
                                this.JobInfo.CurrentProgress = this.JobInfo.MaxProgress;
                                this.JobInfo.CurrentGlobalProgress = this.JobInfo.MaxGlobalProgress;
                                cancel = true;
                                base.JobInfo.LogInfoLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.Cancelled");
                                break;
                            case ProjectNotFoundForm.ProjectNotFoundCommand.NewFolder:
                                knownFolders.Add(projPath);
                                project.AbsolutePath = projPath;
                                break;
                            // The project is removed from the recycle bin without deleting any
                            // files or resources, because its folder could not be found.
                            case ProjectNotFoundForm.ProjectNotFoundCommand.Remove:
                                this.DeletedProjects.Add(project);
                                ArchiveProjectController.Instance.ArchivedProjects.Remove(project);
                                // The recycle bin is saved after each removal, so projects already
                                // handled stay removed if a later project fails.
                                ArchiveProjectController.Instance.SaveRecycleBin();
                                removed = true;
                                base.JobInfo.LogInfoLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.ProjectRemoved");
                                break;
                            case ProjectNotFoundForm.ProjectNotFoundCommand.Skip:
                                skipped = true;
                                base.JobInfo.LogInfoLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.ProjectSkipped");
                                break;
                        }
                    }

                    if (cancel || base.JobInfo.IsCancelled)
                    {
                        // Breaking here also skips this project's progress increment.
                        break;
                    }

                    if (!skipped && !removed)
                    {
                        // These are the resource types whose entries can be restricted to one
                        // project. Every resource of these types bound to this project's ID is
                        // deleted before the folder is.
                        string[] resourceTypes = new string[]
                        {
                        "VeldeVik",
                        "SegRules",
                        "NonTrans",
                        "QASettings",
                        "TMSettings",
                        "CorpusSettings",
                        "LQA"
                        };
                        foreach (string type in resourceTypes)
                        {
                            var resourceList = ResourceManager.Instance.ListResources(type, new ResourceFilterInfoByRestrictedProjectId
                            {
                                RestrictedProjectGuid = project.ProjectInfo.CoreInfo.ID
                            });
                            foreach (ResourceInfo resource in resourceList)
                            {
                                ResourceManager.Instance.DeleteResource(type, new GuidWithTimestamp(resource.Guid, resource.TimeStamp), false);
                            }
                        }
                        // The folder is deleted only after its resources, so an exception from the
                        // resource deletion leaves the folder and the recycle-bin entry in place.
                        IOHelper.DeleteDirectoryRetry(this.getSourcePath(project), true);
                        this.DeletedProjects.Add(project);
                        ArchiveProjectController.Instance.ArchivedProjects.Remove(project);
                        ArchiveProjectController.Instance.SaveRecycleBin();
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the loop moves on to the next project. The progress
                    // still advances below.
                    base.JobInfo.LogErrorLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.Delete.Failed");
                    base.JobInfo.LogError(ex.ToString());
                    Log.WriteError("Failed to delete project.", ex);
                }
                base.JobInfo.CurrentProgress++;
                base.JobInfo.CurrentGlobalProgress++;
            }

            // The summary reports handled projects against requested ones. For example, with 2
            // deleted or removed out of 5, the values are 2 and 5.
            string summary = string.Format(RentaZoResourceManager.Instance.GetString("ArchiveProjectController.Delete.Summary"), this.DeletedProjects.Count, this.projects.Count);
            base.JobInfo.LogInfo(summary);
        }
        private string getSourcePath(ArchivedProjectItem project)
        {
            // Relative to AbsolutePath, the folder name is the archived folder name when one is
            // set, and otherwise the project name.
            return Path.Combine(project.AbsolutePath, project.ArchivedFolderName ?? project.Name);
        }
        private void deleteRemoteProjects()
        {
            IServerProjectManager serverManager = null;
            try
            {
                // If the server cannot be reached, nothing is deleted and no progress is reported.
                serverManager = RemotingObjectFactory.GetServerProjectManager(this.serverURL);
            }
            catch (Exception ex)
            {
                base.JobInfo.LogErrorLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.Delete.CommunicationFailed");
                base.JobInfo.LogError(ex.ToString());
                Log.WriteError("Failed to delete online projects.", ex);
                return;
            }
            foreach (ArchivedProjectItem project in this.projects)
            {
                try
                {
                    if (base.JobInfo.IsCancelled)
                    {
                        break;
                    }
                    base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.Deleting"), (object)project.Name));

                    // The server runs the deletion as its own job. Registering its ID lets that
                    // job finish even after this client job ends, and the progress form can be
                    // hidden while it runs.
                    Guid serverJobID = serverManager.BeginDeleteProject(project.ProjectInfo.CoreInfo.ID);
                    if (base.GuiContext != null)
                    {
                        base.GuiContext.MakeProgressFormHideable();
                    }
                    ClientJobExecuterForEmbedded.RegisterServerJobAsFinishableWithoutClient(this, this.serverURL, serverJobID);
                    this.DeletedProjects.Add(project);
                }
                catch (Exception ex)
                {
                    base.JobInfo.LogErrorLocalized(ExceptionMessageSources.RentaZo, "ArchiveProjectController.Delete.Failed");
                    base.JobInfo.LogError(ex.ToString());
                    Log.WriteError("Failed to delete online project.", ex);
                }
                base.JobInfo.CurrentProgress++;
                base.JobInfo.CurrentGlobalProgress++;
            }
        }

    }
}
