/*
 * Renders the two-column RTF export settings as ordered HTML rows. The comment, segment-status and
 * two-target-column flags come first, then an optional LeaveSecondColumnEmpty row. Tag formatting,
 * full tag text, single-RTF and locked-segment options follow, with the resolved export path last.
 * The optional row is built as a sequence of zero or one elements so it lands directly after the
 * flag it depends on. The full list then goes to ConcatOptions.
 */
using System.Collections.Generic;
using System.Linq;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerTwoColumnRtfExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerTwoColumnRTFExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The capacity is left open because the final count is 8 when the optional row is
            // absent and 9 when it is present.
            var settingsOptions = new List<string>
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.ExportCommentsOption", settings.ExportComment, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.ExportSegmentStatusOption", settings.ExportSegStatus, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.TwoTargetColumnsOption", settings.ExportTwoTargetColumn, renderingParameters),
            };

            // SecondTargetColumnEmpty is rendered only when ExportTwoTargetColumn is true.
            // Otherwise the empty sequence adds no row, whatever that flag holds.
            var subOptions = settings.ExportTwoTargetColumn ? new[] { AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.LeaveSecondColumnEmptyOption", settings.SecondTargetColumnEmpty, renderingParameters) } : Enumerable.Empty<string>();
            settingsOptions.AddRange(subOptions);

            // The remaining five rows are appended after the sub-option, so the
            // placeholder-resolved path rule always ends the list.
            settingsOptions.AddRange(new[]
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.FormatTagsOption", settings.FormatTagsWithStyle, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.ExportFullTextOfTagsOption", settings.ExportITagsFullText, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.ExportAllDocToSingleRTFOption", settings.ExportAllDocToSingleRTF, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.ExportLockedSegmentsOption", settings.ExportLockedSegments, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTwoColumnRTFExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            });

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsOptions, renderingParameters);
        }
    }
}
