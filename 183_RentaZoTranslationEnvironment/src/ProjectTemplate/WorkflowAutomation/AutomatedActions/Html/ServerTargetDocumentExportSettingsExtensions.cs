/*
 * Renders the target document export settings as a single HTML row. The row holds the export path
 * rule after the rendering context's placeholder resolver has processed it, and it passes through
 * ConcatOptions as a one-element list.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerTargetDocumentExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerTargetDocumentExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var settingsHtml = new List<string>(1)
            {
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTargetDocumentExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
