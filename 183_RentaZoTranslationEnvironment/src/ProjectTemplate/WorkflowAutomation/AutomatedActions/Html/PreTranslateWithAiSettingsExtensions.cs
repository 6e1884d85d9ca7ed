/*
 * Renders the settings of an AI pre-translation action as HTML option rows joined by
 * ConcatOptions. The overwrite toggle is listed first, followed by its threshold only when
 * overwriting is enabled. The five remaining rows are always appended in a fixed order.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class PreTranslateWithAiSettingsExtensions
    {
        public static string GetSettingsAsHtml(
            this PreTranslateWithAiSettings settings,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            // Starts with the overwrite toggle, because the next row depends on it.
            List<string> options = new List<string>(1)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslateWithAiSettings.ShouldOverwriteSegmentBelowMatchRate",
                    settings.ShouldOverwriteSegmentBelowMatchRate,
                    renderingParameters)
            };

            // The threshold is shown only when overwriting below a match rate is on. Its value is
            // passed as the ToString form of OverwriteSegmentMatchRateThreshold.
            if (settings.ShouldOverwriteSegmentBelowMatchRate)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslateWithAiSettings.OverwriteSegmentMatchRateThreshold",
                        settings.OverwriteSegmentMatchRateThreshold.ToString(),
                        renderingParameters));
            }

            // These rows do not depend on any toggle. The numeric values are passed as strings via
            // ToString, and the formality row's key ends in the string form of settings.Formality.
            options.AddRange(new[]
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslateWithAiSettings.ShouldSkipSegmentsWithoutLookupResults",
                    settings.ShouldSkipSegmentsWithoutLookupResults,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslateWithAiSettings.LookupThreshold",
                    settings.FuzzyLookupThreshold.ToString(),
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslateWithAiSettings.MaxMatches",
                    settings.MaxFuzzyHitCountToSend.ToString(),
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslateWithAiSettings.OmitShorterTBHits",
                    settings.OmitShorterTBHits,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslateWithAiSettings.Formality",
                    string.Format("AutomatedActionSettings.PreTranslateWithAiSettings.FormalityValue.{0}", settings.Formality),
                    renderingParameters),
            });

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }
    }
}
