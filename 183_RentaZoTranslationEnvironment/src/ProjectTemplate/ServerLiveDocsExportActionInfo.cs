using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to export livedocs
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerLiveDocsExportActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLiveDocsExportActionInfo"/> class.
		/// </summary>
		public ServerLiveDocsExportActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLiveDocsExportActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerLiveDocsExportActionInfo(Guid actionId, ServerLiveDocsExportSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerLiveDocsExport;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as ServerLiveDocsExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);

		/// <summary>
		/// Clones the current instance of <see cref="ServerLiveDocsExportActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() =>
			new ServerLiveDocsExportActionInfo(ActionId, Settings.Clone() as ServerLiveDocsExportSettings);
	}
}
