using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to create export change tracked report
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerExportChangeTrackedReportActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportChangeTrackedReportActionInfo"/> class.
		/// </summary>
		public ServerExportChangeTrackedReportActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportChangeTrackedReportActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerExportChangeTrackedReportActionInfo(Guid actionId, ServerExportChangeTrackedReportSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerExportChangeTrackedReport;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as ServerExportChangeTrackedReportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);

		/// <summary>
		/// Clones the current instance of <see cref="ServerExportChangeTrackedReportActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() => new ServerExportChangeTrackedReportActionInfo(ActionId, Settings.Clone() as ServerExportChangeTrackedReportSettings);
	}
}
