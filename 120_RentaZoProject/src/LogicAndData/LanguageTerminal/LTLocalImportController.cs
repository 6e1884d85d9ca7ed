/*
 * Imports an online project into a new local project. The constructor builds an unsaved
 * ProjectDocument from the received projectInfo, and BeginWizard hands the controller to
 * NewProjectForm. ImportContents creates the project folder and database, saves, and runs DoJob
 * under a progress form. DoJob accepts the invitation, links the local project guid to the online
 * one and, for individual-document projects, runs the content sync job. When the wizard closes, a
 * cancelled or failed run removes the local project and disconnects it; otherwise the project path
 * and guid are returned.
 */
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation.Storage;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	class LTLocalImportController: JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		/// <summary>
		/// AcceptInvitation replaces this with the server's reply, so fields read later, such as
		/// guid, come from the accepted invitation.
		/// </summary>
		private projectInfo ltProjectInfo;
		public LTLocalContentSyncJob ContentSyncJob { get; private set; }
		public ProjectDocument ProjectDocument { get; private set; }
		public bool IsSuccessful { get; private set; }
		private string projectPath;
		/// <summary>
		/// Uses an explicitly set path first, then the document's file path, and is empty when
		/// neither exists.
		/// </summary>
		public string ProjectPath
		{
			get
			{
				if (!string.IsNullOrEmpty(this.projectPath)) return this.projectPath;
				if (this.ProjectDocument != null) return this.ProjectDocument.GetProjectFilePath();
				return string.Empty;
			}
		}
		public projectInfo LTProjectInfo { get { return this.ltProjectInfo; } }

		public LTLocalImportController(projectInfo ltProjectInfo)
		{
			this.ltProjectInfo = ltProjectInfo;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.Wizard.Title");
			this.createProjectDocument();
			// The sync job starts with the invitation's guid; AcceptInvitation and then
			// connectProjectToLT overwrite LTProjectId, the latter with the local project guid.
			this.ContentSyncJob = new LTLocalContentSyncJob(this.ProjectDocument, ltProjectInfo.guid);
			// Starts true, so only an exception caught in DoJob marks the run as failed.
			this.IsSuccessful = true;
		}
		public static Guid BeginWizard(LTImportFormOpenContext context, out string finalProjectPath)
		{
			finalProjectPath = null;
			var jobController = new LTLocalImportController(context.LTProjectInfo);
			var wizard = new NewProjectForm();
			wizard.Initialize(jobController);

			// A default (0,0) location means no start location was given, and the form keeps its
			// normal start position.
			if (context.StartLocation != default(System.Drawing.Point))
			{
				wizard.Location = context.StartLocation;
				wizard.StartPosition = FormStartPosition.Manual;
			}

			if (context.OnShown != null)
			{
				wizard.Shown += (sender, e) => context.OnShown();
			}

			var result = wizard.ShowDialog(RentaZoApp.Instance.MainWindow);
			// IsSuccessful is false when DoJob caught an exception itself; the other three
			// conditions come from the dialog result and the job info.
			if (result == DialogResult.Cancel ||
				jobController.JobInfo.IsCancelled == true ||
				jobController.JobInfo.HadException == true ||
				jobController.IsSuccessful == false)
			{
				// The local project files are removed first, then Cleanup disconnects the online
				// link if one was recorded.
				LTLocalImportController.removeProject(jobController.ProjectDocument);
				jobController.Cleanup();
				return Guid.Empty;
			}
			else
			{
				finalProjectPath = jobController.ProjectPath;

				// On success the document is closed and the controller drops its reference,
				// leaving only the returned guid and path.
				jobController.ProjectDocument.OnCloseDocument();
				Guid newProjectGuid = jobController.ProjectDocument.ProjectGuid;
				jobController.ProjectDocument = null;
				return newProjectGuid;
			}
		}
		/// <summary>
		/// The three progress steps are accept, connect and, for projects of source type RENTAZO
		/// only, content sync (individual documents). Exceptions are logged, not rethrown.
		/// </summary>
		public override void DoJob()
		{
			try
			{
				// Progress counts up to 3; for source types other than individualDocs the sync
				// step is skipped and the count stops at 2.
				this.JobInfo.MaxGlobalProgress = 3;
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.JobInfo.AcceptingInvitation"));
				this.AcceptInvitation();
				this.JobInfo.CurrentGlobalProgress++;
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.JobInfo.ConnectingProjectToLT"));
				this.connectProjectToLT();
				this.JobInfo.CurrentGlobalProgress++;
				// Cancellation is checked only between steps, so a step that is already running
				// finishes first.
				if (this.jobInfo.IsCancelled)
				{
					this.Cleanup();
					return;
				}
				if (this.ltProjectInfo.projectSourceType == projectSourceType.individualDocs)
				{
					this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.JobInfo.SynchronizingContent"));
					// The sync job runs as a nested job, and this call waits until it has finished
					// before progress moves on.
					ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, this.ContentSyncJob, false, true, false, false, false);
					this.JobInfo.CurrentGlobalProgress++;
					if (this.jobInfo.IsCancelled)
					{
						this.Cleanup();
						return;
					}
				}
			}
			catch (Exception exception)
			{
				this.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.JobInfo.UnexpectedError"));
				Bridarix.Utils.Log.WriteError("LT import failed. " + exception.Message);
				this.IsSuccessful = false;
			}
			finally
			{
				// Cleanup runs only after a failed run; a successful run keeps the link to the
				// online service.
				if (!this.IsSuccessful) this.Cleanup();
			}
		}
		public void AcceptInvitation()
		{
			this.ltProjectInfo = LTClientCommon.AcceptInvitation(this.ltProjectInfo);
			// Keeps the sync job's ID equal to the accepted guid until connectProjectToLT replaces
			// it.
			this.ContentSyncJob.LTProjectId = this.ltProjectInfo.guid;
		}
		public void Cleanup()
		{
			this.disconnectProjectFromLT();
		}
		public bool ImportContents(Form ownerForm)
		{
			// Storage must exist before AutoSave, and blockSaving is lifted so that AutoSave
			// writes; the job then runs with a progress form, and this call waits until that form
			// closes.
			this.initializeProjectStorage();
			this.ProjectDocument.blockSaving = false;
			this.ProjectDocument.AutoSave();

			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);

			// For individual-document projects, an exception recorded by the job is shown to the
			// user; the method returns true either way, so the outcome is read from JobInfo and
			// IsSuccessful.
			if (this.ltProjectInfo.projectSourceType == projectSourceType.individualDocs && this.jobInfo.HadException)
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(
					this.jobInfo.Exception, true);

			return true;
		}
		private void connectProjectToLT()
		{
			// Without project info there is nothing to link, and the step is skipped without an
			// error.
			if (this.ProjectDocument.ProjectInfo == null) return;

			using (AuthenticatedRentazoProjectServiceClient client =
				new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				// Asks the service to link the local project guid to the online project's guid,
				// which is now the accepted one.
				client.connectMqProjectToLtProject(new guidUpdateInfo
				{
					newGuid = this.ProjectDocument.ProjectGuid.ToString(),
					originalGuid = this.ltProjectInfo.guid
				}, false);
			}

			// The link recorded here is what disconnectProjectFromLT looks for later, and AutoSave
			// writes it at once.
			this.ProjectDocument.ProjectInfo.LTConnectedProjectInfo = new LTConnectedProjectInfo
			{
				ProjectId = this.ProjectDocument.ProjectGuid,
				ProjectName = this.ltProjectInfo.projectName,
				Origin = LTConnectedProjectOrigin.RentaZo,
				LastSyncTime = DateTime.UtcNow
			};
			this.ProjectDocument.AutoSave();

			// From here on the sync job addresses the project by the local guid.
			this.ContentSyncJob.LTProjectId = this.ProjectDocument.ProjectGuid.ToString();
		}
		private void createProjectDocument()
		{
			// Copies the online project's core fields into a new document; Domain is set empty,
			// version history recording is switched on, and the target languages are copied into a
			// new list.
			this.ProjectDocument = new ProjectDocument();

			this.ProjectDocument.Name = this.ltProjectInfo.projectName;
			this.ProjectDocument.ProjectInfo.CoreInfo.ClientID = this.ltProjectInfo.client;
			this.ProjectDocument.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
			this.ProjectDocument.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;
			this.ProjectDocument.ProjectInfo.CoreInfo.Deadline = this.ltProjectInfo.deadline;
			this.ProjectDocument.ProjectInfo.CoreInfo.Description = this.ltProjectInfo.description;
			this.ProjectDocument.ProjectInfo.CoreInfo.Domain = string.Empty;
			this.ProjectDocument.ProjectInfo.CoreInfo.Name = this.ltProjectInfo.projectName;
			this.ProjectDocument.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = true;
			this.ProjectDocument.ProjectInfo.CoreInfo.SourceLangCode = this.ltProjectInfo.srcLang;
			this.ProjectDocument.ProjectInfo.CoreInfo.Subject = this.ltProjectInfo.subject;
			this.ProjectDocument.ProjectInfo.CoreInfo.TargetLangCodes = this.ltProjectInfo.targetLanguages.ToList();
		}
		private void disconnectProjectFromLT()
		{
			// Only a project that connectProjectToLT linked is disconnected, so a run that failed
			// before linking makes no service call.
			if (this.ProjectDocument.ProjectInfo.LTConnectedProjectInfo == null) return;

			using (AuthenticatedRentazoProjectServiceClient client =
				new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				client.disconnectMqProjectFromLtProject(this.ProjectDocument.ProjectGuid.ToString());
			}
		}
		private void importPackage()
		{
			ProjectMetaInfo metaInfo = new ProjectMetaInfo();
			metaInfo.ClientID = this.ltProjectInfo.client;
			metaInfo.Deadline = this.ltProjectInfo.deadline;
			metaInfo.Description = this.ltProjectInfo.description;
			metaInfo.LTConnectedProjectInfo = new LTConnectedProjectInfo
			{
				ProjectId = new Guid(this.ltProjectInfo.guid),
				ProjectName = this.ltProjectInfo.projectName,
				Status = LTConnectedProjectInfo.GetStatusFromLT(this.ltProjectInfo.status),
				LastSyncSucceeded = true,
				LastSyncTime = DateTime.UtcNow,
				Origin = LTConnectedProjectOrigin.LTPackage
			};
			metaInfo.Subject = this.ltProjectInfo.subject;
			// no targetLanguages in MetaInfo

			LTLocalImportController.removeProject(this.ProjectDocument);
		}
		private void initializeProjectStorage()
		{
			// Creates the folder only when it is missing and the database only when the document
			// has none, so repeated calls reuse what already exists.
			if (!System.IO.Directory.Exists(this.ProjectDocument.ProjectDirectory)) 
				System.IO.Directory.CreateDirectory(this.ProjectDocument.ProjectDirectory);

			if (this.ProjectDocument.StorageService == null)
			{
				this.ProjectDocument.StorageService = SqlCeStorageService.CreateDatabase(
					this.ProjectDocument.ProjectDirectory,
					this.ProjectDocument.ProjectGuid,
					this.ProjectDocument.GetTranslationDocumentProjectContext());
			}
		}
		private static void removeProject(ProjectDocument projectDocument)
		{
			// The document is closed only if InheritGlobalSettingsCalled is set, and files are
			// cleaned up only when a project directory is set and exists on disk.
			if (projectDocument.InheritGlobalSettingsCalled) projectDocument.OnCloseDocument();
			if (!string.IsNullOrEmpty(projectDocument.ProjectDirectory) &&
				System.IO.Directory.Exists(projectDocument.ProjectDirectory))
			{
				projectDocument.OnCleanup(projectDocument.ProjectDirectory);
			}
		}
	}
}
