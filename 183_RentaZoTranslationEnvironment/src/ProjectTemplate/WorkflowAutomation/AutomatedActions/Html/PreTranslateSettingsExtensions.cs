/*
 * Builds the HTML summary of a pre-translation action's settings as a flat list of option rows,
 * which is joined at the end by ConcatOptions. Each toggle is shown as its own row, and the rows
 * that depend on it are added right after it only when it is on. As a result, the row order
 * follows the order of the code below. Lookup, status and value keys are built from the settings
 * values with string.Format. GetMatches supplies the list of enabled match kinds for the
 * fragment-assembly section.
 */
using System.Collections.Generic;
using System.Globalization;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    /// <summary>
    /// Holds the static extension that renders PreTranslateSettings, plus one private helper for
    /// the match-kind list.
    /// </summary>
    internal static class PreTranslateSettingsExtensions
	{
        /// <summary>
        /// Builds the rows from top to bottom and returns them joined in one call. No state is kept
        /// between calls, so each call reads the settings afresh.
        /// </summary>
        public static string GetSettingsAsHtml(
            this PreTranslateSettings settings,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            RentaZoResourceManager resourceManager = RentaZoResourceManager.Instance;
            // Fetched once and used by both snapshot-note rows below when the note is null, so a
            // row is still shown instead of an empty value.
            string notSetText = resourceManager.GetTrickyString("ProjectTemplate.NotSet", (CultureInfo)null);

            // These four rows are always present, whatever the toggles. The capacity of 4 is only
            // an initial size; the list grows as the conditional rows are appended. The lookup
            // row's value key ends in the string form of settings.Acceptance.
            List<string> options = new List<string>(4)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.LookupOption",
                    string.Format("AutomatedActionSettings.PreTranslate.LookupValue.{0}", settings.Acceptance),
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.OnlyUnambiguousMatchesOption",
                    settings.OnlyUnambiguousMatches,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.UseMachingeTranslationOption",
                    settings.UseMT,
                    renderingParameters),

                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.PerformFragmentAssemblingOption",
                    settings.PerformFragmentAssembling,
                    renderingParameters)
            };

            // Everything inside this block describes fragment assembly. It is skipped entirely
            // when PerformFragmentAssembling is false, although its own on/off row above is still
            // shown.
            if (settings.PerformFragmentAssembling)
            {
                // The cast makes the call bind to the helper overload that takes
                // IReadOnlyList<string>, so the match kinds go in as a list of keys rather than a
                // single value.
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.MatchesToIncludeOption",
                        (IReadOnlyList<string>)GetMatches(settings),
                        renderingParameters));

                // Exactly one SuggestOnly row is added for the three coverage types handled here.
                // If CoverageType has any other value, no SuggestOnly row appears at all.
                if (settings.FragmentAssemblySettings.CoverageType == MatchCoverageType.FullSingleHit)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                            "AutomatedActionSettings.PreTranslate.SuggestOnlyOption",
                            "AutomatedActionSettings.PreTranslate.SuggestOnlyValue.FullSingleHit",
                            renderingParameters));
                }
                else if (settings.FragmentAssemblySettings.CoverageType == MatchCoverageType.FullMultipleHits)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                            "AutomatedActionSettings.PreTranslate.SuggestOnlyOption",
                            "AutomatedActionSettings.PreTranslate.SuggestOnlyValue.FullMultipleHits",
                            renderingParameters));
                }
                else if (settings.FragmentAssemblySettings.CoverageType == MatchCoverageType.NotFull)
                {
                    // Unlike the two branches above, this one uses GetOptionAsHtml and passes
                    // MinCoverage in an argument array with the value key, so the row carries the
                    // coverage number.
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.PreTranslate.SuggestOnlyOption",
                            "AutomatedActionSettings.PreTranslate.SuggestOnlyValue.NotFull",
                            new object[] { settings.FragmentAssemblySettings.MinCoverage },
                            renderingParameters));
                }

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.DeleteSourceTextOption",
                        settings.FragmentAssemblySettings.ExcludeSource,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.ChangeCaseOption",
                        settings.FragmentAssemblySettings.ChangeCase,
                        renderingParameters));
            }

            // The split/join toggle row is always shown, while its detail rows follow only when it
            // is on.
            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.AutoSplitJoinOption",
                    settings.AutoSplitJoin,
                    renderingParameters));

            // Both numeric settings go through GetOptionAsHtml with an argument array, so their
            // values travel with a fixed value key rather than being formatted into the key.
            if (settings.AutoSplitJoin)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.MinimumSegmentLengthOption",
                        "AutomatedActionSettings.PreTranslate.MinimumSegmentLengthValue",
                        new object[] { settings.MinSegmentLength },
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.MaxNumberOfSegmentsToJoinOption",
                        "AutomatedActionSettings.PreTranslate.MaxNumberOfSegmentsToJoinValue",
                        new object[] { settings.MaxNumberOfSegmentsToJoin },
                        renderingParameters));

                // The improvement row depends on the join limit. For example, with
                // MaxNumberOfSegmentsToJoin set to 2 it is omitted, and with 3 it is added.
                if (settings.MaxNumberOfSegmentsToJoin > 2)
                {
                    options.Add(
                        AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                            "AutomatedActionSettings.PreTranslate.MinimumMatchImprovementOption",
                            "AutomatedActionSettings.PreTranslate.MinimumMatchImprovementValue",
                            new object[] { settings.MinMatchImprovement },
                            renderingParameters));
                }
            }

            // If ConfirmLockPreTranslated formats as None, the value key becomes
            // "AutomatedActionSettings.PreTranslate.RowsToConfirmAndLockValue.None", and the three
            // detail rows below are then skipped.
            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.RowsToConfirmAndLockOption",
                    string.Format("AutomatedActionSettings.PreTranslate.RowsToConfirmAndLockValue.{0}", settings.ConfirmLockPreTranslated),
                    renderingParameters));

            // The three rows in this block only apply when something is being confirmed or locked,
            // so they are hidden for None.
            if (settings.ConfirmLockPreTranslated != StateToConfirmAndLock.None)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.ConfirmLockUnambiguousMatchesOnlyOption",
                        settings.ConfirmLockUnambiguousMatchesOnly,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.NewStatusOption",
                        string.Format("AutomatedActionSettings.PreTranslate.NewStatusValue.{0}", settings.FinalTranslationState),
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.MakeRowsLockedOption",
                        settings.LockPreTranslated,
                        renderingParameters));
            }

            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.CreateBeforeSnapshotOption",
                    settings.CreateSnapShotBeforePreTranslate,
                    renderingParameters));

            // The note row appears only when the snapshot is enabled. A null note is replaced by
            // the not-set text fetched at the top.
            if (settings.CreateSnapShotBeforePreTranslate)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.BeforeSnapshotCommentOption",
                        settings.NoteToSnapShotBeforePreTranslate ?? notSetText,
                        renderingParameters));
            }

            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.CreateAfterSnapshotOption",
                    settings.CreateSnapShotAfterPreTranslate,
                    renderingParameters));

            if (settings.CreateSnapShotAfterPreTranslate)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.AfterSnapshotCommentOption",
                        settings.NoteToSnapShotAfterPreTranslate ?? notSetText,
                        renderingParameters));
            }

            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.PerformStatisticsOption",
                    settings.PerformStatistics,
                    renderingParameters));

            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    "AutomatedActionSettings.PreTranslate.PerformStatisticsWithMTOption",
                    settings.PerformStatisticsWithMT,
                    renderingParameters));

            // Both statistics toggles are always listed above, and the shared statistics detail
            // rows appear if either one is on.
            if (settings.PerformStatistics || settings.PerformStatisticsWithMT)
            {
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.ProjectTMsAndCorporaOption",
                        settings.UseProjectTMsAndCorpora,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.DetailsBySourceOption",
                        settings.DetailsBySource,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.CalculateHomogenityOption",
                        settings.CalculateHomogenity,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.CreateProjectTMOption",
                        settings.CreateProjectTM,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.IncludeLockedRowsOption",
                        settings.IncludeLockedRows,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.IncludeSpacesInCharCountOption",
                        settings.IncludeSpacesInCharCount,
                        renderingParameters));

                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.ShowWeightedCountsOption",
                        settings.ShowWeightedCounts,
                        renderingParameters));

                // Passes both tag weights in one argument array, so word weight and char weight
                // share a single row.
                options.Add(
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                        "AutomatedActionSettings.PreTranslate.TagWeightOption",
                        "AutomatedActionSettings.PreTranslate.TagWeightValue",
                        new object[] { settings.TagWordWeight, settings.TagCharWeight },
                        renderingParameters));
            }

            // Returns the joined rows in the order they were appended.
            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }

        /// <summary>
        /// Returns one value key for each enabled include flag, always in the order TB, NT, Num,
        /// AT, Frag. The list is empty if no flag is set.
        /// </summary>
        private static List<string> GetMatches(PreTranslateSettings settings)
        {
            List<string> matches = new List<string>();
            // Each AddRange adds either a one-key array or an empty array, so a flag contributes
            // at most one key. For example, with only IncludeTB and IncludeAT set, the result is
            // the TB key followed by the AT key.
            matches.AddRange(settings.FragmentAssemblySettings.IncludeTB ? new string[] { "AutomatedActionSettings.PreTranslate.MatchesToIncludeValue.TB" } : new string[0]);
            matches.AddRange(settings.FragmentAssemblySettings.IncludeNT ? new string[] { "AutomatedActionSettings.PreTranslate.MatchesToIncludeValue.NT" }: new string[0]);
            matches.AddRange(settings.FragmentAssemblySettings.IncludeNum ? new string[] { "AutomatedActionSettings.PreTranslate.MatchesToIncludeValue.Num"}: new string[0]);
            matches.AddRange(settings.FragmentAssemblySettings.IncludeAT ? new string[] { "AutomatedActionSettings.PreTranslate.MatchesToIncludeValue.AT"}: new string[0]);
            matches.AddRange(settings.FragmentAssemblySettings.IncludeFrag ? new string[] { "AutomatedActionSettings.PreTranslate.MatchesToIncludeValue.Frag"}: new string[0]);
            return matches;
        }
    }
}
