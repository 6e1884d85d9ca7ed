/*
 * Renders the live docs export settings as one HTML row holding the export path rule, with
 * placeholders replaced by the rendering context's resolver. The single-row list is still passed
 * through ConcatOptions, like the renderers with several rows.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerLiveDocsExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerLiveDocsExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var settingsHtml = new List<string>(1)
            {
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerLiveDocsExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
