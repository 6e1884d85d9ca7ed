/*
 * Restores archived projects from the recycle bin. For a server URL that is not the local
 * computer, it only asks the server project manager to mark each project opened. Locally, it first
 * chooses a target folder for each project, falling back to the default projects folder when disk
 * space is short or the original parent folder is gone. It asks the user through a dialog when the
 * archived folder is missing, then copies the folder and finds the project file by ID. It
 * re-registers the TBs, TMs and corpora restricted to that project, reconnects the content source,
 * and updates the project registry and recycle bin. The registered lists are shared with cleanUp,
 * which undoes them and deletes the copy when a step fails or the job is cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Services.Protocols;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ContentSource;
using RentaZo.Project.Dialogs.ArchiveProject;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData.RecycleBin
{
	public class RestoreProjectsJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private readonly List<ArchivedProjectItem> projects;
		private readonly string serverURL;

		/// <summary>
		/// Counts projects removed through the dialog. They are also added to RestoredProjects, so
		/// the local summary subtracts this count.
		/// </summary>
		private int removedProjects;

		/// <summary>
		/// Together with the two lists below, this records what restoreLocal registered for the
		/// current project so that cleanUp undoes exactly those. All three are replaced at the
		/// start of each restoreLocal call.
		/// </summary>
		private List<TBGlobalInfo> registeredTBs;

		private List<TMGlobalInfo> registeredTMs;

		private List<CorpusInfo> registeredCorporas;

		/// <summary>
		/// Filled on the server path with every project reopened. Locally it gets restored projects
		/// plus those removed from the recycle bin through the dialog.
		/// </summary>
		public List<ArchivedProjectItem> RestoredProjects { get; private set; }

		public RestoreProjectsJob(List<ArchivedProjectItem> projects, string serverURL)
		{
			this.projects = projects;
			this.serverURL = serverURL;
			RestoredProjects = new List<ArchivedProjectItem>();
		}

		/// <summary>
		/// Copies the archived folder to the target and registers the project again. With
		/// useDefaultPath, the target is ProjectsPath\Name, and the stored directories of TBs, TMs
		/// and corpora are rewritten to point under it. The archived source is deleted only after a
		/// fully successful restore.
		/// </summary>
		private void restoreLocal(ArchivedProjectItem project, bool useDefaultPath = false)
		{
			base.JobInfo.CurrentProgress = 0;
			string source = getSourcePath(project);
			string sourceDir = Path.Combine(UserApplicationData.Instance.ProjectsPath, project.Name);
			string targetPath = (useDefaultPath ? sourceDir : project.ProjectInfo.ProjectFolderFullPath);
			registeredTBs = new List<TBGlobalInfo>();
			registeredTMs = new List<TMGlobalInfo>();
			registeredCorporas = new List<CorpusInfo>();
			bool success = false;
			try
			{
				if (!useDefaultPath && !new DirectoryInfo(targetPath).Parent.Exists)
				{
					targetPath = sourceDir;
				}
				DirectoryInfo targetDirInfo = new DirectoryInfo(targetPath);
				if (!targetDirInfo.Parent.Exists)
				{
					createDirectory(targetDirInfo.Parent.FullName);
				}
				// Returns before any cleanUp, so a folder that already exists at the target is
				// left untouched.
				if (Directory.Exists(targetPath))
				{
					base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.ProjectDirExists");
					return;
				}
				// A false result from the copy deletes whatever part of the folder was copied.
				if (!IOHelper.RecursiveCopyDirectoryWithProgress(source, targetPath, base.JobInfo))
				{
					cleanUp(project, targetPath);
					return;
				}
				Guid restrictedProjectId = project.ProjectInfo.CoreInfo.ID;
				ProjectInfo projectInfo = null;
				string projectFilePath = "";
				// Only .mprx and .mpr files directly in the target folder are candidates. Each one
				// is loaded, and the one whose ID equals the archived project's ID is used; if
				// several match, the last wins.
				string[] files = (from f in Directory.GetFiles(targetPath)
					where f.EndsWith(".mprx") || f.EndsWith(".mpr")
					select f).ToArray();
				if (!files.Any())
				{
					base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.ProjectFileNotFound");
					cleanUp(project, targetPath);
					return;
				}
				string[] array = files;
				foreach (string path in array)
				{
					ProjectInfo pi = ProjectDocument.LoadProjectInfo(path);
					if (pi.CoreInfo.ID.Equals(restrictedProjectId))
					{
						projectInfo = pi;
						projectFilePath = path;
					}
				}
				if (projectInfo == null)
				{
					base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.ProjectFileNotFound");
					cleanUp(project, targetPath);
					return;
				}
				// Cancellation is checked before each resource. Only resources restricted to this
				// project ID are registered, and each registration is recorded for cleanUp.
				foreach (TBProjectInfo tb in projectInfo.TBProjectInfos)
				{
					if (base.JobInfo.IsCancelled)
					{
						cleanUp(project, targetPath);
						return;
					}
					if (!tb.GlobalInfo.RestrictedProjectId.Equals(restrictedProjectId))
					{
						continue;
					}
					if (useDefaultPath)
					{
						// Plain string replacement of the original folder path. For example, with
						// an original folder C:\Work\Proj and a TB in C:\Work\Proj\TB, the TB ends
						// up in ProjectsPath\Proj\TB. Every entry with the same Guid gets the same
						// value.
						string dir = tb.GlobalInfo.Directory.Replace(project.ProjectInfo.ProjectFolderFullPath, sourceDir);
						tb.GlobalInfo.Directory = dir;
						projectInfo.TBProjectInfos.FindTBProjectInfos(tb.Guid).ForEach(delegate(TBProjectInfo t)
						{
							t.GlobalInfo.Directory = dir;
						});
					}
					TBFunctions.RegisterLocal(tb.GlobalInfo);
					registeredTBs.Add(tb.GlobalInfo);
				}
				foreach (TMProjectInfo tm in projectInfo.TMProjectInfos)
				{
					if (base.JobInfo.IsCancelled)
					{
						cleanUp(project, targetPath);
						return;
					}
					if (tm.GlobalInfo.RestrictedProjectId.Equals(restrictedProjectId))
					{
						string tmPath;
						if (useDefaultPath)
						{
							string dir = tm.GlobalInfo.Directory.Replace(project.ProjectInfo.ProjectFolderFullPath, sourceDir);
							tm.GlobalInfo.Directory = dir;
							projectInfo.TMProjectInfos.FindByGuid(tm.Guid).GlobalInfo.Directory = dir;
						}
						// The TM is registered with a path under NGTMsLocation named after the TM
						// plus ".archived", whether or not the default path is used.
						tmPath = Path.Combine(TMEngineCollection.NGTMsLocation, tm.GlobalInfo.Name + ".archived");
						TMFunctions.RegisterLocal(tm.GlobalInfo, tmPath);
						registeredTMs.Add(tm.GlobalInfo);
					}
				}
				foreach (CorpusInfo corpus in projectInfo.RDProjectInfos.CorpusList)
				{
					if (base.JobInfo.IsCancelled)
					{
						cleanUp(project, targetPath);
						return;
					}
					if (corpus.RestrictedProjectId.Equals(restrictedProjectId))
					{
						if (useDefaultPath)
						{
							string dir = corpus.FullPath.Replace(project.ProjectInfo.ProjectFolderFullPath, sourceDir);
							corpus.FullPath = dir;
							projectInfo.RDProjectInfos.CorpusList.FirstOrDefault((CorpusInfo ci) => ci.Guid == corpus.Guid).FullPath = dir;
						}
						CorpusFunctions.RegisterCorpus(corpus);
						registeredCorporas.Add(corpus);
					}
				}
				if (base.JobInfo.IsCancelled)
				{
					cleanUp(project, targetPath);
					return;
				}
				// The check reads the loaded project file, while the connection details are taken
				// from the archived item's info.
				if (projectInfo.SourceConnectionInfo != null)
				{
					ProjectAdminInfoBlock.ProjectRegistrySouceConnectionInfo prsci = project.ProjectInfo.SourceConnectionInfo;
					try
					{
						ContentSourceHelper.ReConnectProject(project.ProjectInfo.CoreInfo.ID, new SourceConnectionInfo(prsci.ProviderAddress, prsci.Guid, "", "", "", "", null, prsci.AuthId));
					}
					catch (WebException e)
					{
						// A refused connection or a 503 reply only logs a warning, and the restore
						// goes on without reconnecting. Other web errors reach the outer catch,
						// which cleans up.
						if (e.Status == WebExceptionStatus.ConnectFailure || (e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.ServiceUnavailable)
						{
							base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.CPServerNotAvailable");
							Log.WriteWarning(string.Format("Failed to reconnect project '{0}' to content source", project.Name), e);
						}
						else
						{
							throw e;
						}
					}
					catch (SoapException ex)
					{
						// Only a SOAP fault coded ConnectionNotFound is tolerated; any other fault
						// fails the restore.
						if (!ex.Code.Name.Equals("ConnectionNotFound"))
						{
							throw ex;
						}
						base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.CPServerNotAvailable");
						Log.WriteWarning(string.Format("Failed to reconnect project '{0}' to content source", project.Name), ex);
					}
				}
				// Saves the project file, which may hold rewritten paths, before the in-memory
				// item, the registry and the recycle bin are updated. success is set only after
				// all of these steps.
				SerializationHelper.SerializeXML(projectInfo, projectFilePath);
				project.ProjectInfo.ProjectFolderFullPath = targetPath;
				RestoredProjects.Add(project);
				ArchiveProjectController.Instance.ArchivedProjects.Remove(project);
				ProjectRegisty.AddProject(project.ProjectInfo);
				ArchiveProjectController.Instance.SaveRecycleBin();
				success = true;
			}
			catch (Exception e2)
			{
				base.JobInfo.LogErrorLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.Failed");
				base.JobInfo.LogError(e2.ToString());
				Log.WriteError(string.Format("Failed to restore project: {0}", project.Name), e2);
				cleanUp(project, targetPath);
			}
			// Deleting the archived source is kept in its own try, so a failure here is only
			// logged and does not undo a completed restore.
			try
			{
				if (success)
				{
					IOHelper.DeleteDirectoryRetry(source);
				}
			}
			catch (Exception e3)
			{
				base.JobInfo.LogError(e3.ToString());
				Log.WriteError(string.Format("Failed to restore project: {0}", project.Name), e3);
			}
		}

		/// <summary>
		/// Unregisters the recorded corpora, then deletes the recorded TBs and TMs, then deletes
		/// the target folder. All steps share one try, so the first exception skips the remaining
		/// steps and is only logged.
		/// </summary>
		private void cleanUp(ArchivedProjectItem project, string targetPath)
		{
			try
			{
				foreach (CorpusInfo corpus in registeredCorporas)
				{
					CorpusFunctions.UnregisterCorpus(corpus);
				}
				foreach (TBGlobalInfo tb in registeredTBs)
				{
					TBFunctions.UnregisterAndDeleteLocal(tb.Guid, true);
				}
				foreach (TMGlobalInfo tm in registeredTMs)
				{
					TMFunctions.UnregisterAndDeleteLocal(tm.Guid);
				}
				IOHelper.DeleteDirectoryRetry(targetPath);
			}
			catch (Exception e)
			{
				base.JobInfo.LogError(e.ToString());
				Log.WriteError(string.Format("Failed to clean up after the error of project restoring process: {0}", project.Name), e);
			}
		}

		private string getSourcePath(ArchivedProjectItem project)
		{
			// A null ArchivedFolderName falls back to the project name as the folder inside
			// AbsolutePath.
			return Path.Combine(project.AbsolutePath, project.ArchivedFolderName ?? project.Name);
		}

		public override void DoJob()
		{
			base.JobInfo.MaxGlobalProgress = projects.Count;
			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ProjectManager.Restoring.Caption");
			// On the server path, a project that fails is logged and the loop goes on. Progress
			// advances only for projects that were reopened.
			if (!Defines.IsMyComputerUrl(serverURL))
			{
				base.JobInfo.MaxProgress = projects.Count;
				IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(serverURL);
				foreach (ArchivedProjectItem project in projects)
				{
					if (base.JobInfo.IsCancelled)
					{
						break;
					}
					base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.Restoring"), project.Name));
					try
					{
						spm.SetServerProjectClosedStatus(project.ProjectInfo.CoreInfo.ID, ServerProjectStatus.Opened);
						project.ProjectInfo.RemoteProjectInfo.TimeClosed = null;
						RestoredProjects.Add(project);
						base.JobInfo.CurrentProgress++;
						base.JobInfo.CurrentGlobalProgress++;
					}
					catch (Exception e)
					{
						base.JobInfo.LogErrorLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.Failed");
						base.JobInfo.LogError(e.ToString());
						Log.WriteError(string.Format("Failed to restore online project: {0}", project.Name), e);
					}
				}
				string msg = string.Format(RentaZoResourceManager.Instance.GetString("ArchiveProjectController.Restore.Summary"), RestoredProjects.Count, projects.Count);
				base.JobInfo.LogInfo(msg);
				return;
			}
			// These values outlive a single project, so folders chosen earlier and a "do for all"
			// answer carry over to the projects that follow.
			bool stopAll = false;
			List<string> newPaths = new List<string>();
			ProjectNotFoundForm.ProjectNotFoundCommand doForAllCommand = ProjectNotFoundForm.ProjectNotFoundCommand.Cancel;
			bool doForAll = false;
			bool useDefaultPath = false;
			string projPath = "";
			foreach (ArchivedProjectItem project in projects)
			{
				base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ProjectManager.Restoring"), project.Name));
				bool skip = false;
				bool remove = false;
				useDefaultPath = false;
				string projectPath = project.ProjectInfo.ProjectFolderFullPath;
				string defaultFolder = UserApplicationData.Instance.ProjectsPath;
				if (!IOHelper.IsNetworkPath(projectPath))
				{
					DriveInfo dInfo = new DriveInfo(Path.GetPathRoot(projectPath));
					// Compares the size in bytes with free space; for example, SizeMB 500 needs
					// 524,288,000 free bytes. The check is skipped when the original path is a
					// network path. If the original drive is too small and the default folder is
					// local, the default drive is tried instead, and the project is skipped when
					// that drive is also too small.
					if (project.SizeMB * 1024.0 * 1024.0 > dInfo.AvailableFreeSpace && !IOHelper.IsNetworkPath(defaultFolder))
					{
						dInfo = new DriveInfo(Path.GetPathRoot(UserApplicationData.Instance.ProjectsPath));
						if (project.SizeMB * 1024.0 * 1024.0 > dInfo.AvailableFreeSpace)
						{
							base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Restore.NotEnoughDiskSpace");
							skip = true;
						}
						else
						{
							// useDefaultPath is reset for each project, so it applies only to this
							// project.
							useDefaultPath = true;
						}
					}
				}
				// A missing parent of the original folder also sends the project to the default
				// folder.
				if (!new DirectoryInfo(project.ProjectInfo.ProjectFolderFullPath).Parent.Exists)
				{
					useDefaultPath = true;
				}
				// Repeats until the archived folder is found or the user skips, removes or
				// cancels. It first checks whether the folder sits in the parent directory of any
				// folder picked earlier.
				while (!Directory.Exists(getSourcePath(project)) && !skip && !remove && !stopAll && !base.JobInfo.IsCancelled)
				{
					bool exists = false;
					foreach (string newPath in newPaths)
					{
						DirectoryInfo dirInfo = new DirectoryInfo(newPath);
						string pathToCheck = project.ArchivedFolderName ?? project.Name;
						if (Directory.Exists(Path.Combine(dirInfo.Parent.FullName, pathToCheck)))
						{
							exists = true;
							project.AbsolutePath = dirInfo.Parent.FullName;
							break;
						}
					}
					if (exists)
					{
						continue;
					}
					base.JobInfo.LogWarningLocalized(ExceptionMessageSources.General, "ArchiveProjectController.ProjectNotFound");
					// With "do for all", the previous answer and path are reused without showing
					// the dialog again, except a new folder that did not hold this project.
					if (!doForAll || (doForAllCommand == ProjectNotFoundForm.ProjectNotFoundCommand.NewFolder && project.AbsolutePath == projPath))
					{
						// The dialog is shown on the main form's thread, and its answers are
						// written into the shared locals that the switch below reads.
						UIThreadInvokeService.InvokeActionInAppMainFormThread(delegate
						{
							using (ProjectNotFoundForm dialog = new ProjectNotFoundForm(project.Name))
							{
								dialog.ShowDialog();
								doForAll = dialog.DoForAll;
								doForAllCommand = dialog.Result;
								projPath = dialog.Path;
							}
						});
					}
					// Cancel fills both progress bars and stops all remaining projects. NewFolder
					// retries the loop with the chosen path. Remove drops the project from the
					// recycle bin without restoring it. Skip leaves the project in the recycle
					// bin.
					switch (doForAllCommand)
					{
					case ProjectNotFoundForm.ProjectNotFoundCommand.Cancel:
						base.JobInfo.CurrentProgress = base.JobInfo.MaxProgress;
						base.JobInfo.CurrentGlobalProgress = base.JobInfo.MaxGlobalProgress;
						stopAll = true;
						base.JobInfo.LogInfoLocalized(ExceptionMessageSources.General, "ArchiveProjectController.Cancelled");
						break;
					case ProjectNotFoundForm.ProjectNotFoundCommand.NewFolder:
						newPaths.Add(projPath);
						project.AbsolutePath = projPath;
						break;
					case ProjectNotFoundForm.ProjectNotFoundCommand.Remove:
						ArchiveProjectController.Instance.ArchivedProjects.Remove(project);
						RestoredProjects.Add(project);
						removedProjects++;
						ArchiveProjectController.Instance.SaveRecycleBin();
						remove = true;
						base.JobInfo.LogInfoLocalized(ExceptionMessageSources.General, "ArchiveProjectController.ProjectRemoved");
						break;
					case ProjectNotFoundForm.ProjectNotFoundCommand.Skip:
						skip = true;
						base.JobInfo.LogInfoLocalized(ExceptionMessageSources.General, "ArchiveProjectController.ProjectSkipped");
						break;
					}
				}
				if (stopAll)
				{
					break;
				}
				if (base.JobInfo.IsCancelled)
				{
					break;
				}
				if (!skip && !remove)
				{
					restoreLocal(project, useDefaultPath);
				}
				// Global progress advances for each processed project, including skipped and
				// removed ones.
				base.JobInfo.CurrentGlobalProgress++;
			}
			// The count of restored projects excludes those removed through the dialog.
			string msg2 = string.Format(RentaZoResourceManager.Instance.GetString("ArchiveProjectController.Restore.Summary"), RestoredProjects.Count - removedProjects, projects.Count);
			base.JobInfo.LogInfo(msg2);
		}

		/// <summary>
		/// Recurses toward the root until it finds an existing ancestor, then creates the missing
		/// ancestors of path from the top down.
		/// </summary>
		private void createDirectory(string path)
		{
			DirectoryInfo pi = new DirectoryInfo(path);
			if (!pi.Parent.Exists)
			{
				createDirectory(pi.Parent.FullName);
				Directory.CreateDirectory(pi.Parent.FullName);
			}
		}
	}
}
