/*
 * Turns a statistics result into per-target-language report sets (progress, analysis and analysis
 * with MT) and passes each set to a caller-supplied store callback. The main overload builds each
 * enabled report set with one shared creation time and fills it language by language from the
 * matching documents. It then stores the sets in a fixed order, passing the analysis report ID
 * along with the progress set. Exceptions are logged as warnings instead of being thrown, and the
 * out IDs are reset to null. A separate helper counts the translation memories a filter selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Project.POVReports;
using RentaZo.Project.Reports.AnalysisWithMT;

namespace RentaZo.Project
{
    public class PreTranslateAndStatisticsCommon
    {
        public static void GenerateReportFromStatisticsResult(StatisticsResult.StatInfo result, StatisticsOptions statisticsOptions, string createdBy,
            ReportCreationMethod creationMethod, Action<Report, Guid?> storeReport)
        {
            // Passes a null type filter, so every report type the options enable is built; both
            // report IDs are discarded.
            GenerateReportFromStatisticsResult(result, statisticsOptions, createdBy, creationMethod, storeReport, null, out _, out _);
        }

        /// <summary>
        /// A null createReportForTypes means no restriction, because `is not false` holds for null
        /// as well as true. For example, with the filter {Analysis} and options Analysis and
        /// StatusReport both on, only the analysis set is built.
        /// </summary>
        public static void GenerateReportFromStatisticsResult(StatisticsResult.StatInfo result, StatisticsOptions statisticsOptions, string createdBy,
            ReportCreationMethod creationMethod, Action<Report, Guid?> storeReport, IReadOnlyCollection<ReportType>? createReportForTypes, out Guid? analysisReportID, out Guid? analysisWithMTReportId)
        {
            ProgressReports progressReports = null;
            analysisWithMTReportId = null;
            // A null or empty result returns before any report is built, leaving both out IDs
            // null.
            if (result == null || result.DocumentInfos == null || result.DocumentInfos.Count() <= 0)
            { // no documents, no reports!
                analysisReportID = null;
                return;
            }
            try
            {
				// A single timestamp is shared so every report set built in this call carries the
				// same Created value.
				DateTime created = DateTime.UtcNow;

                // Deferred LINQ query: it is re-evaluated each time it is enumerated, both by the
                // loop below and wherever the create helpers use it.
                IEnumerable<string> languages = result.DocumentInfos.Select(d => d.DocInfo.TargetLangCode).Distinct();
                // Progress reports need both ShowCounts and StatusReport to be set, besides
                // passing the type filter.
                if (statisticsOptions.ShowCounts && statisticsOptions.StatusReport
                    && createReportForTypes?.Contains(ReportType.Progress) is not false)
                {
                    progressReports = createProgressReports(createdBy, creationMethod, created, languages, statisticsOptions);
                }

                AnalysisReports analysisReports = null;
                if (statisticsOptions.Analysis
                    && createReportForTypes?.Contains(ReportType.Analysis) is not false)
                {
                    analysisReports = createAnalysisReports(createdBy, creationMethod, created, languages, statisticsOptions, out analysisReportID);
                }
                else
                {
                    // The out parameter must be assigned on this path too, so it is set to null
                    // when no analysis set is built.
                    analysisReportID = null;
                }

                AnalysisWithMTReports analysisWithMtReports = null;
                if (statisticsOptions.PerformAnalysisWithMT
                    && createReportForTypes?.Contains(ReportType.AnalysisWithMT) is not false)
                {
                    analysisWithMtReports = CreateAnalysisWithMTReports(createdBy, creationMethod, created, languages, statisticsOptions, out analysisWithMTReportId);
                }

                foreach (string language in languages)
                {
                    // Also deferred, so the filter runs again for each report kind that enumerates
                    // it.
                    IEnumerable<StatisticsResult.DocumentInfo> relevantDocuments = result.DocumentInfos
                        .Where(d => d.DocInfo.TargetLangCode == language);

                    // combine results for language
                    if (progressReports != null)
                    {
                        // Merges the raw counts of this language's documents, but takes Scope and
                        // ScopeHTML from the first document of the whole result, not from the
                        // first document of this language.
                        StatisticsResult.CountInfo counts = StatisticsResult.CountInfo.FromRawCountInfo(StatisticsResult.CountInfo.MergeCountInfos(relevantDocuments.Select(d => d.AnalysisGroup.CountInfo).ToList<StatisticsResult.CountInfo>()), true, false, result.DocumentInfos.First().AnalysisGroup.CountInfo.Scope, result.DocumentInfos.First().AnalysisGroup.CountInfo.ScopeHTML);
                        ProgressReport report = new ProgressReport(language, counts, relevantDocuments, result.UserCounts);
                        progressReports.Add(language, report);
                    }
                    if (analysisReports != null)
                    {
                        StatisticsResult.TMAnalysisInfo analysis = StatisticsResult.TMAnalysisInfo.MergeAnalysisInfos(relevantDocuments.Select(d => d.AnalysisGroup.TMAnalysisInfo).ToList<StatisticsResult.TMAnalysisInfo>());
                        AnalysisReport report = new AnalysisReport(language, analysis, relevantDocuments);
                        analysisReports.Add(language, report);
                    }
                    if (analysisWithMtReports != null)
                    {
                        // Merges each document's AnalysisWithMTInfo rather than its
                        // TMAnalysisInfo, then uses the MT-specific factory.
                        StatisticsResult.TMAnalysisInfo analysis = StatisticsResult.TMAnalysisInfo.MergeAnalysisInfos(relevantDocuments.Select(d => d.AnalysisGroup.AnalysisWithMTInfo).ToList());
                        AnalysisReport report = AnalysisReport.CreateForAnalysisWithMT(language, analysis, relevantDocuments);
                        analysisWithMtReports.Add(language, report);
                    }
                }

                // Analysis is stored first, then progress together with analysisReportID, then the
                // MT set. The ID passed with progress is null when no analysis set was built.
                if (analysisReports != null)
                {
                    storeReport(analysisReports, null);
                }

                if (progressReports != null)
                {
                    storeReport(progressReports, analysisReportID);
                }

                if (analysisWithMtReports != null)
                {
                    storeReport(analysisWithMtReports, null);
                }
            }
            catch (Exception ex)
            {
                // Both IDs are cleared on failure, even though a storeReport call made before the
                // exception may already have completed.
                analysisReportID = null;
                analysisWithMTReportId = null;
                progressReports = null;

                Log.WriteWarning("Report creation failed. " + ex.Message, ex);
            }
        }

        private static ProgressReports createProgressReports(string createdBy, ReportCreationMethod creationMethod,
            DateTime createdAt, IEnumerable<string> languages, StatisticsOptions statisticsOptions)
        {
            ReportInfo info = new ReportInfo(createdBy, null, creationMethod, languages);
            // Takes the tag weights, whitespace flag, word count mode and repetition preference
            // from the options; the remaining four settings are fixed literals.
            ReportSettings settings = new ReportSettings(
                statisticsOptions.TagCharWeight,
                statisticsOptions.TagWordWeight,
                statisticsOptions.IncludeWhitespaceCharCounts,
                statisticsOptions.WordCountMode,
                statisticsOptions.RepetitionPreferenceOver100,
                0, 0, false, false);
            info.Created = createdAt;
            return new ProgressReports(info, settings);
        }

        private static AnalysisReports createAnalysisReports(string createdBy, ReportCreationMethod creationMethod,
            DateTime createdAt, IEnumerable<string> languages, StatisticsOptions statisticsOptions, out Guid? analysisReportID)
        {
            ReportInfo info = new ReportInfo(createdBy, null, creationMethod, languages);
            AnalysisReportSettings settings = new AnalysisReportSettings(
                statisticsOptions.TagCharWeight,
                statisticsOptions.TagWordWeight,
                statisticsOptions.IncludeWhitespaceCharCounts,
                statisticsOptions.WordCountMode,
                statisticsOptions.Analysis,
                statisticsOptions.Homogeneity,
                statisticsOptions.IncludeLockedRows,
                statisticsOptions.RepetitionPreferenceOver100,
                statisticsOptions.DisableCrossFileRepetition,
                statisticsOptions.ShowWeightedCounts);
            info.Created = createdAt;
            // Read from the ReportInfo after construction and returned so the caller can pass it
            // along when storing the progress set.
            analysisReportID = info.ID;
            return new AnalysisReports(info, settings);
        }

        private static AnalysisWithMTReports CreateAnalysisWithMTReports(string createdBy, ReportCreationMethod creationMethod,
            DateTime createdAt, IEnumerable<string> languages, StatisticsOptions statisticsOptions, out Guid? analysisWithMTReportId)
        {
            ReportInfo info = new ReportInfo(createdBy, null, creationMethod, languages);
            // Same option values as the analysis settings, plus the MT hit acceptance and the
            // unambiguous-match flag.
            AnalysisWithMTReportSettings settings = new AnalysisWithMTReportSettings(
                statisticsOptions.TagCharWeight,
                statisticsOptions.TagWordWeight,
                statisticsOptions.IncludeWhitespaceCharCounts,
                statisticsOptions.WordCountMode,
                statisticsOptions.Analysis,
                statisticsOptions.Homogeneity,
                statisticsOptions.IncludeLockedRows,
                statisticsOptions.RepetitionPreferenceOver100,
                statisticsOptions.DisableCrossFileRepetition,
                statisticsOptions.ShowWeightedCounts,
                statisticsOptions.AnalysisWithMTOptions.HitAcceptance,
                statisticsOptions.AnalysisWithMTOptions.OnlyUnambiguousMatches);
            info.Created = createdAt;
            analysisWithMTReportId = info.ID;
            return new AnalysisWithMTReports(info, settings);
        }

        /// <summary>
        /// Returns the number of distinct TMs in use and whether all project TMs count as used.
        /// </summary>
        public static (int, bool) GetUsedTMCount(RentaZo.Common.Project.TMLanguageFilter[]? tmFilter, Guid[] projectTMs)
        {
            var tmFilterGuids = tmFilter?.Select(f => f.TMGuid).ToArray();
            // With a filter, distinct filter GUIDs are counted and projectTMs is ignored here;
            // without a filter, distinct project TMs are counted.
            var usedTMs = tmFilterGuids != null ? tmFilterGuids.Distinct().Count() : projectTMs.Distinct().Count();
            // Compares array lengths, not distinct counts. With no filter and three project TMs
            // the result is (3, true); with a two-entry filter over three project TMs it is (2,
            // false); with zero TMs allUsed is false.
            var allUsed = usedTMs > 0 && (tmFilterGuids == null || projectTMs.Length == tmFilterGuids.Length);
            return (usedTMs, allUsed);
        }
    }
}
