/*
 * Imports a handoff package file into a project on a server, as a client-side job run behind a
 * progress form. Import lets the user set up a project through a dialog and, when a file path is
 * given up front, refuses update packages. ImportUpdatePackage asks for a file through
 * TryGetHandoffPackageInfo, requires an update package for the same master project, and lets the
 * user choose what to import. Both entry points build a controller from the chosen options and run
 * it through ClientJobExecuter. DoJob then uploads the file under a new upload id and starts, and
 * waits for, a server-side import that refers to that id.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;

namespace RentaZo.Project.ServerProject.PackageHub
{
	public class HandoffPackageImportOnServerController : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly string serverUrl;
		private readonly Guid projectGuid;
		private readonly string packageFilePath;
		private readonly bool importProjectTM;
		private readonly bool importProjectTB;
		/// <summary>
		/// Guids of the package resources the user chose; the callers pass a ToList copy of the
		/// dialog's selection, and it goes into the server request as is.
		/// </summary>
		private readonly List<Guid> resourceGuidsToImport;
		/// <summary>
		/// Both static entry points pass null here, so only code calling the public constructor
		/// directly can supply these settings.
		/// </summary>
		private readonly ImportIntoExistingProjectSettings importIntoExistingProjectSettings;

		public static Guid? Import(Form owner, string serverUrl, string filePath = null)
		{
			// Only a path given up front is read here; when it is null or empty the dialog handles
			// file choice and no update-package check happens on this path.
			if (!String.IsNullOrEmpty(filePath))
			{
				HandoffPackageCheckResult packageCheck =
					HandoffPackageReaderWithDelayedProgressForm.ReadPackageContent(
						owner,	
						filePath,
						new FileSystem(),
						new HandoffPackageSourceFactory());
				// Update packages are refused on this path with a warning and a null result;
				// ImportUpdatePackage is the path that accepts them, for an existing project.
				if (packageCheck.IsValid && packageCheck.PackageInfo.UpdatePackage)
				{
					string title = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.UpdatePackageCannotBeImportedFromServerDashboardDialog.Title");
					string message = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.UpdatePackageCannotBeImportedFromServerDashboardDialog.Message");
					MessageBox.Show(
						owner,
						message,
						title,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return null;
				}
			}
			using (ImportFromHandoffPackageForm importForm = new ImportFromHandoffPackageForm(serverUrl, filePath))
			{
				Form parentForm = ThreadParentFormHelper.ApplicationMainForm.AsForm();

				// if there is no active document, we display the dialog on the task bar
				if (parentForm != null && MainWindowManager.Instance.ActiveDocument == null)
				{
					importForm.ShowInTaskbar = true;
					importForm.ShowIcon = true;
					importForm.Icon = parentForm.Icon;
				}

				// The job imports into the project Guid the dialog reports, with the file path and
				// options the user confirmed there.
				if (importForm.ShowDialog(owner) == DialogResult.OK)
				{
					HandoffPackageImportOnServerController hpic = new HandoffPackageImportOnServerController(
						serverUrl, 
						importForm.CreatedProjectGuid, 
						importForm.PackageFilePath, 
						importForm.ImportProjectTM, 
						importForm.ImportProjectTB,
						importForm.ResourceGuidsToImport.ToList(),
						null);
					// This call blocks until the progress form closes, so JobInfo below holds the
					// job's final state.
					ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(hpic, owner);

					// Any outcome other than a successful finish returns null, even though the
					// dialog itself was confirmed.
					if (hpic.JobInfo.IsFinishedsuccessfully)
					{
						return importForm.CreatedProjectGuid;
					}

					return null;
				}

				// cancel
				return null;
			}			
		}

		public static bool ImportUpdatePackage(Form owner, Guid projectGuid, string serverUrl, MasterProjectInfo masterProjectInfo, string projectName, IEnumerable<ServerProjectTranslationDocInfo2> documents)
		{
			// The user picks the file here, and the method goes on only when the check result is
			// valid.
			HandoffPackageCheckResult packageCheck = TryGetHandoffPackageInfo(owner, updatePackage: true);
			if (packageCheck.IsValid)
			{
				if (!packageCheck.PackageInfo.UpdatePackage)
                {
                    string text = RentaZoResourceManager.Instance.GetString("ServerHandoffPackageImportController.NotUpdatePackage.Text");
					string caption = RentaZoResourceManager.Instance.GetString("ServerHandoffPackageImportController.NotUpdatePackage.Title");

                    MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}

				// A package made for a different master project is rejected before any dialog, so
				// its documents are never matched against this project's DocGuidMappings.
				if (packageCheck.PackageInfo.MasterProjectGuid != masterProjectInfo.MasterProjectGuid)
				{
                    string text = RentaZoResourceManager.Instance.GetString("ImportHandoffPackageJob.DifferentHandoffStory");
                    string caption = RentaZoResourceManager.Instance.GetString("ImportHandoffPackageJob.DifferentHandoffStory.Title");
                    MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}

				using (ImportHandoffUpdatePackageForm updateForm = new ImportHandoffUpdatePackageForm())
				{
					// The dialog receives the package contents, the existing document mappings and
					// the server's documents, so the user's choices are made against the current
					// project.
					updateForm.Init(packageCheck, masterProjectInfo.DocGuidMappings, projectName, documents);
					if (updateForm.ShowDialog(owner) == DialogResult.OK)
					{
						HandoffPackageImportOnServerController hpic = new HandoffPackageImportOnServerController(
							serverUrl,
							projectGuid,
							packageCheck.PackageFilePath,
							updateForm.ImportProjectTM,
							updateForm.ImportProjectTB,
							updateForm.ResourceGuidsToImport.ToList(),
							null);
						
						// The executer's result is returned directly, unlike Import, which reads
						// JobInfo after the run.
						return ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(hpic, owner);
					}

					return false;
				}			
			}

			return false;
		}

		public static HandoffPackageCheckResult TryGetHandoffPackageInfo(Form owner, bool updatePackage)
		{
			// Lets the user pick a single existing .mqout file, starting in the user's document
			// folder, and reads its contents with a progress form.
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.CheckFileExists = true;
				dialog.DefaultExt = ".mqout";
				dialog.Filter = string.Format("{0} (*{1})|*{1}", RentaZoResourceManager.Instance.GetString("Project.HandoffPackage.FileTypeString"), ".mqout");
				dialog.InitialDirectory = UserApplicationData.Instance.DocumentPath;
				dialog.Multiselect = false;

				if (dialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
				{
					return HandoffPackageReaderWithDelayedProgressForm.ReadPackageContent(
						owner, 
						dialog.FileName,
						new FileSystem(), 
						new HandoffPackageSourceFactory());
				}
			}

			// Reached when the dialog is not confirmed; callers get a default-constructed result
			// rather than null and test it through IsValid.
			return new HandoffPackageCheckResult();
		}

		/// <summary>
		/// Sets the fields every import needs and the job title; the public constructor chains here
		/// and then stores the import options.
		/// </summary>
		private HandoffPackageImportOnServerController(
			string serverUrl,
			Guid projectGuid,
			string packageFilePath,
			ImportIntoExistingProjectSettings importIntoExistingProjectSettings)
		{
			this.serverUrl = serverUrl;
			this.projectGuid = projectGuid;
			this.packageFilePath = packageFilePath;
			this.importIntoExistingProjectSettings = importIntoExistingProjectSettings;			
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("HandoffPackageImportOnServerController.Job.Title");
		}

		public HandoffPackageImportOnServerController(
			string serverUrl, 
			Guid projectGuid, 
			string packageFilePath, 
			bool importProjectTM,
			bool importProjectTB,
			List<Guid> resourceGuidsToImport,
			ImportIntoExistingProjectSettings importIntoExistingProjectSettings = null)
			:this(serverUrl, projectGuid, packageFilePath, importIntoExistingProjectSettings)
		{
			this.importProjectTM = importProjectTM;
			this.importProjectTB = importProjectTB;
			this.resourceGuidsToImport = resourceGuidsToImport;
		}

		public override void DoJob()
		{
			// Progress has two global steps, the upload and then the server import, and each one
			// increments CurrentGlobalProgress once.
			JobInfo.MaxGlobalProgress = 2;
			JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("HandoffPackageImportOnServerController.Uploading"));
			JobInfo.LogInfo(CommonProgressTexts.Start);
            // A fresh id per run labels the uploaded file, and the import request below refers to
            // it, so the upload has to finish before the import is started.
            Guid uploadId = Guid.NewGuid();
            ClientUploaderDownloader.UploadFile(
                serverUrl,
                uploadId,
                packageFilePath,
                JobInfo,
                false);

            JobInfo.CurrentGlobalProgress++;
			JobInfo.LogInfo(CommonProgressTexts.Finished);
			JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("HandoffPackageImportOnServerController.Importing"));
			JobInfo.LogInfo(CommonProgressTexts.Start);

			IServerProjectManager service = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.NonInteractive);
			// The server runs the import as its own job and returns its Guid; the request carries
			// the project, the upload id and the user's choices.
			Guid remoteJobGuid = service.BeginImportHandoffPackage(
				new ImportHandoffPackageRequest(
					projectGuid,
                    uploadId,
                    importProjectTM,
					importProjectTB,
					resourceGuidsToImport, 
					importIntoExistingProjectSettings));

			// it throws exception if wasn't successful
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(
				this,
				serverUrl,
				remoteJobGuid);
			// Reached only when the wait above did not throw, so the second step is counted as
			// done.
			JobInfo.CurrentGlobalProgress++;
			JobInfo.LogInfo(CommonProgressTexts.Finished);
		}		
	}
}
