using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to create reviewer change report
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerCreateReviewerChangeReportActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerCreateReviewerChangeReportActionInfo"/> class.
		/// </summary>
		public ServerCreateReviewerChangeReportActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerCreateReviewerChangeReportActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerCreateReviewerChangeReportActionInfo(Guid actionId, ServerCreateReviewerChangeReportSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerCreateReviewerChangeReport;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as ServerCreateReviewerChangeReportSettings).GetSettingsAsHtml(renderingParameters);

		/// <summary>
		/// Clones the current instance of <see cref="ServerCreateReviewerChangeReportActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() =>
			new ServerCreateReviewerChangeReportActionInfo(ActionId, Settings.Clone() as ServerCreateReviewerChangeReportSettings);
	}
}
