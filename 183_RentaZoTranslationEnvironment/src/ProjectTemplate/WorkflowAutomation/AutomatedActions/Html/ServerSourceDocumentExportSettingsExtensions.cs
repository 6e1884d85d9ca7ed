/*
 * Renders the source document export settings as one HTML row: the export path rule with its
 * placeholders replaced through the rendering context. The row is wrapped in a list so it goes
 * through ConcatOptions like every other settings renderer here.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerSourceDocumentExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerSourceDocumentExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var settingsHtml = new List<string>(1)
            {
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerSourceDocumentExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
