/*
 * Renders the table DOCX export settings as HTML rows in this order: comments, segment status and
 * two-target-column flags, an optional sub-option, then tag formatting, full tag text, single
 * file, locked segments and the export path. The LeaveSecondColumnEmpty row is built as a sequence
 * of zero or one elements so it sits directly under the two-target-column row it depends on.
 * ConcatOptions receives every row in that order.
 */
using System.Collections.Generic;
using System.Linq;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerTableDocxExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerTableDocxExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // No capacity is given because the row count is 8 or 9, depending on
            // ExportTwoTargetColumn.
            var settingsOptions = new List<string>
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.ExportCommentsOption", settings.ExportComment, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.ExportSegmentStatusOption", settings.ExportSegStatus, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.TwoTargetColumnsOption", settings.ExportTwoTargetColumn, renderingParameters),
            };

            // SecondTargetColumnEmpty is shown only when ExportTwoTargetColumn is true. When it is
            // false, the empty sequence adds nothing and that flag's value is ignored.
            var subOptions = settings.ExportTwoTargetColumn ? new[] { AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.LeaveSecondColumnEmptyOption", settings.SecondTargetColumnEmpty, renderingParameters) } : Enumerable.Empty<string>();
            settingsOptions.AddRange(subOptions);

            // These five rows follow the optional sub-option, and the placeholder-resolved path
            // rule is always the last row.
            settingsOptions.AddRange(new[]
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.FormatTagsOption", settings.FormatTagsWithStyle, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.ExportFullTextOfTagsOption", settings.ExportITagsFullText, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.ExportAllDocToSingleDocxOption", settings.ExportAllDocToSingleDocx, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.ExportLockedSegmentsOption", settings.ExportLockedSegments, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTableDocxExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            });

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsOptions, renderingParameters);
        }
    }
}
