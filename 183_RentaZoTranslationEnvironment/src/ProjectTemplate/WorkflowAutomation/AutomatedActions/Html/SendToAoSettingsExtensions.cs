/*
 * Renders the send-to-AO settings as HTML, with one block of rows for each language pair in
 * SettingsForLanguagePairs, all joined by a single ConcatOptions call. GetLanguagePairSettings
 * always shows the pair and its enabled flag. The remaining details are added only for enabled
 * pairs, and GetRowsToTranslate lists which kinds of rows are sent. The not-set text is looked up
 * once and shared by every pair for null snapshot comments.
 */
using System.Collections.Generic;
using System.Globalization;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class SendToAoSettingsExtensions
    {
        public static string GetSettingsAsHtml(
            this SendToAOSettings settings,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            // Rows from all pairs go into this one list, so their blocks appear in the order the
            // pairs are enumerated. With no pairs, the list stays empty before it is joined.
            List<string> options = new List<string>();

            RentaZoResourceManager resourceManager = RentaZoResourceManager.Instance;

            // Looked up once per call rather than once per pair, then passed down to each pair's
            // builder.
            string notSetText = resourceManager.GetTrickyString("ProjectTemplate.NotSet", (CultureInfo)null);

            foreach (SendToAOSettingsForLanguagePair languagePairSetting in settings.SettingsForLanguagePairs)
            {
                options.AddRange(GetLanguagePairSettings(languagePairSetting, renderingParameters, notSetText));
            }

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }

        /// <summary>
        /// Builds one pair's block: two fixed rows, followed by the detail rows only when the pair
        /// is enabled.
        /// </summary>
        private static List<string> GetLanguagePairSettings(
            SendToAOSettingsForLanguagePair settings,
            AutomatedActionHtmlRenderingParameters renderingParameters,
            string notSetText)
        {
            // The pair row shows the display names of the two language codes, joined by " -> ".
            // The enabled flag row follows it.
            List<string> options = new List<string>(2)
            {
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    "AutomatedActionSettings.SendToAO.LanguagePairOption",
                    new Language(settings.SourceLanguage).DisplayName + " -> " + new Language(settings.TargetLanguage).DisplayName,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.SendToAO.IsEnabledOption",
                    settings.IsEnabled,
                    renderingParameters),
            };

            // Disabled pairs contribute only the two rows above.
            if (settings.IsEnabled)
            {
                // The cast selects the helper overload that takes IReadOnlyList<string>, so the
                // enabled row kinds are passed as a list of keys.
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.SendToAO.RowsToTranslateOption",
                        (IReadOnlyList<string>)GetRowsToTranslate(settings),
                        renderingParameters));

                // The match threshold is relevant only when pre-translated segments are sent, so
                // it is tied to the same flag that adds the PreTranslated key in
                // GetRowsToTranslate.
                if (settings.SendPreTranslatedSegments)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.SendToAO.PreTranslateMatchThresholdOption",
                            settings.PreTransMatchRate.ToString(),
                            renderingParameters));
                }

                // Combines the code's Value and the name into one value, such as "5 - Name" for
                // code 5.
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.SendToAO.DomainCombinationOption",
                        $"{settings.DomainCombinationCode.Value} - {settings.DomainCombinationName}",
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.SendToAO.ProjectIDOption",
                        settings.ProjectId.ToString(),
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.SendToAO.JobTimeoutOption",
                        settings.JobTimeout.ToString(),
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.SendToAO.CreateBeforeSnapshotOption",
                        settings.CreateBeforeSnapshot,
                        renderingParameters));

                // A null before-snapshot comment is shown as the not-set text passed in by the
                // caller.
                if (settings.CreateBeforeSnapshot)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.SendToAO.BeforeSnapshotCommentOption",
                            settings.BeforeSnapshotComment ?? notSetText,
                            renderingParameters));
                }

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.SendToAO.CreateAfterSnapshotOption",
                        settings.CreateAfterSnapshot,
                        renderingParameters));

                // The after-snapshot comment follows the same rule as the before comment: it is
                // shown only when enabled, with null replaced by the not-set text.
                if (settings.CreateAfterSnapshot)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.SendToAO.AfterSnapshotCommentOption",
                            settings.AfterSnapshotComment ?? notSetText,
                            renderingParameters));
                }
            }

            return options;
        }

        /// <summary>
        /// Returns the value keys for each row kind that is sent, always in the order Edited,
        /// NotStartedOrFragmentAssembled, PreTranslated. Each flag adds at most one key, and the
        /// list is empty when no flag is set.
        /// </summary>
        private static List<string> GetRowsToTranslate(SendToAOSettingsForLanguagePair settings)
        {
            string[] editedSegments = settings.SendEditedSegments
                    ? new[] { "AutomatedActionSettings.SendToAO.RowsToTranslateValue.Edited" }
                    : new string[0];
            string[] notEditedSegments = settings.SendNotStartedOrFragAssSegments
                    ? new[] { "AutomatedActionSettings.SendToAO.RowsToTranslateValue.NotStartedOrFragmentAssembled" }
                    : new string[0];
            string[] preTranslatedSegments = settings.SendPreTranslatedSegments
                    ? new[] { "AutomatedActionSettings.SendToAO.RowsToTranslateValue.PreTranslated" }
                    : new string[0];

            // The capacity equals the number of keys gathered, because each array above holds
            // either one key or none.
            List<string> rowsToTranslate = new List<string>(
                editedSegments.Length + notEditedSegments.Length + preTranslatedSegments.Length);
            rowsToTranslate.AddRange(editedSegments);
            rowsToTranslate.AddRange(notEditedSegments);
            rowsToTranslate.AddRange(preTranslatedSegments);
            return rowsToTranslate;
        }
    }
}
