using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Security;
using RentaZo.Security.LT;
using RentaZo.TranslationEnvironment;
using System;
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
