/*
 * Renders the delivered customer-portal files export settings as one HTML option row. The row
 * holds the export path rule after the rendering context's placeholder resolver has replaced its
 * placeholders, and the one-element list then goes through the same ConcatOptions call the
 * multi-row renderers use.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerExportDeliveredCustomerPortalFilesSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerExportDeliveredCustomerPortalFilesSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var settingsHtml = new List<string>(1)
            {
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerSourceDocumentExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
