/*
 * Renders the settings of the X-translate automated action as an HTML summary. Three rows are
 * always present: translation source, scenario and context-ID matching. Option values are passed
 * as resource keys to the localized helper. In the new-revision scenario, rows for the translation
 * filter and the resulting status follow, and a lock-rows option is added only when the status
 * actually changes rows.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class XTranslateSettingsExtensions
    {
        public static string GetSettingsAsHtml(this XTranslateSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            List<string> options = new List<string>() {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.XTranslation.SourceOfTranslationsOption", "AutomatedActionSettings.XTranslation.SourceOfTranslationsValue", renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.XTranslation.ScenarioOption", (settings.XTranslateScenario == XTranslateScenario.MidProjectUpdate) ? "AutomatedActionSettings.XTranslation.ScenarioValue.MidProjctUpdate" : "AutomatedActionSettings.XTranslation.ScenarioValue.NewRevision", renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.XTranslation.BasedOnContextIdsOption", settings.WorkWithContextIds, renderingParameters)
            };

            // Any scenario other than MidProjectUpdate is labeled as a new revision above, but the
            // extra rows appear only for NewRevision itself.
            if (settings.XTranslateScenario == XTranslateScenario.NewRevision)
            {
                options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.XTranslation.TranslationsToUseOption", GetFilter(settings), renderingParameters));
                options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.XTranslation.NewStatusOption", GetStatus(settings.ExpectedStateAfterXtranslate), renderingParameters));
                // CopyFromSourceVersion and NoChange leave the status as it was, so there is
                // nothing to lock and the row is skipped.
                if (settings.ExpectedStateAfterXtranslate != ExpectedFinalTranslationState.CopyFromSourceVersion && settings.ExpectedStateAfterXtranslate != ExpectedFinalTranslationState.NoChange)
                {
                    options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.XTranslation.LockRowsOption", settings.AutoLock, renderingParameters));
                }
            }

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }

        /// <summary>
        /// Returns a resource key for the source filter. InsertEmptyTanslations is read only in the
        /// default case. For example, a filter other than the two proofread choices with that flag
        /// true gives AllRowsEvenIfEmpty.
        /// </summary>
        private static string GetFilter(XTranslateSettings settings)
        {
            switch (settings.SelectedSourceType)
            {
                case XTranslateSourceFilter.ProofreadOnly:
                    return "AutomatedActionSettings.XTranslation.TranslationsToUseValue.ProofreadOnly";
                case XTranslateSourceFilter.ProofreadOrConfirmed:
                    return "AutomatedActionSettings.XTranslation.TranslationsToUseValue.ProofreadOrConfirmed";
                default:
                    return settings.InsertEmptyTanslations ? "AutomatedActionSettings.XTranslation.TranslationsToUseValue.AllRowsEvenIfEmpty" : "AutomatedActionSettings.XTranslation.TranslationsToUseValue.AllRows";
            }
        }

        /// <summary>
        /// Returns a resource key. Only four states have their own text. Every other state,
        /// including NoChange and CopyFromSourceVersion, shows as same as in the previous version.
        /// </summary>
        private static string GetStatus(ExpectedFinalTranslationState state)
        {
            switch (state)
            {
                case ExpectedFinalTranslationState.Pretranslated:
                    return "AutomatedActionSettings.XTranslation.NewStatusValue.PreTranslated";
                case ExpectedFinalTranslationState.Confirmed:
                    return "AutomatedActionSettings.XTranslation.NewStatusValue.Confirmed";
                case ExpectedFinalTranslationState.Reviewer1Confirmed:
                    return "AutomatedActionSettings.XTranslation.NewStatusValue.Reviewer1Confirmed";
                case ExpectedFinalTranslationState.Proofread:
                    return "AutomatedActionSettings.XTranslation.NewStatusValue.Proofread";
                default:
                    return "AutomatedActionSettings.XTranslation.NewStatusValue.SameAsInPreviousVersion";
            }
        }
    }
}
