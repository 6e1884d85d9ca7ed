/*
 * Creates the Language Terminal project for a local ProjectDocument and records the link in the
 * document. First, any missing client or subject is uploaded, then the remote project is created
 * and its id kept. Finally, an LTConnectedProjectInfo is built from the create info, stored on the
 * document and auto-saved. If the service reports that the name exists, the user is asked for a
 * new name and the whole creation is retried through a callback. Cancelling that dialog ends the
 * run without a link. The async variant does the remote steps on a worker task.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class LTTrackingProjectCreator
	{
		// ========================================================================

		private LTProjectCreateInfo projectCreateInfo;
		private Guid ltProjectId;
		private ProjectDocument projectDocument;

		// ========================================================================

		public LTTrackingProjectCreator(ProjectDocument projectDocument, LTProjectCreateInfo projectCreateInfo)
		{
			this.projectDocument = projectDocument;
			this.projectCreateInfo = projectCreateInfo;
		}

		// ========================================================================

		public void CreateLTProjectConnection()
		{
			bool doCreateLTConnection = true;
			try
			{
				uploadClientAndSubjectIfNecessary();
				createLTProject();
			}
			catch (FaultException<ProjectNameExistsException>)
			{
				// The retry saves the link itself when it succeeds, so this call returns without
				// saving a second time.
				doCreateLTConnection = changeProjectName(CreateLTProjectConnection);
				return;
			}

			if (doCreateLTConnection)
			{
				saveLocalInfo();
			}
		}

		public async void CreateLTProjectConnectionAsync()
		{
			bool doCreateLTConnection = true;
			try
			{
				await System.Threading.Tasks.Task.Factory.StartNew(() =>
				{
					uploadClientAndSubjectIfNecessary();
					createLTProject();
				});
			}
			catch (FaultException<ProjectNameExistsException>)
			{
				// The callback is async void, so it returns at its first await; changeProjectName
				// reports true before the retried creation has finished.
				doCreateLTConnection = changeProjectName(CreateLTProjectConnectionAsync);
				return;
			}

			if (doCreateLTConnection) saveLocalInfo();
		}

		private bool changeProjectName(Action callback)
		{
			// The dialog starts from the document's current name and directory.
			using (var nameForm = new LTProjectNameForm(projectDocument.Name, projectDocument.ProjectDirectory, true))
			{
				nameForm.ShowDialog();
				if (nameForm.DialogResult == DialogResult.OK)
				{
					// The new name goes to both the create request and the local document, so the
					// retry and the local project use the same name.
					projectCreateInfo.Name = projectDocument.Name = nameForm.ProjectName;
					callback();
					return true;
				}
			}

			return false;
		}

		private void createLTProject()
		{
			// The id is kept in a field so that saveLocalInfo, called later, can store it in the
			// link.
			ltProjectId = ProjectServiceWrapper.CreateProject(projectCreateInfo);
		}

		private void saveLocalInfo()
		{
			// A new link starts unfrozen, with status Prepared and a successful last sync stamped
			// with the current UTC time.
			var ltConnectedProjectInfo = new LTConnectedProjectInfo()
			{
				Activity = projectCreateInfo.Activity,
				AutomaticallyRunStatisticsAfterImport = projectCreateInfo.AutomaticallyRunStatisticsAfterImport,
				Client = projectCreateInfo.Client,
				ClientProjectId = projectCreateInfo.ClientProjectId,
				FlatFee = projectCreateInfo.FlatFee,
				IsFrozen = false,
				LanguagePairId = projectCreateInfo.LanguagePair.Id,
				LastSyncSucceeded = true,
				LastSyncTime = DateTime.UtcNow,
				PricingStrategy = projectCreateInfo.PricingStrategy,
				ProjectId = ltProjectId,
				ProjectName = projectCreateInfo.Name,
				Status = LTProjectStatus.Prepared,
				Subject = projectCreateInfo.Subject
			};
			projectDocument.ProjectInfo.LTConnectedProjectInfo = ltConnectedProjectInfo;
			projectDocument.AutoSave();
		}

		private void uploadClientAndSubjectIfNecessary()
		{
			// Only null values are resolved. Because the results are stored back in
			// projectCreateInfo, a retry after a rename does not upload them again.
			if (projectCreateInfo.Client == null)
			{
				projectCreateInfo.Client = LanguageTerminalPreferencesHelper.UploadClientIfUnknownByLT(projectCreateInfo.ClientName);
			}
			if (projectCreateInfo.Subject == null)
			{
				projectCreateInfo.Subject = LanguageTerminalPreferencesHelper.UploadSubjectIfUnknownByLT(projectCreateInfo.SubjectValue);
			}
		}
	}
}
