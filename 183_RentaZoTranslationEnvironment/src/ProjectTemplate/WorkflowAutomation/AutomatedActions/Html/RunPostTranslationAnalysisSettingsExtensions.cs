/*
 * Renders the post-translation analysis settings as HTML option rows joined by ConcatOptions. Five
 * rows describing counting, tag weights and the comment are always shown. The export rows depend
 * on two things: the rendering context's view mode and the ExportToFile flag. The context also
 * supplies the placeholder resolver that turns the export path rule into the path that is
 * displayed.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class RunPostTranslationAnalysisSettingsExtensions
    {
        public static string GetSettingsAsHtml(
            this RunPostTranslationAnalysisSettings settings,
            AutomatedActionHtmlRenderingParameters renderingParameters,
            AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The word count mode row picks the RentaZo value key when WordCountMode is 1 and the
            // Trados key for every other value. For example, both 0 and 2 render as Trados.
            List<string> options = new List<string>(5)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.RunPostTranslationAnalysis.IncludeSpacesInCharCountOption",
                    settings.IncludeSpacesInCharCounts,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.RunPostTranslationAnalysis.RepetitionPreferenceOver100",
                    settings.IncludeSpacesInCharCounts,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.RunPostTranslationAnalysis.WordCountModeOption",
                    settings.WordCountMode == 1
                        ? "AutomatedActionSettings.RunPostTranslationAnalysis.WordCountModeValue.RentaZo"
                        : "AutomatedActionSettings.RunPostTranslationAnalysis.WordCountModeValue.Trados",
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    "AutomatedActionSettings.RunPostTranslationAnalysis.TagWeightOption",
                    "AutomatedActionSettings.RunPostTranslationAnalysis.TagWeightValue",
                    new object[] { settings.TagWordWeight, settings.TagCharWeight },
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    "AutomatedActionSettings.RunPostTranslationAnalysis.CommentOption",
                    settings.Comment,
                    renderingParameters),
            };

            // In the Online view mode the export section is left out entirely, including its
            // ExportToFile toggle row.
            if (renderingContext.ViewMode != ProjectTemplateViewModes.Online)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.ExportableReports.ExportToFile",
                        settings.ExportToFile,
                        renderingParameters));

                // The export details are shown only when exporting to a file is enabled.
                if (settings.ExportToFile)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                            "AutomatedActionSettings.RunPostTranslationAnalysis.SeparateFilePerUser",
                            settings.SeparateFiles,
                            renderingParameters));

                    // The calculation mode is converted to text by ReportCalculationModes before
                    // rendering, so the row receives a ready-made string.
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.ExportableReports.CalculationBase",
                            ReportCalculationModes.GetLocalizedCalculationMode(settings.ReportCalculationMode),
                            renderingParameters));

                    // The path rule is shown after placeholder replacement, so the reader sees the
                    // path as resolved in this context rather than the raw rule.
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.ExportableReports.ExportPathRule",
                            renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule),
                            renderingParameters));

                    // The format is passed as a literal label: 0 renders as "CSV" and any other
                    // value as "HTML".
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.ExportableReports.ExportFormat",
                            settings.ExportFormat == 0 ? "CSV" : "HTML",
                            renderingParameters));
                }
            }

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }
    }
}
