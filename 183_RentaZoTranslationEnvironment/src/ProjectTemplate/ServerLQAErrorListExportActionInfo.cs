using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to export lqa error list
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerLQAErrorListExportActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLQAErrorListExportActionInfo"/> class.
		/// </summary>
		public ServerLQAErrorListExportActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLQAErrorListExportActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerLQAErrorListExportActionInfo(Guid actionId, ServerLQAErrorListExportSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerLQAErrorListExport;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as ServerLQAErrorListExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);

		/// <summary>
		/// Clones the current instance of <see cref="ServerLQAErrorListExportActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() =>
			new ServerLQAErrorListExportActionInfo(ActionId, Settings.Clone() as ServerLQAErrorListExportSettings);
	}
}
