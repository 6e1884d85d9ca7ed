using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Configuration of an automatic action.
    /// </summary>
    [Serializable]
    public class ServerTBExportActionInfo : AutomatedActionInfo
    {
        /// <summary>
        /// An empty action info.
        /// </summary>
        public ServerTBExportActionInfo() { }

        /// <summary>
        /// Term base export automatic action.
        /// </summary>
        /// <param name="actionId">Id of the action.</param>
        /// <param name="settings">Settings.</param>
        public ServerTBExportActionInfo(Guid actionId, ServerTBExportSettings settings) : base(actionId, settings) { }

        /// <summary>
        /// Render info to HTML.
        /// </summary>
        /// <param name="renderingParameters">Parameters.</param>
        /// <param name="renderingContext">Context.</param>
        /// <returns>HTML.</returns>
        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // Rendering is delegated to the settings object. The rendered HTML depends entirely on
            // ServerTBExportSettings.
            return (this.Settings as ServerTBExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
        }

        /// <summary>
        /// Type of the automatic action.
        /// </summary>
        public override AutomatedActionTypes Type { get { return AutomatedActionTypes.ServerTBExport; } }

        /// <summary>
        /// Clone this automation action information.
        /// </summary>
        /// <returns>Copy of this action info.</returns>
        public override AutomatedActionInfo Clone()
        {
            // The settings are cloned, including the CSV options, so the new info shares no
            // configuration objects with this one.
            return new ServerTBExportActionInfo(ActionId, Settings.Clone() as ServerTBExportSettings);
        }
    }
}
