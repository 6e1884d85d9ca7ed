/*
 * Renders the settings for creating a reviewer change report on the server as HTML option rows
 * joined by ConcatOptions. Report options are read from settings.ReportSettings, while the export
 * options are read from the settings object itself. The export path row is added only when
 * ExportToFile is set, and it shows the path rule as stored, without placeholder replacement.
 */
using System.Collections.Generic;
using System.Globalization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerCreateReviewerChangeReportSettingsExtensions
    {
        /// <summary>
        /// Shared prefix for the report-specific keys, so each key below is built as this prefix
        /// plus a suffix.
        /// </summary>
        private const string localizationPrefix = "AutomatedActionSettings.CreateReviewerChangeReport";

        public static string GetSettingsAsHtml(
            this ServerCreateReviewerChangeReportSettings settings,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            List<string> options;

            // All rows are collected here in display order and assigned to options just before
            // they are joined.
            List<string> otherOptions = new List<string>();

            // The value is the localized text of UsersToInclude, followed by the user names in
            // parentheses, joined by ", ", when Users is not null. For example, names a and b give
            // "X (a, b)", where X is that localized text. A null Users list adds nothing after X.
            otherOptions.Add(
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    $"{localizationPrefix}.UsersToInclude",
                    settings.ReportSettings.UsersToInclude.ToLocalizedString() + (settings.ReportSettings.Users == null ? "" : " (" + string.Join(", ", settings.ReportSettings.Users) + ")"),
                    renderingParameters));

            // Tag weights are formatted with "0.00" in the current culture, so 0.5 becomes "0.50",
            // or "0,50" in cultures that use a comma as the decimal separator.
            otherOptions.Add(
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    $"{localizationPrefix}.WordWeightOfTag",
                    settings.ReportSettings.WordWeightOfTag.ToString("0.00", CultureInfo.CurrentCulture),
                    renderingParameters));

            otherOptions.Add(
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    $"{localizationPrefix}.CharWeightOfTag",
                    settings.ReportSettings.CharWeightOfTag.ToString("0.00", CultureInfo.CurrentCulture),
                    renderingParameters));

            otherOptions.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    $"{localizationPrefix}.IncludeDocsWithoutChange",
                    settings.ReportSettings.IncludeDocsWithoutChange,
                    renderingParameters));

            otherOptions.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    $"{localizationPrefix}.CreateSeparateForEachDoc",
                    settings.ReportSettings.CreateSeperateForEachDoc,
                    renderingParameters));

            otherOptions.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.ExportableReports.ExportToFile",
                    settings.ExportToFile,
                    renderingParameters));

            // Adds either a one-row array or an empty array, so the path row appears only when
            // ExportToFile is true.
            otherOptions.AddRange(settings.ExportToFile
                ? new[]
                    {
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.ExportableReports.ExportPathRule",
                            settings.ExportPathRule,
                            renderingParameters)
                    }
                    : new string[0]);

            options = otherOptions;

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }
    }
}
