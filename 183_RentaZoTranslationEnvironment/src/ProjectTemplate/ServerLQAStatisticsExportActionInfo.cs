using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Describes an abstraction on top of the settings specific to export lqa statistics
    /// so current settings maintain the same API after automation overhaul.
    /// </summary>
    [Serializable]
    public class ServerLQAStatisticsExportActionInfo : AutomatedActionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerLQAStatisticsExportActionInfo"/> class.
        /// </summary>
        public ServerLQAStatisticsExportActionInfo()
        { }

        /// <summary>
		/// Initializes a new instance of the <see cref="ServerLQAStatisticsExportActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
        public ServerLQAStatisticsExportActionInfo(Guid actionId, ServerLQAStatisticsExportSettings settings)
            : base(actionId, settings)
        {
        }

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        public override AutomatedActionTypes Type => AutomatedActionTypes.ServerLQAStatisticsExport;

        /// <summary>
        /// Gets the settings of the action as HTML markup.
        /// </summary>
        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
            AutomatedActionHtmlRenderingContext renderingContext)
            => (Settings as ServerLQAStatisticsExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);

        /// <summary>
        /// Clones the current instance of <see cref="ServerLQAStatisticsExportActionInfo"/>.
        /// </summary>
        public override AutomatedActionInfo Clone() =>
            new ServerLQAStatisticsExportActionInfo(ActionId, Settings.Clone() as ServerLQAStatisticsExportSettings);
    }
}
