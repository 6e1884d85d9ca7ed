/*
 * Renders the LQA error list export settings as three HTML rows in a fixed order: how reports are
 * split into files, the export format, and the export path with placeholders resolved by the
 * rendering context. Each choice is turned into a value key string before it reaches
 * GetLocalizedOptionAsHtml, and ConcatOptions joins the rows.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerLqaErrorListExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerLQAErrorListExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // When AllReportsToOneFile is true, the AllReportsToOneFile value key is selected;
            // when it is false, the SeparateFiles key is. The label key is the same in both cases.
            var settingsHtml = new List<string>(3)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAErrorListExport.ExportReport", settings.AllReportsToOneFile ? "AutomatedActionSettings.LQAErrorListExport.ExportReport.AllReportsToOneFile" : "AutomatedActionSettings.LQAErrorListExport.ExportReport.SeparateFiles", renderingParameters),
                GetExportModeSettings(settings.ExportMode, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.LQAErrorListExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }

        private static string GetExportModeSettings(ushort exportMode, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            // Only 0 selects Excel. Any other ushort, for example 1 or 7, falls through to the
            // Html row.
            if (exportMode == 0)
            {
                return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAErrorListExport.ExportMode", "AutomatedActionSettings.LQAErrorListExport.ExportMode.Excel", renderingParameters);
            }

            return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAErrorListExport.ExportMode", "AutomatedActionSettings.LQAErrorListExport.ExportMode.Html", renderingParameters);
        }
    }
}
