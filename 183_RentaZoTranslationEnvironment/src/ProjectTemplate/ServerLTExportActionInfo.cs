using System;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Configuration of an automatic action.
    /// </summary>
    [Serializable]
    [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
    public class ServerLTExportActionInfo : AutomatedActionInfo
    {
        /// <summary>
        /// Export to Language Terminal's CTB folder.
        /// </summary>
        public ServerLTExportActionInfo() { }

        /// <summary>
        /// Export to Language Terminal's CTB folder.
        /// </summary>
        /// <param name="actionId">Id of the action.</param>
        /// <param name="settings">Settings.</param>
        public ServerLTExportActionInfo(Guid actionId, ServerLTExportSettings settings) : base(actionId, settings) { }

        /// <summary>
        /// Render info to HTML.
        /// </summary>
        /// <param name="renderingParameters">Parameters.</param>
        /// <param name="renderingContext">Context.</param>
        /// <returns>HTML.</returns>
        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // Export to LT is not supported anymore.
            return string.Empty;
        }

        /// <summary>
        /// Type of the automatic action.
        /// </summary>
        public override AutomatedActionTypes Type { get { return AutomatedActionTypes.ServerLTExport; } }

        /// <summary>
        /// Clone this automation action information.
        /// </summary>
        /// <returns>Copy of this action info.</returns>
        public override AutomatedActionInfo Clone()
        {
            // The "as" cast gives null when the cloned settings are not ServerLTExportSettings.
            // The new info then carries null settings.
            return new ServerLTExportActionInfo(ActionId, Settings.Clone() as ServerLTExportSettings);
        }

    }
}
