/*
 * Renders the LQA statistics export settings as HTML rows: error grouping, word count mode, export
 * format with an optional CSV separator row, and the export path. A private helper maps each
 * setting to a localized option row. The export format helper returns a list because CSV adds a
 * second row. GetSettingsAsHtml collects the rows in that order, appends the resolved path rule
 * last and hands the list to ConcatOptions.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerLqaStatisticsExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerLQAStatisticsExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The helpers run before the list is built so that the number of export-mode rows is
            // known when the capacity is set.
            var groupModeSettings = GetGroupModeSettings(settings.GroupMode, renderingParameters);
            var wordCountModeSettings = GetWordCountModeSettings(settings.WordCountMode, renderingParameters);
            var exportModeSettings = GetExportModeSettings(settings, renderingParameters);
            // The capacity counts the two fixed rows, the export-mode rows and the path row. With
            // CSV that is 3 + 2 = 5 entries; with Html it is 3 + 1 = 4.
            var settingsHtml = new List<string>(3 + exportModeSettings.Count)
            {
                groupModeSettings,
                wordCountModeSettings,
            };

            settingsHtml.AddRange(exportModeSettings);
            // The path rule row is added after the export-mode rows, so it is always the last
            // rendered row.
            settingsHtml.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters));

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }

        private static string GetGroupModeSettings(ushort groupMode, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            // 0 selects Categories and 1 selects Severities. Every other value, such as 2 or
            // 65535, renders as FullDetails, so this method never returns an empty result.
            switch (groupMode)
            {
                case 0:
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.GroupErrorsBy", "AutomatedActionSettings.LQAStatisticsExport.GroupErrorsBy.Categories", renderingParameters);
                case 1:
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.GroupErrorsBy", "AutomatedActionSettings.LQAStatisticsExport.GroupErrorsBy.Severities", renderingParameters);
                default:
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.GroupErrorsBy", "AutomatedActionSettings.LQAStatisticsExport.GroupErrorsBy.FullDetails", renderingParameters);
            }
        }

        /// <summary>
        /// Only 1 shows the RentaZo count mode. Any other value, including negatives, shows the
        /// Trados mode.
        /// </summary>
        private static string GetWordCountModeSettings(short wordCountMode, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            if (wordCountMode == 1)
            {
                return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.WordCountMode", "AutomatedActionSettings.LQAStatisticsExport.WordCountMode.RentaZo", renderingParameters);
            }

            return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.WordCountMode", "AutomatedActionSettings.LQAStatisticsExport.WordCountMode.Trados", renderingParameters);
        }

        /// <summary>
        /// Here an ExportMode of 0 means Html and yields one row, unlike the LQA error list export,
        /// where 0 means Excel. Any other value yields the CSV row followed by the separator row,
        /// so CSVSeparator is shown only for CSV.
        /// </summary>
        private static List<string> GetExportModeSettings(ServerLQAStatisticsExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            var settingsHtml = new List<string>();
            if (settings.ExportMode == 0)
            {
                settingsHtml.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.ExportMode", "AutomatedActionSettings.LQAStatisticsExport.ExportMode.Html", renderingParameters));
            }
            else
            {
                settingsHtml.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.ExportMode", "AutomatedActionSettings.LQAStatisticsExport.ExportMode.CSV", renderingParameters));
                settingsHtml.Add(GetCsvSeparatorSettings(settings.CSVSeparator, renderingParameters));
            }

            return settingsHtml;
        }

        /// <summary>
        /// Only ',' and ';' have their own keys. Any other character, including '\t' and characters
        /// such as '|', is rendered as Tab.
        /// </summary>
        private static string GetCsvSeparatorSettings(char separator, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            switch (separator)
            {
                case ',':
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.CSVSeparator", "AutomatedActionSettings.LQAStatisticsExport.CSVSeparator.Comma", renderingParameters);
                case ';':
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.CSVSeparator", "AutomatedActionSettings.LQAStatisticsExport.CSVSeparator.Semicolon", renderingParameters);
                default:
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LQAStatisticsExport.CSVSeparator", "AutomatedActionSettings.LQAStatisticsExport.CSVSeparator.Tab", renderingParameters);
            }
        }
    }
}
