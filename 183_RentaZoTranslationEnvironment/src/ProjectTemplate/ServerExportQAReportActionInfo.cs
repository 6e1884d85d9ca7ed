using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Configuration of an automatic action.
    /// </summary>
    [Serializable]
    public class ServerExportQAReportActionInfo : AutomatedActionInfo
    {
        /// <summary>
        /// An empty QA report export action info.
        /// </summary>
        public ServerExportQAReportActionInfo() { }

        /// <summary>
        /// QA report export automatic action.
        /// </summary>
        /// <param name="actionId">Id of the action.</param>
        /// <param name="settings">Settings.</param>
        public ServerExportQAReportActionInfo(Guid actionId, ServerQAReportExportSettings settings) : base(actionId, settings) { }

        /// <summary>
        /// Render info to HTML.
        /// </summary>
        /// <param name="renderingParameters">Parameters.</param>
        /// <param name="renderingContext">Context.</param>
        /// <returns>HTML.</returns>
        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // Rendering is delegated to the settings object. The rendered HTML depends entirely on
            // ServerQAReportExportSettings.
            return (this.Settings as ServerQAReportExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
        }

        /// <summary>
        /// Type of the automatic action.
        /// </summary>
        public override AutomatedActionTypes Type { get { return AutomatedActionTypes.ServerQAReportExport; } }

        /// <summary>
        /// Clone this automation action information.
        /// </summary>
        /// <returns>Copy of this action info.</returns>
        public override AutomatedActionInfo Clone()
        {
            // The settings are cloned as well, so the new info shares no settings instance or
            // address list with this one.
            return new ServerExportQAReportActionInfo(ActionId, Settings.Clone() as ServerQAReportExportSettings);
        }
    }
}
