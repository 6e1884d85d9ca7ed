using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Security;
using RentaZo.Security.LT;
using RentaZo.TranslationEnvironment;
using System;
using System.Linq;
using System.Collections.Generic;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Controls.Job;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// This class contains helper methods that are shared by many client components that interact with the 
	/// Language Terminal webservice.
	/// </summary>
	internal static class LTClientCommon
	{
		/// <summary>
		/// Gets the translated display string from the resource manager for the LT project Status value.
		/// </summary>
		/// <param name="status">The Project Status value.</param>
		public static string GetStatusString(Common.LanguageTerminal.Data.LTProjectStatus status)
		{
			// Any status not listed falls back to the Unknown resource key.
			string statusKey = string.Empty; 
			switch (status)
			{
				case LTProjectStatus.Closed:
					statusKey = "Closed";
					break;
				case LTProjectStatus.Delivered:
					statusKey = "Delivered";
					break;
				case LTProjectStatus.InProgress:
					statusKey = "InProgress";
					break;
				case LTProjectStatus.NotStarted:
					statusKey = "NotStarted";
					break;
				default:
					statusKey = "Unknown";
					break;
			}
			return RentaZoResourceManager.Instance.GetString("LTProjectStatus." + statusKey);
		}

		/// <summary>
        /// Opens the web page for the given ID on it's corresponding type.
		/// </summary>
		public static void OpenWebPage(ProjectServiceWrapper.ProjectLinks linkType, Guid projectId)
		{
			var url = ProjectServiceWrapper.DownloadAuthenticatedLink(linkType, projectId);
			// Nothing is opened when no link is returned; the URL is passed to the shell, which
			// opens the default handler.
			if (!String.IsNullOrEmpty(url))
			{
				Process.Start(url);
			}
		}
		/// <summary>
		/// Checks if the user has sufficient role permissions for creating a Local Trackig project. 
		/// If the parent form is provided, this method will display error messages 
		/// in case the requirements are not met. 
		/// </summary>
		/// <param name="serverAddress">The rentaZo server URL of the LT project.</param>
		/// <param name="parentForm">The optional parent form. If provided, the method will display an error dialog if needed.</param>
		public static async Task<bool> CheckIfProjectCanBeCreatedOnServer(string serverAddress, IWin32Window parentForm = null)
		{
			// Projects on this computer need no role check and can always be created.
			if (Defines.IsMyComputerUrl(serverAddress))
			{
				return true;
			}

			ClientLTSecurityHelper ltSecurityHelper = new ClientLTSecurityHelper(serverAddress); 
			// The user lookup runs on a worker thread so a parent form stays responsive during the
			// network call.
			LTUserInSession userInSession = await Task.Factory.StartNew<LTUserInSession>(() => ltSecurityHelper.GetCurrentLTUser());
			// A null user means the account is not an LT user, which is reported separately from a
			// user who has too low a role.
			if (userInSession == null)
			{
				if (parentForm != null)
				{
					string message = RentaZoResourceManager.Instance.GetString("LanguageTerminal.CannotCreateProject.NotLTUser.Message");
					string caption = RentaZoResourceManager.Instance.GetString("LanguageTerminal.CannotCreateProject.NotLTUser.Caption");
					MessageBox.Show(parentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return false;
			}
			else if (userInSession.Role != LTRole.Admin && userInSession.Role != LTRole.ProjectManager)
			{
				if (parentForm != null)
				{
					string message = RentaZoResourceManager.Instance.GetString("LanguageTerminal.CannotCreateProject.NotLTProjectManager.Message");
					string caption = RentaZoResourceManager.Instance.GetString("LanguageTerminal.CannotCreateProject.NotLTProjectManager.Caption");
					MessageBox.Show(parentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Verifies the target server version number against the given version number.
		/// Returns false in case of an exception such as a net error, or wrong url.
		/// </summary>
		/// <param name="serverAddress">The target server url.</param>
		/// <param name="requiredVersion">The required version number.</param>
		/// <returns>True if the server version is larger or equal to the required version.</returns>
		public static bool CheckServerVersion(string serverAddress, RentaZoVersion requiredVersion)
        {
			// Any exception, such as a network error or bad URL, is treated as an unsupported
			// server rather than passed on.
			try
			{
				var ltServerVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);
				if (!ltServerVersion.IsVersionMinimum(requiredVersion))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The marketplace's record of a project (written from its caller, the older project list ManageProjectsControl):
		/// fetched off the UI thread; when it cannot be had, the owner is told why and null is returned.
		/// </summary>
		public static projectInfo GetProjectInfoAsync(string projectId, IWin32Window owner)
		{
			try
			{
				var task = Task.Run(() =>
				{
					using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
					{
						return lt.getProject(projectId);
					}
				});
				return task.GetAwaiter().GetResult();
			}
			catch (Exception ex)
			{
				MessageBox.Show(owner, ex.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
		}

		/// <summary>
		/// Opens the Language Terminal page of the given project (written from its caller, QuotingViewModel): the
		/// project service gives its address. Nothing is opened when none is returned.
		/// </summary>
		public static void OpenWebPage(string projectId)
		{
			string url;
			using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				url = lt.getProjectUrl(projectId);
			}
			if (!String.IsNullOrEmpty(url))
			{
				Process.Start(url);
			}
		}

		/// <summary>
		/// The marketplace project with the given id as the project service has it (written from its caller,
		/// LTServerImportController, which downloads its content by the guid and source type).
		/// </summary>
		public static projectInfo GetLTProjectInfo(AuthenticatedRentazoProjectServiceClient client, string projectId)
		{
			return client.getProject(projectId);
		}

		/// <summary>
		/// Tells the project service how the downloaded documents were imported (written from its callers, the LT
		/// content sync jobs): each portal document id of a downloaded file (its language mapping) gets the document
		/// made for that language from the file's import result, and whether that import succeeded; a file of an
		/// unsupported type, or one with no import result, is reported as failed.
		/// </summary>
		public static void ProcessImportResults(string projectId, List<ImportResultMeta> importResults, List<DownloadedLTDocument> downloadedFiles, List<string> unsupportedFiles)
		{
			var results = new List<importResult>();
			foreach (DownloadedLTDocument file in downloadedFiles)
			{
				ImportResultMeta meta = unsupportedFiles != null && unsupportedFiles.Contains(file.Path)
					? null
					: importResults.FirstOrDefault(r => string.Equals(r.SourcePath, file.Path, StringComparison.OrdinalIgnoreCase));
				foreach (KeyValuePair<string, string> languageAndId in file.LanguageIdMapping)
				{
					Guid? documentGuid = meta == null ? (Guid?)null
						: meta.TargetLangGuidMapping.Where(m => m.Key == languageAndId.Key).Select(m => (Guid?)m.Value).FirstOrDefault();
					results.Add(new importResult
					{
						rentazoUUID = languageAndId.Value,
						documentGuid = documentGuid?.ToString(),
						success = meta != null && meta.IsSuccessful && documentGuid != null
					});
				}
			}
			using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				lt.processImportResult(results.ToArray());
			}
		}

		/// <summary>
		/// Accepts the invitation to a marketplace project and returns the project as the project service has it
		/// afterwards (written from its caller, LTLocalImportController, which goes on with the returned project's
		/// guid).
		/// </summary>
		public static projectInfo AcceptInvitation(projectInfo invitation)
		{
			using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				string projectGuid = lt.acceptInvitation(invitation.guid);
				return lt.getProject(string.IsNullOrEmpty(projectGuid) ? invitation.guid : projectGuid);
			}
		}

		/// <summary>
		/// The current price offer of a project and its quoting status (written from its caller, QuotingViewModel):
		/// both as the project service has them.
		/// </summary>
		public static priceOfferInfo GetPriceOfferInfo(Guid projectId, out quotingStatus status)
		{
			using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
			{
				status = lt.getQuotingStatus(projectId.ToString());
				return lt.getPriceOffer(projectId.ToString());
			}
		}

		/// <summary>
		/// Runs an analysis of all documents of the project and stores its report, for a quote to upload (written
		/// from its caller, QuotingViewModel, which then takes the newest report); projectTmsAndCorpora sets
		/// whether the documents are analysed against the project's TMs and corpora. The analysis runs on the client,
		/// so only a local project (ProjectDocument) can be given; no part holds a client analysis of a server project.
		/// </summary>
		public static void GenerateReportForUpload(ProjectDocumentBase projectDocumentBase, StatisticsOptions statisticsOptions, bool projectTmsAndCorpora)
		{
			var projectDocument = (ProjectDocument)projectDocumentBase;
			statisticsOptions.Analysis = projectTmsAndCorpora;
			var job = new PreTranslateAndStatisticsController(projectDocument, projectDocument.TranslationInfos.ToArray(), statisticsOptions, createReport: true);
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextOwnerForm>(job, RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm?.AsForm());
		}

		/// <summary>
		/// Deletes an LT-connected server project (written from its caller, ServerFinancesModel): the server runs the
		/// deletion as a job of its own. No service call of any part deletes the Language Terminal project the server
		/// project is linked to (ltProjectId), so only the server project is removed; the owner window is not used.
		/// </summary>
		public static void DeleteProject(string serverUrl, Guid serverProjectGuid, Guid ltProjectId, IWin32Window owner)
		{
			var serverManager = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(serverUrl);
			serverManager.BeginDeleteProject(serverProjectGuid);
		}

		/// <summary>
		/// Builds a PreTranslateAndStatisticsController as a part of the analysis for 
		/// pricing budget options.
		/// </summary>
		public static PreTranslateAndStatisticsController BuildReportCalculationJob(
			ProjectDocument projectDocument, 
			ProjectTranslationDocumentInfo[] documents)
		{
			StatisticsOptions statisticsOptions = loadStatisticsSettingsForProject(projectDocument);

			var preTranslateJob = new PreTranslateAndStatisticsController(
				projectDocument,
				documents,
				statisticsOptions,
				createReport: true);

			return preTranslateJob;
		}

		private static StatisticsOptions loadStatisticsSettingsForProject(ProjectDocument projectDocument)
		{
			// The user's statistics preferences are the base; only the analysis values the project
			// actually sets override them, so unset ones keep the user's choice.
			StatisticsOptions statisticsOptions = StatisticsPreferences.Load();

			LTConnectedProjectInfo projectInfo = projectDocument.ProjectInfo.LTConnectedProjectInfo;
			if (projectInfo != null && projectInfo.PricingStrategy != null && projectInfo.PricingStrategy.AnalysisSettings != null)
			{
				LTAnalysisSettings projectAnalysisSettings = projectInfo.PricingStrategy.AnalysisSettings;
				if (projectAnalysisSettings.Homogeneity.HasValue)
				{
					statisticsOptions.Homogeneity = projectAnalysisSettings.Homogeneity.Value;
				}
				if (projectAnalysisSettings.IncludeLockedRows.HasValue)
				{
					statisticsOptions.IncludeLockedRows = projectAnalysisSettings.IncludeLockedRows.Value;
				}
				if (projectAnalysisSettings.IncludeSpacesInCharacterCounts.HasValue)
				{
					statisticsOptions.IncludeWhitespaceCharCounts = projectAnalysisSettings.IncludeSpacesInCharacterCounts.Value;
				}
				if (projectAnalysisSettings.TagCharWeight.HasValue)
				{
					statisticsOptions.TagCharWeight = projectAnalysisSettings.TagCharWeight.Value;
				}
				if (projectAnalysisSettings.TagWordWeight.HasValue)
				{
					statisticsOptions.TagWordWeight = projectAnalysisSettings.TagWordWeight.Value;
				}
				
			}

			return statisticsOptions;
		}
	}
}
