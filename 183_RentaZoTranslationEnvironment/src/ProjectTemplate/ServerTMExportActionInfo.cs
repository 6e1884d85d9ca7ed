using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Configuration of an automatic action.
    /// </summary>
    [Serializable]
    public class ServerTMExportActionInfo : AutomatedActionInfo
    {
        /// <summary>
        /// An empty action info.
        /// </summary>
        public ServerTMExportActionInfo() { }

        /// <summary>
        /// Translation memory export automatic action.
        /// </summary>
        /// <param name="actionId">Id of the action.</param>
        /// <param name="settings">Settings.</param>
        public ServerTMExportActionInfo(Guid actionId, ServerTMExportSettings settings) : base(actionId, settings) { }

        /// <summary>
        /// Render info to HTML.
        /// </summary>
        /// <param name="renderingParameters">Parameters.</param>
        /// <param name="renderingContext">Context.</param>
        /// <returns>HTML.</returns>
        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // Rendering is delegated to the settings object. The rendered HTML depends entirely on
            // ServerTMExportSettings.
            return (this.Settings as ServerTMExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
        }

        /// <summary>
        /// Type of the automatic action.
        /// </summary>
        public override AutomatedActionTypes Type { get { return AutomatedActionTypes.ServerTMExport; } }

        /// <summary>
        /// Clone this automation action information.
        /// </summary>
        /// <returns>Copy of this action info.</returns>
        public override AutomatedActionInfo Clone()
        {
            // The settings are cloned so that the new info owns its own settings.
            return new ServerTMExportActionInfo(ActionId, Settings.Clone() as ServerTMExportSettings);
        }
    }
}
