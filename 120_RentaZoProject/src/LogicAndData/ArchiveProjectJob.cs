/*
 * Archives a list of registered projects one at a time as a background job. A server project is
 * marked archived on the server and gets a closing time. A local project has its content source
 * disconnected and the termbases, memories and corpora restricted to it unregistered; its folder
 * is then copied into the archive folder, recorded as an ArchivedProjectItem, removed from the
 * registry and finally deleted. The unregistered resources are kept in per-project lists so that
 * cleanUp can register them again and delete the partial copy when a step is cancelled or fails.
 * DoJob drives the loop and the progress, and logs a closing summary.
 */
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Text;
using System.ServiceModel.Channels;
using RentaZo.Common.Job;
using System.Collections.Generic;
using RentaZo.Project.ContentSource;
using RentaZo.TranslationEnvironment;
using System.Web.Services.Protocols;
using RentaZo.Controls.Application.UserSettings;
using System.Net;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.QA;
using RentaZo.Termbase;
using System.Linq;

namespace RentaZo.Project.LogicAndData
{
    public class ArchiveProjectJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
    {
        private List<ProjectAdminInfoBlock> projects;
        private IParentForm parentForm;
        /// <summary>
        /// Counts the projects that reached the archived state, server and local alike; it feeds
        /// only the summary text in DoJob.
        /// </summary>
        private int archivedProjects;
        /// <summary>
        /// These three lists hold the resources unregistered for the project now being archived.
        /// archiveProject recreates them at its start, so cleanUp restores only that project's
        /// items.
        /// </summary>
        private List<TBGlobalInfo> unregisteredTBs;
        private List<TMGlobalInfo> unregisteredTMs;
        private List<CorpusInfo> unregisteredCorporas;

        /// <summary>
        /// Wraps a plain WinForms form in an IParentForm with ParentForm.CreateParentForm and hands
        /// off to the other constructor.
        /// </summary>
        public ArchiveProjectJob(List<ProjectAdminInfoBlock> projects, System.Windows.Forms.Form parentForm) : this(projects, ParentForm.CreateParentForm(parentForm))
        {
        }

        public ArchiveProjectJob(List<ProjectAdminInfoBlock> projects, IParentForm parentForm)
        {
            this.projects = projects;
            this.parentForm = parentForm;
        }

        /// <summary>
        /// Looks first for the current project file, then for the older file name built from the
        /// project name. When neither exists, the user is asked whether the stale entry should be
        /// dropped from the project registry.
        /// </summary>
        private string getNameIfProjectExists(ProjectAdminInfoBlock rec)
        {
            string projectFilePath = ProjectDocument.GetProjectFilePath(rec.ProjectFolderFullPath);
            if (File.Exists(projectFilePath)) return projectFilePath;
            string oldProjectFilePath = ProjectDocument.GetOldProjectFilePath(rec.ProjectFolderFullPath, rec.CoreInfo.Name);
            if (File.Exists(oldProjectFilePath)) return projectFilePath;

            string text = RentaZoResourceManager.Instance.GetString("ProjectManager.AutoRemoveFromList.Text");
            // The question runs through the current thread's parent form with SyncInvoke, so the
            // job thread waits for the user's answer before it goes on.
            ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
            {
                if (System.Windows.Forms.MessageBox.Show((IWin32Window)parentForm, text, rec.CoreInfo.Name, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    ProjectRegisty.Remove(rec);
            });
            // Null comes back whatever the user answered, and archiveProject then skips all file
            // work for this project.
            return null;
        }

        /// <summary>
        /// Recurses upward until it reaches a parent that exists, then creates each missing
        /// ancestor as the recursion unwinds, outermost first.
        /// </summary>
        private void createDirectory(string path)
        {
            DirectoryInfo dInfo = new DirectoryInfo(path);
            if (!dInfo.Parent.Exists)
            {
                createDirectory(dInfo.Parent.FullName);
                Directory.CreateDirectory(dInfo.Parent.FullName);
            }
        }

        /// <summary>
        /// Archives one project. Local work runs in a fixed order (disconnect, unregister
        /// resources, copy, record, remove from registry), so that every failure point before the
        /// registry removal can be undone by cleanUp.
        /// </summary>
        private void archiveProject(ProjectAdminInfoBlock rec)
        {
            // Per-project progress restarts at zero; DoJob tracks the position in the whole list
            // separately with CurrentGlobalProgress.
            JobInfo.CurrentProgress = 0;
            unregisteredTBs = new List<TBGlobalInfo>();
            unregisteredTMs = new List<TMGlobalInfo>();
            unregisteredCorporas = new List<CorpusInfo>();

            // The target folder is chosen before any work starts, so that cleanUp always knows
            // which partial copy to delete.
            string targetPath = getArchivedFolderName(rec.CoreInfo.Name);
            // archive becomes true only after the copy, the archive record and the registry
            // removal have all run; it decides whether the original folder is deleted after the
            // main try block.
            bool archive = false;
            string archiveName = "";

            try
            {
                if (rec.CoreInfo.Type == ProjectType.ServerProject)
                {
                    ProjectAdminInfoBlock.ProjectRegistryServerProjectInfo pInfo = rec.RemoteProjectInfo;

                    Networking.Common.ServerProject.IServerProjectManager man =
                        Controls.RemotingObjectFactory.GetServerProjectManager(rec.CoreInfo.ServerURL, RentaZo.Common.Remoting.RemotingGuiBehavior.None);

                    // A server project is archived by a status change alone; no local files are
                    // copied or deleted for it.
                    man.SetServerProjectClosedStatus(pInfo.Guid, Networking.Common.ServerProject.ServerProjectStatus.Archived);
                    rec.RemoteProjectInfo.TimeClosed = new DateTime?(DateTime.UtcNow);
                    archivedProjects++;

                    ++JobInfo.CurrentProgress;
                }
                else
                {

                    if (rec.SourceConnectionInfo != null)
                    {
                        try
                        {
                            // The project is detached from its content source before its files are
                            // touched; only some failures of this call are tolerated, as the
                            // handlers below show.
                            ContentSourceHelper.DisconnectProject(rec.CoreInfo.ID,
                                                                 rec.SourceConnectionInfo.ProviderAddress,
                                                                 rec.SourceConnectionInfo.Guid,
                                                                 rec.SourceConnectionInfo.AuthId);
                        }
                        catch (WebException wex)
                        {
                            // Only an unreachable server, meaning a connection failure or an HTTP
                            // 503 reply, lets the user decide. No ends the method for this project
                            // before anything has been changed locally; Yes carries on with the
                            // archive. Any other WebException goes to the outer handler.
                            if (wex.Status == WebExceptionStatus.ConnectFailure ||
                                    (wex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.ServiceUnavailable)
                            {
                                string msg = RentaZoResourceManager.Instance.GetString("ProjectManager.DeleteProject.CPServerNotAvailable");
                                if (System.Windows.Forms.MessageBox.Show((IWin32Window)parentForm, msg, rec.CoreInfo.Name,
                                                    System.Windows.Forms.MessageBoxButtons.YesNo,
                                                    System.Windows.Forms.MessageBoxIcon.Question) ==
                                        System.Windows.Forms.DialogResult.No)
                                    return;
                            }
                            else throw wex;
                        }
                        catch (SoapException soap)
                        {
                            // ignore the "invalid session" error message
                            if (!soap.Code.Name.Equals("ConnectionNotFound")) throw soap;
                        }
                    }

                    // archiveName is the project file path; its directory is the project folder
                    // that gets copied and later deleted.
                    archiveName = getNameIfProjectExists(rec);
                    if (archiveName != null)
                    {
                        // The archive root may be missing on first use, so its ancestors are made
                        // sure of before the copy writes below it.
                        if (!Directory.Exists(UserApplicationData.Instance.ArchivedProjectsPath))
                        {
                            createDirectory(UserApplicationData.Instance.ArchivedProjectsPath);
                        }

                        // Matching termbases are gathered into a separate list before any is
                        // unregistered, so the registry is not changed while GetAllInfos is being
                        // enumerated; memories and corpora below follow the same pattern.
                        var termBases = new List<TBGlobalInfo>();
                        foreach (TBGlobalInfo tbInfo in TBFunctions.Registry.GetAllInfos())
                        {
                            if (tbInfo.RestrictedProjectId == rec.CoreInfo.ID)
                                termBases.Add(tbInfo);
                        }

                        foreach (TBGlobalInfo tbInfo in termBases)
                        {
                            // A cancel between resources first restores what this project has
                            // already had unregistered and removes any target folder, then stops.
                            if (JobInfo.IsCancelled)
                            {
                                cleanUp(rec, targetPath);
                                return;
                            }
                            TBFunctions.UnregisterAndDeleteLocal(tbInfo.Guid, false);
                            // Each unregistered item is recorded right after its own call, so that
                            // cleanUp registers back exactly the items already removed.
                            unregisteredTBs.Add(tbInfo);
                        }

                        var memories = new List<TMGlobalInfo>();
                        foreach (TMGlobalInfo tmInfo in TMFunctions.Registry.GetAllInfos())
                        {
                            if (tmInfo.RestrictedProjectId == rec.CoreInfo.ID)
                                memories.Add(tmInfo);
                        }

                        foreach (TMGlobalInfo tmInfo in memories)
                        {
                            if (JobInfo.IsCancelled)
                            {
                                cleanUp(rec, targetPath);
                                return;
                            }
                            TMFunctions.UnregisterAndDeleteLocal(tmInfo.Guid, false, true);
                            unregisteredTMs.Add(tmInfo);

                        }

                        var corporas = new List<CorpusInfo>();
                        foreach (CorpusInfo cInfo in CorpusFunctions.GetLocalList(null))
                        {
                            if (cInfo.RestrictedProjectId == rec.CoreInfo.ID)
                                corporas.Add(cInfo);
                        }

                        foreach (CorpusInfo cInfo in corporas)
                        {
                            if (JobInfo.IsCancelled)
                            {
                                cleanUp(rec, targetPath);
                                return;
                            }
                            CorpusFunctions.UnregisterCorpus(cInfo);
                            unregisteredCorporas.Add(cInfo);
                        }

                        // A false result from the copy leads to the same cleanup as a cancel, and
                        // the original folder stays in place.
                        if (!IOHelper.RecursiveCopyDirectoryWithProgress(Path.GetDirectoryName(archiveName), targetPath,
                          JobInfo))
                        {
                            cleanUp(rec, targetPath);
                            return;
                        }

                        // The archive record keeps the folder name under the archive root and the
                        // project folder's path relative to the projects path. SizeMB is the byte
                        // total of all copied files divided by 1024·1024; for example, 5,242,880
                        // bytes gives 5.0.
                        ArchiveProjectController.Instance.ArchivedProjects.Add(new ArchivedProjectItem
                        {
                            Name = rec.CoreInfo.Name,
                            ArchivedFolderName = new DirectoryInfo(targetPath).Name,
                            AbsolutePath = UserApplicationData.Instance.ArchivedProjectsPath,
                            RelativePath = IOHelper.GetRelativePath(Path.GetDirectoryName(archiveName),
                          UserApplicationData.Instance.ProjectsPath),
                            Archived = DateTime.Now,
                            Created = rec.CoreInfo.CreationDate,
                            SizeSegments = rec.TotalNumberOfSegments,
                            SizeMB = (double)new DirectoryInfo(targetPath).GetFiles("*.*", SearchOption.AllDirectories).Sum(file => file.Length) / (1024.0 * 1024.0),
                            ProjectInfo = rec
                        });

                        // The project leaves the registry only after its archived copy is
                        // recorded.
                        ProjectRegisty.Remove(rec);

                        archive = true;
                        archivedProjects++;
                    }
                }

                // Recent-project entries are removed on the main form's thread. This also runs
                // when the project files were missing and nothing was archived.
                UIThreadInvokeService.InvokeActionInAppMainFormThread(() =>
                {
                    if (rec.CoreInfo.Type == ProjectType.ServerProject)
                    {
                        RecentProjectManager.Instance.RemoveRecentServerProject(rec);
                        return;
                    }

                    string text = ProjectDocument.GetProjectFilePath(rec.ProjectFolderFullPath);
                    RecentProjectManager.Instance.RemoveRecentProject(text);
                });
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged to the job and to the application log,
                // and then cleanUp undoes the local changes.
                JobInfo.LogErrorLocalized(ExceptionMessageSources.None,
                                              "ArchiveProjectController.Archive.Failed");
                JobInfo.LogError(ex.ToString());
                Log.WriteError("Failed to archive project: " + rec.CoreInfo.Name, ex);
                cleanUp(rec, targetPath);
            }

            try
            {
                // The original folder is deleted only when archive was set. A failure here is
                // logged and does not undo the archive.
                if (archive)
                    IOHelper.DeleteDirectoryRetry(Path.GetDirectoryName(archiveName), true);
            }
            catch (Exception ex)
            {
                JobInfo.LogError(ex.ToString());
                Log.WriteError("Failed to archive project: " + rec.CoreInfo.Name, ex);
            }
        }

        /// <summary>
        /// Registers the recorded corpora, termbases and memories again and deletes the target
        /// folder. Errors are logged and not rethrown, so one project's failed cleanup does not
        /// stop DoJob.
        /// </summary>
        void cleanUp(ProjectAdminInfoBlock rec, string targetPath)
        {
            try
            {
                // Server projects made no local changes, so there is nothing to undo for them.
                if (rec.CoreInfo.Type != ProjectType.ServerProject)
                {

                    //restore everything
                    foreach (CorpusInfo cInfo in unregisteredCorporas)
                        CorpusFunctions.RegisterCorpus(cInfo);

                    foreach (TBGlobalInfo tbInfo in unregisteredTBs)
                        TBFunctions.RegisterLocal(tbInfo);

                    foreach (TMGlobalInfo tmInfo in unregisteredTMs)
                        TMFunctions.RegisterLocal(tmInfo);

                    IOHelper.DeleteDirectoryRetry(targetPath, true);
                }
            }
            catch (Exception ex)
            {
                JobInfo.LogError(ex.ToString());
                Log.WriteError("Failed to clean up after the error of project archiving process: " + rec.CoreInfo.Name, ex);
            }
        }

        /// <summary>
        /// Appends an increasing counter until the name is free under the archive root. For a
        /// project "Alpha", when Alpha and Alpha1 already exist, the loop tries Alpha1, then
        /// Alpha2, and returns the full path ending in Alpha2.
        /// </summary>
        private string getArchivedFolderName(string projectName)
        {
            string guessedName = projectName;
            int i = 1;

            while (Directory.Exists(Path.Combine(UserApplicationData.Instance.ArchivedProjectsPath, guessedName)))
            {
                guessedName = projectName + i.ToString();
                i++;
            }

            return Path.Combine(UserApplicationData.Instance.ArchivedProjectsPath, guessedName);
        }

        #region JobBase implementation

        /// <summary>
        /// Sets both progress maximums to the project count and archives each project in list
        /// order. Afterwards the recycle bin of archived projects is saved, and the number archived
        /// is reported against the number requested.
        /// </summary>
        public override void DoJob()
        {
            JobInfo.MaxGlobalProgress = projects.Count;
            JobInfo.MaxProgress = projects.Count;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("ProjectManager.Archiving.Caption");
            foreach (ProjectAdminInfoBlock rec in projects)
            {
                JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.Archiving"), rec.CoreInfo.Name));
                // Cancellation is checked after the project's name is logged, so the first skipped
                // project still shows up in the log.
                if (JobInfo.IsCancelled)
                    break;
                archiveProject(rec);
                ++JobInfo.CurrentGlobalProgress;
            }
            
            // Saved even after a cancel, so the records of projects archived before the cancel are
            // stored.
            ArchiveProjectController.Instance.SaveRecycleBin();

            var summary = string.Format(RentaZoResourceManager.Instance.GetString("ArchiveProjectController.Archive.Summary"), archivedProjects.ToString(), projects.Count);
            JobInfo.LogInfo(summary);               
        }

        #endregion
    }
}
