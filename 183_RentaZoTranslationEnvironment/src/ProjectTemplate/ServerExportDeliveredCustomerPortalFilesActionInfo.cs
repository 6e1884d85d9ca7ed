using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to export delivered customer portal files
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerExportDeliveredCustomerPortalFilesActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportDeliveredCustomerPortalFilesActionInfo"/> class.
		/// </summary>
		public ServerExportDeliveredCustomerPortalFilesActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportDeliveredCustomerPortalFilesActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerExportDeliveredCustomerPortalFilesActionInfo(Guid actionId, ServerExportDeliveredCustomerPortalFilesSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerExportDeliveredCustomerPortalFiles;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as ServerExportDeliveredCustomerPortalFilesSettings).GetSettingsAsHtml(renderingParameters, renderingContext);

		/// <summary>
		/// Clones the current instance of <see cref="ServerExportDeliveredCustomerPortalFilesActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() => new ServerExportDeliveredCustomerPortalFilesActionInfo(ActionId, Settings.Clone() as ServerExportDeliveredCustomerPortalFilesSettings);
	}
}
