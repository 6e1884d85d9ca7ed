/*
 * Renders the QA report export settings as an ordered list of HTML rows: whether QA runs, an
 * IncludeLockedRows row shown only when QA runs, the report recipients, extra addresses, and the
 * save and path options. The conditional row is built as a sequence of zero or one elements so it
 * can go right after the RunQA row. GetSettingsAsHtml then appends the nine fixed rows and passes
 * the list to ConcatOptions.
 */
using System.Collections.Generic;
using System.Linq;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerQaReportExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerQAReportExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var runQaSettings = AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.RunQA", settings.RunQA, renderingParameters);
            // When RunQA is false, the IncludeLockedRows value is not rendered at all, whatever it
            // holds.
            var includeLockedRows = settings.RunQA
                                        ? new[] { AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.IncludeLockedRows", settings.IncludeLockedRows, renderingParameters) }
                                        : Enumerable.Empty<string>();

            // A capacity of 10 plus the count equals the rows added: one RunQA row, zero or one
            // locked-rows row and nine fixed rows, giving 10 or 11.
            var settingsHtml = new List<string>(10 + includeLockedRows.Count())
            {
                runQaSettings,
            };

            settingsHtml.AddRange(includeLockedRows);

            // The additional addresses are joined with "; " into one row. Two entries X and Y
            // render as "X; Y", and an empty collection renders an empty value. The path rule row
            // stays last.
            settingsHtml.AddRange(new[]
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SendReportToTranslatorUsers", settings.SendReportToTranslatorUsers, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SendReportToReviewer1Users", settings.SendReportToReviewer1Users, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SendReportToReviewer2Users", settings.SendReportToReviewer2Users, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SendReportToProjectManagers", settings.SendReportToProjectManagers, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.QAReportExport.AdditionalAddresses", string.Join("; ", settings.AdditionalAddresses), renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SendSeparateReportsPerTranslator", settings.SendSeparateReportsPerTranslator, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SaveReportsOnServer", settings.SaveReportsOnServer, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.QAReportExport.SaveSeparateReportsPerTranslator", settings.SaveSeparateReportsPerTranslator, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.QAReportExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            });

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
