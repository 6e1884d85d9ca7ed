/*
 * Imports a project from a remote server into a local project document, running the import as a
 * job under a progress form. Execute checks that no project is open and builds the controller; the
 * constructor rejects servers older than 6.5.0. DoJob then runs six stages in a fixed order:
 * prepare the document and its storage, check out documents, then add TMs, termbases, live
 * documents and light resources. After that it either turns the copy into a plain local project
 * (read-only checkout) or connects it to the server. Any exception or cancellation ends in
 * cleanupOnCancelAndError, which unregisters the added TMs and termbases and deletes the project
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using ServerProjectImportParams = RentaZo.Project.Synchronization.ServerProjectImportParams;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;

namespace RentaZo.Project.LogicAndData.LocalCopyProject
{
	/// <summary>
	/// Controller to import a project from a remote server.
	/// </summary>
	public class ServerProjectImportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		#region Static methods

		/// <summary>
		/// Returns false if the job was aborted.
		/// </summary>
		public static bool Execute(Form ownerForm, ProjectDocument projectDocument, ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions)
		{
			if (ownerForm == null)
				throw new ArgumentNullException("ownerForm");

			// The import fills a fresh project document, so it is refused while the application
			// has any project open.
			if (RentaZo.Application.RentaZoApp.Instance.CurrentProject != null)
				throw new InvalidOperationException("ServerProjectImportController can not be run if a project is open.");

			// Constructing the controller already contacts the server for its version, so a
			// version failure throws here, before the progress form is shown.
			ServerProjectImportController sci = new ServerProjectImportController(projectDocument, importParams, importOptions);
			ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(sci, ownerForm, false);

			// A cancelled job returns normally from DoJob, so the cancel flag is checked as well;
			// cancellation yields false even though no exception was raised.
			return sci.JobInfo.IsFinishedsuccessfully && !sci.JobInfo.IsCancelled;
		}

		#endregion

		#region Private fields

		private ProjectDocument projectDocument = null;
		private ServerProjectImportParams importParams = null;
		/// <summary>
		/// Stays null until prepareProjectDocument obtains it from the server address.
		/// </summary>
		private IServerProjectManager serverProjectManager = null;		
		private ServerProjectCheckoutParams importOptions = null;
		/// <summary>
		/// Filled in prepareProjectDocument from the server session; a value of Guid.Empty makes
		/// preparation throw, so later stages never see it.
		/// </summary>
		private Guid userSid;

		#endregion

		#region Private constructors

		private ServerProjectImportController(ProjectDocument projectDocument, ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions)
		{
			if (projectDocument == null)
				throw new ArgumentNullException("projectDocument");
			this.projectDocument = projectDocument;

			// The exception names "spdi" rather than the parameter name; importOptions is not
			// checked here and may be null, which is treated as a connected checkout.
			if (importParams == null)
				throw new ArgumentNullException("spdi");
			this.importParams = importParams;
			this.importOptions = importOptions;

			// Only the point version is compared: 6.5.0 or newer passes, anything older throws
			// ApplicationException.
			RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(this.importParams.ServerAddress);
			if (serverVersion.IsPointVersionLessThan(new RentaZoVersion(6, 5, 0)))
				throw new ApplicationException("The server version must be at least 6.5.0.");

			JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerProject.ProgressCaption.Importing");
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Cleans up the project on cancel or import error.
		/// </summary>
		private void cleanupOnCancelAndError()
		{
			// Cancel import.
			if (projectDocument.StorageService != null)
				projectDocument.StorageService.Dispose();

			// Unregister TMs.
			foreach (TranslationMemory.Common.TMProjectInfo tmpi in this.projectDocument.TMProjectInfos)
			{
				// Each TM is first detached from the project and then its local registration and
				// local copy are removed.
				TranslationMemory.ProjectTMManager.Instance.RemoveFromProject(tmpi.GlobalInfo, tmpi.LanguageCode);
				TranslationMemory.TMFunctions.UnregisterAndDeleteLocal(tmpi.Guid, false);
			}

			// Unregister TBs.
			foreach (Termbase.Common.TBProjectInfo tbpi in this.projectDocument.TBProjectInfos)
			{
				// Termbases are detached from the project and unregistered, but no local delete is
				// called for them here.
				Termbase.TermbaseManager.Instance.RemoveFromProject(tbpi.GlobalInfo, null);
				Termbase.TBFunctions.Registry.UnregisterResource(tbpi.Guid);
			}

			// Delete the directory.
			if (string.IsNullOrEmpty(projectDocument.ProjectDirectory))
				return;
			// A cancel before prepareProjectDocument set the directory, or before anything was
			// written, leaves nothing to delete.
			if (!Directory.Exists(projectDocument.ProjectDirectory))
				return;
			try
			{
				// Recursive delete; any failure is swallowed so cleanup cannot replace the
				// exception that DoJob rethrows.
				Directory.Delete(projectDocument.ProjectDirectory, true);
			}
			catch
			{
				// NOP.
			}
		}

		#endregion

		#region JobBase implementation

		/// <summary>
		/// Executes the server project import.
		/// </summary>
		public override void DoJob()
		{
			try
			{
				// Six stages, each reporting 1 to 6 through CurrentGlobalProgress when it
				// finishes.
				this.JobInfo.MaxGlobalProgress = 6;

				this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ServerProjectImport.ImportingSP"), this.importParams.ServerProjectInfo.Name));
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.PreparingProject"));
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
				// Must run first: it creates the directory name, the storage database, the server
				// session and serverProjectManager that the later stages rely on.
				prepareProjectDocument();
				this.projectDocument.InheritGlobalSettings();
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));
				this.JobInfo.CurrentGlobalProgress = 1;
				// Cancellation is only checked between stages; returning here lets the finally
				// block run the cleanup.
				if (this.JobInfo.IsCancelled)
					return;

				this.JobInfo.LogInfo("");
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingTranslDocs"));
				checkoutDocuments();
				this.JobInfo.CurrentGlobalProgress = 2;
				if (this.JobInfo.IsCancelled)
					return;

				this.JobInfo.LogInfo("");
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingTMs"));
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
				// The server project's CreateOfflineTMTBCopies flag decides how the TMs are added;
				// the same flag is passed for termbases below.
				LocalCopyHelper.AddTMsToProject(this.importParams.ServerAddress, this.importParams.TranslationMemoryInfo, this.projectDocument, this.importParams.ServerProjectInfo.CreateOfflineTMTBCopies, this.JobInfo);
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));
				this.JobInfo.CurrentGlobalProgress = 3;
				if (this.JobInfo.IsCancelled)
					return;

				this.JobInfo.LogInfo("");
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingTBs"));
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
				LocalCopyHelper.AddTBsToProject(this.importParams.ServerAddress, this.importParams.TermBaseInfo, this.importParams.ServerProjectInfo.CreateOfflineTMTBCopies, this.projectDocument, this.JobInfo);
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));
				this.JobInfo.CurrentGlobalProgress = 4;
				if (this.JobInfo.IsCancelled)
					return;

				this.JobInfo.LogInfo("");
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingRDs"));
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
				LocalCopyHelper.AddLiveDocsToProject(this.importParams.ServerAddress, this.importParams.CorpusInfo, projectDocument, this.JobInfo);
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));
				this.JobInfo.CurrentGlobalProgress = 5;
				if (this.JobInfo.IsCancelled)
					return;

				this.JobInfo.LogInfo("");
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingLightRes"));
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
				LocalCopyHelper.AddLightResToProject(projectDocument, this.importParams.ServerAddress, this.importParams.LightResourceInfo);
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));
				this.JobInfo.CurrentGlobalProgress = 6;
				if (this.JobInfo.IsCancelled)
					return;

				// A read-only checkout is detached from the server: the connection info is
				// removed, the project becomes its own master, its type becomes Local and version
				// history is turned off.
				if (importOptions != null && importOptions.ReadOnlyCheckOut)
				{
					// Setting server connections to `null`.
					projectDocument.ProjectInfo.ServerProjectConnectInfo = null;
					projectDocument.ProjectInfo.CoreInfo.MasterProjectGuid = projectDocument.ProjectInfo.CoreInfo.ID;
					projectDocument.ProjectInfo.CoreInfo.MasterProjectName = string.Empty;
					projectDocument.ProjectInfo.CoreInfo.Type = ProjectType.Local;
					projectDocument.ProjectInfo.CoreInfo.ServerURL = null;
					projectDocument.RecordDocumentVersionHistory = false;

					// Repetition detection runs across all target languages of the now local
					// project.
					RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, projectDocument.TargetLangCodes.ToArray(), this.JobInfo);
				}

				// Saving is re-enabled only once every stage has completed.
				projectDocument.blockSaving = false;

				// A null importOptions counts as a normal connected checkout, matching the checks
				// in prepareProjectDocument and checkoutDocuments.
				if (importOptions == null || !importOptions.ReadOnlyCheckOut)
				{
					projectDocument.ConnectProject(false);
				}

				//Handling gracefully disabled plugins.
				projectDocument.UpdatePluginDisabledStates();
				projectDocument.ShowDisabledPluginsMessage(false);
			}
			catch
			{
				// Cleanup runs before the rethrow, so a failed import leaves no registered TMs,
				// TBs or project folder behind; throw keeps the original stack trace.
				cleanupOnCancelAndError();
				throw;
			}
			finally
			{
				// Also catches cancellations raised after the last stage check, for example during
				// ConnectProject.
				if (this.JobInfo.IsCancelled)
					cleanupOnCancelAndError();
			}
		}

		private void prepareProjectDocument()
		{
			this.projectDocument.ProjectInfo.CoreInfo.ProjectID = this.importParams.ServerProjectInfo.ProjectID;

			this.projectDocument.ProjectInfo.CoreInfo.ClientID = this.importParams.ServerProjectInfo.ClientID;

			this.projectDocument.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;

			// The session user name is the default; a non-null UserName in importOptions overrides
			// it, and a null result is stored as an empty string.
			string user = ClientSessionManager.Instance.GetUserName(this.importParams.ServerAddress);
			if (importOptions != null && importOptions.UserName != null)
				user = importOptions.UserName;

			this.projectDocument.ProjectInfo.CoreInfo.CreatedBy = user != null ? user : string.Empty;

			this.projectDocument.ProjectInfo.CoreInfo.MTPluginsDisabled = this.importParams.ServerProjectInfo.MTPluginsDisabled;
			this.projectDocument.ProjectInfo.CoreInfo.TBPluginsDisabled = this.importParams.ServerProjectInfo.TBPluginsDisabled;
			this.projectDocument.ProjectInfo.CoreInfo.TMPluginsDisabled = this.importParams.ServerProjectInfo.TMPluginsDisabled;

			this.projectDocument.ProjectInfo.CoreInfo.SDLStudioPackageProject = this.importParams.ServerProjectInfo.SDLStudioPackageProject;

			this.projectDocument.ProjectInfo.CoreInfo.SourceLangCode = this.importParams.ServerProjectInfo.SourceLangCode;

			// The target language list starts empty here and receives only the server project's
			// first target language further down.
			this.projectDocument.ProjectInfo.CoreInfo.TargetLangCodes = new List<string>();

			this.projectDocument.ProjectInfo.CoreInfo.Subject = this.importParams.ServerProjectInfo.Subject;
			this.projectDocument.ProjectInfo.CoreInfo.Domain = this.importParams.ServerProjectInfo.Domain;

			this.projectDocument.ProjectInfo.CoreInfo.Description = this.importParams.ServerProjectInfo.Description;

			this.projectDocument.ProjectInfo.CoreInfo.Type = ProjectType.LocalCopy;

			this.projectDocument.ProjectInfo.CoreInfo.ServerURL = this.importParams.ServerAddress;

			// With importOptions present its ProjectName is used, otherwise the server project's
			// name.
			string pname = this.importOptions == null ? this.importParams.ServerProjectInfo.Name : this.importOptions.ProjectName;

			string name = pname;
			// The folder comes from importOptions.ProjectPath when that is set, otherwise from the
			// user's default projects path.
			string projectsPath = importOptions != null ? importOptions.ProjectPath ?? UserApplicationData.Instance.ProjectsPath : UserApplicationData.Instance.ProjectsPath;
			this.projectDocument.ProjectInfo.ServerProjectConnectInfo = new ProjectInfo.ServerProjectConnectInformation(this.importParams.ServerAddress, this.importParams.ServerProjectInfo, new RentaZo.Project.LogicAndData.LocalCopyCreator(ClientSessionManager.Instance.GetServerInfo(this.importParams.ServerAddress)));

			projectDocument.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = this.importParams.ServerProjectInfo.RecordDocumentVersionHistory;
			projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatching = this.importParams.ServerProjectInfo.StrictSubLangMatching;

			// Finds a free folder name by appending a counter with no separator: if "Proj" exists
			// it tries "Proj1", then "Proj2", and takes the first that does not exist.
			int i = 1;
			while (Directory.Exists(Path.Combine(projectsPath, name)))
				name = string.Format("{0}{1}", pname, i++);

			this.projectDocument.Name = name;
			this.projectDocument.Description = this.importParams.ServerProjectInfo.Description;
			this.projectDocument.ProjectDirectory = Path.Combine(projectsPath, this.projectDocument.Name);

			// The SQL CE database is created inside the project directory; this is the storage
			// service that cleanup disposes on failure.
			this.projectDocument.StorageService = Translation.Storage.SqlCeStorageService.CreateDatabase(projectDocument.ProjectDirectory, this.projectDocument.ProjectGuid, this.projectDocument.GetTranslationDocumentProjectContext());

			// The session is validated before reading server info, so the UserSid check below has
			// a current session to read from.
			ClientSessionManager.Instance.ValidateAndGetUserSession(importParams.ServerAddress, RemotingGuiBehavior.WarnAndAskOnRentaZoOperationIssues, new RentaZo.Project.LogicAndData.LocalCopyCreator(user), false);

			ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(this.importParams.ServerAddress);
			// The exception message is a resource key rather than display text.
			if (serverInfo == null || serverInfo.UserSid == Guid.Empty)
				throw new ApplicationException("Project.NoInfoOnDownloadedDoc");

			// Saving the user sid to be used later.
			this.userSid = serverInfo.UserSid;

			serverProjectManager = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(importParams.ServerAddress, RemotingGuiBehavior.WarnAndAskOnRentaZoOperationIssues);
			// Roles are looked up for the saved userSid in the server project referenced by the
			// connect info set above.
			projectDocument.UpdateUserRolesInOnlineProject(serverProjectManager.GetUserRoleInServerProject(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, userSid));
			// Only connected checkouts register the connection on the server and record whether
			// the user holds the Admin permission there.
			if (importOptions == null || !importOptions.ReadOnlyCheckOut)
			{
				serverProjectManager.ConnectProject(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid);

				Networking.Common.Security.ISecurityManager securityManager = RemotingObjectFactory.GetSecurityManager(importParams.ServerAddress, RemotingGuiBehavior.WarnAndAskOnRentaZoOperationIssues);
				projectDocument.ProjectInfo.ServerProjectConnectInfo.HasAdminRightOnServerProject = ((IAuthorizationManager)securityManager).HasRight(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, ServerProjectPCR.Permissions.Admin);
			}
			// Because the list was just reset, this always applies: a server project with targets
			// "de" and "fr" gets only "de" here; an empty server list would throw.
			if (this.projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Count == 0)
				this.projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Add(this.importParams.ServerProjectInfo.TargetLangCodes[0]);

			// Missing TM metadata defaults are replaced by an empty metadata object so the project
			// never stores null.
			this.projectDocument.ProjectInfo.TMMetaDefaultValues = importParams.TMMetaDefaultValues ?? new RentaZo.TranslationMemory.Common.TMEntryMetadata();
			// Stores the server's resource-list timestamp so later synchronization can compare
			// against it.
			this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp = importParams.ResourceLastChangedServerTimestamp;
		}

		private void checkoutDocuments()
		{
			// The sync job is configured to fetch new documents only: no resource list or settings
			// sync, no upload of offline changes and no offline heavy-resource sync.
			LocalCopySyncJob lcsj = new LocalCopySyncJob(this.projectDocument);
			lcsj.SyncResourceList = false;
			lcsj.AllowOfflineHeavyResourceSync = false;
			lcsj.GetNewDocuments = true;
			lcsj.UploadOfflineChanges = false;
			lcsj.PrintDetailedActions = false;
			lcsj.SyncProjectSettings = false;
			// Mirrors the read-only rule of DoJob, so null importOptions means a normal checkout.
			lcsj.ReadOnlyCheckOut = this.importOptions != null && this.importOptions.ReadOnlyCheckOut;
			lcsj.TalkToServerUsingJobs = true;

			// Runs the sync job embedded in this job and blocks until it finishes, so document
			// checkout is complete before DoJob moves to the TM stage.
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, lcsj, false, true, false, false, false);
		}

		#endregion
	}
}
