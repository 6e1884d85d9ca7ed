/*
 * Renders the change-tracked report export settings as three HTML option rows: compared versions,
 * document grouping and export path. The two private helpers turn enum values into key strings
 * built on the shared prefix. GetSettingsAsHtml passes those strings as the value of each
 * localized option. The path rule goes through the rendering context's placeholder resolver before
 * it is rendered, and ConcatOptions joins the rows in the order listed.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerExportChangeTrackedReportSettingsExtensions
    {
        /// <summary>
        /// Every label key and value key in this class starts with this prefix, for example
        /// "...ComparedVersions.Reviewer1VsTranslator". Because it ends with a dot, appended names
        /// need no separator.
        /// </summary>
        private const string localizationPrefix = "AutomatedActionSettings.ExportChangeTrackedReport.";
        public static string GetSettingsAsHtml(this ServerExportChangeTrackedReportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The capacity of 3 matches the three rows, and the rows render in the order they
            // appear here.
            var settingsHtml = new List<string>(3)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml($"{localizationPrefix}ComparedVersions", GetComparedVersion(settings), renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml($"{localizationPrefix}DocumentGrouping", GetReportGrouping(settings), renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml($"{localizationPrefix}ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }

        private static string GetComparedVersion(ServerExportChangeTrackedReportSettings settings)
        {
            // Each listed enum member maps to its own key, made by appending the member name to
            // the ComparedVersions prefix.
            switch (settings.ComparedVersions)
            {
                case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
                    return $"{localizationPrefix}ComparedVersions.Reviewer1VsTranslator";
                case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
                    return $"{localizationPrefix}ComparedVersions.Reviewer2VsTranslator";
                case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
                    return $"{localizationPrefix}ComparedVersions.Reviewer2VsReviewer1";
                default:
                    // Any ComparedVersions value outside the three listed cases yields an empty
                    // string rather than an exception.
                    return string.Empty;
            }
        }

        private static string GetReportGrouping(ServerExportChangeTrackedReportSettings settings)
        {
            // Each of the four grouping values maps to a key made by appending the member name,
            // spelled as in the enum, to the DocumentGrouping prefix. An unlisted value falls to
            // the default and gives an empty string.
            switch (settings.ReportGrouping)
            {
                case ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver:
                    return $"{localizationPrefix}DocumentGrouping.SeparateFilesPerRewiver";
                case ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator:
                    return $"{localizationPrefix}DocumentGrouping.SeparateFilesPerTranslator";
                case ChangeTrackedReportDocumentGrouping.OneFilePerLanguage:
                    return $"{localizationPrefix}DocumentGrouping.OneFilePerLanguage";
                case ChangeTrackedReportDocumentGrouping.OneFileForAll:
                    return $"{localizationPrefix}DocumentGrouping.OneFileForAll";
                default:
                    return string.Empty;
            }
        }
    }
}
