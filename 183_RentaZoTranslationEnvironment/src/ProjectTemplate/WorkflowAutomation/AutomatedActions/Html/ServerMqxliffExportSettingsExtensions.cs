/*
 * Renders the MQXLIFF export settings as four HTML rows. Three are boolean options passed straight
 * to GetLocalizedOptionAsHtml; the fourth is the export path rule after the rendering context's
 * placeholder resolver has replaced its placeholders. ConcatOptions joins the rows in the listed
 * order.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerMqxliffExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerMQXLIFFExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The three flags are passed as booleans rather than mapped to value key strings. No
            // row depends on another flag, so the count is always 4 and matches the capacity.
            var settingsHtml = new List<string>(4)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerMQXLIFFExport.IncludeSkeletonAndPreviewOption", settings.IncludeSkeletonAndPreview, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerMQXLIFFExport.IncludeMajorVersionHistoryOption", settings.IncludeMajorVersionHistory, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerMQXLIFFExport.ExportAsCompressedOption", settings.ExportAsCompressed, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerMQXLIFFExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
