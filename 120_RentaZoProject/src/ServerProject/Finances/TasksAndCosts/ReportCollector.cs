/*
 * Gathers a project's analysis and post-translation analysis reports and sums the per-document
 * counts of the chosen documents into summary containers. CollectReports lists the project's
 * reports once and passes that list first through the analysis path and then through the
 * post-translation path. Each path matches report IDs against the entries given to the
 * constructor, loads each matched report and splits its documents by whether their target language
 * is CCJK. Each report yields up to two containers, non-CCJK first, and they are appended to the
 * two public lists, which are never cleared, so repeated calls append again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.Dialogs.Reports.MultipleReportsForDocumentCtrl;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using Report = RentaZo.Project.POVReports.Report; // 120's older report store (LogicAndData.POVReports.Report) is built too

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class ReportCollector
    {
        /// <summary>
        /// Pairs a listed ReportInfo with the document map of its matching entry. The keys are
        /// document Guids looked up in the loaded report, and the values are the strings stored in
        /// each container's DocumentInfo.
        /// </summary>
        private class ReportInfoDocumentPairs
        {
            public Dictionary<Guid, string> DocumentInfoList;
            public ReportInfo ReportInfo;
            public ReportInfoDocumentPairs(ReportInfo report, Dictionary<Guid, string> documentInfoList)
            {
                ReportInfo = report;
                DocumentInfoList = documentInfoList;
            }
        }

        /// <summary>
        /// Filled only by the analysis path of CollectReports, with at most two containers per
        /// matched report.
        /// </summary>
        public List<AnalysisReportContainer> AnalysisReportContainers { get; private set; } = new List<AnalysisReportContainer>();
        private List<TasksAndCostsReportInfo> interestingReportInfos;
        private ReportsManager reportsManager;
        private RentaZo.Common.WeightConfig weightConfig;
        public List<PostTranAnalysisReportContainer> PostTranAnalysisReportContainers { get; private set; } = new List<PostTranAnalysisReportContainer>();

        public ReportCollector(ReportsManager reportsManager, List<TasksAndCostsReportInfo> interestingReportInfos, RentaZo.Common.WeightConfig weightConfig)
        {
            if (reportsManager == null) throw new ArgumentNullException("reportsManager");
            // An empty list is rejected with the same ArgumentNullException as a null one, so a
            // constructed collector always has at least one entry to match.
            if (interestingReportInfos == null || interestingReportInfos.Count <= 0) throw new ArgumentNullException("interestingReportInfos");

            this.reportsManager = reportsManager;
            this.interestingReportInfos = interestingReportInfos;
            // Not checked for null; it is handed unchanged to every container created.
            this.weightConfig = weightConfig;
        }

        public void CollectReports()
        {
            IEnumerable<ReportInfo> projectReportInfoList = reportsManager.ListReports(false);

            // With no reports, both container lists keep whatever they already held.
            if (!projectReportInfoList.Any()) return;

            collectAnalysisReports(projectReportInfoList);
            collectPTAReports(projectReportInfoList);
        }

        #region Analysis

        private void collectAnalysisReports(IEnumerable<ReportInfo> projectReportInfoList)
        {
            var reportInfoDocumentPairs = collectSelectedAnalysisReportInfos(projectReportInfoList);
            getInterestingAnalysisReports(reportInfoDocumentPairs);
        }

        private List<ReportInfoDocumentPairs> collectSelectedAnalysisReportInfos(IEnumerable<ReportInfo> reportInfoList)
        {
            var list = new List<ReportInfoDocumentPairs>();

            foreach (var reportInfo in reportInfoList)
            {
                if (reportInfo.ReportType == ReportType.Analysis)
                {
                    // A report is kept only when an entry has the same ID and is not flagged as
                    // PTA. With duplicate IDs only the first entry's document map is used, and
                    // reports without an entry are dropped.
                    var interestingReportInfo = interestingReportInfos.FirstOrDefault(r => r.IsPTA == false && r.Id == reportInfo.ID);
                    if (interestingReportInfo != null)
                    {
                        list.Add(new ReportInfoDocumentPairs(reportInfo, interestingReportInfo.DocumentInfoList));
                    }
                }

            }
            return list;
        }

        private void getInterestingAnalysisReports(List<ReportInfoDocumentPairs> reportInfoDocumentPairs)
        {
            foreach (var pair in reportInfoDocumentPairs)
            {
                var rep = reportsManager.GetReport(pair.ReportInfo);

                var analysisRep = rep as AnalysisReports;
                // A loaded report of any other type is skipped without error.
                if (analysisRep != null)
                {
                    // The accumulators are fresh for each report, so sums never mix across reports
                    // or between CCJK and other targets.
                    var cjkSummaryData = new StatisticsResult.TMAnalysisInfo();
                    var otherSummaryData = new StatisticsResult.TMAnalysisInfo();
                    var cjkContainer = new AnalysisReportContainer();
                    var otherContainer = new AnalysisReportContainer();
                    foreach (var documentPair in pair.DocumentInfoList)
                    {
                        AnalysisReportItem item = analysisRep.GetReportOfDocument(documentPair.Key);
                        // For example, documents A (10 segments) and B (5 segments) with CCJK
                        // targets and C with another target give one container for C, added first,
                        // and one for A and B whose summary shows 15 segments.
                        if (LanguageData.IsCCJK(item.DocumentInfo.TargetLang))
                        {
                            stepEntries(cjkSummaryData, item);
                            cjkContainer.DocumentInfo.Add(new DocumentLightInfo(documentPair.Value, item.DocumentInfo.TargetLang));
                        }
                        else
                        {
                            stepEntries(otherSummaryData, item);
                            otherContainer.DocumentInfo.Add(new DocumentLightInfo(documentPair.Value, item.DocumentInfo.TargetLang));
                        }
                    }
                    // An empty group adds no container, so a report whose documents all share one
                    // group yields a single container.
                    if (otherContainer.DocumentInfo.Count > 0)
                    {
                        addAnalysisReportContainer(otherContainer, rep, otherSummaryData, false);
                    }
                    if (cjkContainer.DocumentInfo.Count > 0)
                    {
                        addAnalysisReportContainer(cjkContainer, rep, cjkSummaryData, true);
                    }
                }
            }
        }

        private void addAnalysisReportContainer(AnalysisReportContainer container, Report report, StatisticsResult.TMAnalysisInfo summary, bool isLanguageCCJK)
        {
            container.IsLanguageCCJK = isLanguageCCJK;
            container.ReportInfo = report.Info;
            // The container holds only the summed counts under summary meta info, not the
            // per-document items.
            container.Data = new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), summary);
            // A direct cast, so settings of another type throw InvalidCastException here.
            container.Settings = (AnalysisReportSettings)report.Settings;
            container.WeightConfig = weightConfig;
            AnalysisReportContainers.Add(container);
        }

        private void stepEntries(StatisticsResult.TMAnalysisInfo summaryData, AnalysisReportItem report)
        {
            // Each of the eleven match categories is summed separately; a category missing from
            // this list would stay zero in the summary.
            stepEntry(ref summaryData.Fragments, report.Fragments);
            stepEntry(ref summaryData.TMAll, report.TMAll);
            stepEntry(ref summaryData.TMHits100, report.TMHits100);
            stepEntry(ref summaryData.TMHits101, report.TMHits101);
            stepEntry(ref summaryData.TMHits50_74, report.TMHits50_74);
            stepEntry(ref summaryData.TMHits75_84, report.TMHits75_84);
            stepEntry(ref summaryData.TMHits85_94, report.TMHits85_94);
            stepEntry(ref summaryData.TMHits95_99, report.TMHits95_99);
            stepEntry(ref summaryData.TMNoHits, report.TMNoHits);
            stepEntry(ref summaryData.TMRepetition, report.TMRepetition);
            stepEntry(ref summaryData.XTranslated, report.XTranslated);
        }

        private void stepEntry(ref AnalysisInfo.AnalysisInfoEntry target, ReportItem source)
        {
            // The six counts must be passed in the order Step expects, since they are positional.
            target.Step(source.SegmentCount, source.SourceWordCount, source.SourceCharCount, source.SourceTagCount, source.SourceNonAsianWordCount, source.SourceAsianCharCount);
        }

        #endregion

        #region PostTranslationAnalysis

        private void collectPTAReports(IEnumerable<ReportInfo> projectReportInfoList)
        {
            var reportInfoDocumentPairs = collectSelectedPTAReportInfos(projectReportInfoList);
            getInterestingPTAReports(reportInfoDocumentPairs);
        }

        private List<ReportInfoDocumentPairs> collectSelectedPTAReportInfos(IEnumerable<ReportInfo> reportInfoList)
        {
            var list = new List<ReportInfoDocumentPairs>();

            foreach (var reportInfo in reportInfoList)
            {
                if (reportInfo.ReportType == ReportType.PostTransAnalysis)
                {
                    // Same matching as the analysis path, but only entries flagged as PTA are
                    // considered.
                    var interestingReportInfo = interestingReportInfos.FirstOrDefault(r => r.IsPTA == true && r.Id == reportInfo.ID);
                    if (interestingReportInfo != null)
                    {
                        list.Add(new ReportInfoDocumentPairs(reportInfo, interestingReportInfo.DocumentInfoList));
                    }
                }

            }
            return list;
        }

        private void getInterestingPTAReports(List<ReportInfoDocumentPairs> reportInfoDocumentPairs)
        {
            foreach (var pair in reportInfoDocumentPairs)
            {
                var rep = reportsManager.GetReport(pair.ReportInfo);

                var analysisRep = rep as PostTransAnalysisReports;
                if (analysisRep != null)
                {
                    // Each summary starts from empty CountInfos with summary meta info and grows
                    // as documents are added.
                    var cjkSummaryData = new PostTransAnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), new StatisticsResult.CountInfos());
                    var otherSummaryData = new PostTransAnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), new StatisticsResult.CountInfos());
                    var cjkContainer = new PostTranAnalysisReportContainer();
                    var otherContainer = new PostTranAnalysisReportContainer();
                    foreach (var documentPair in pair.DocumentInfoList)
                    {
                        PostTransAnalysisReportForDocument item = analysisRep.GetReportOfDocument(documentPair.Key);
                        // The CCJK split uses the target language stored in the document's own
                        // summary.
                        string targetLang = item.Summary.DocumentInfo.TargetLang;
                        if (LanguageData.IsCCJK(targetLang))
                        {
                            stepEntries(cjkSummaryData, item.Summary);
                            cjkContainer.DocumentInfo.Add(new DocumentLightInfo(documentPair.Value, targetLang));
                        }
                        else
                        {
                            stepEntries(otherSummaryData, item.Summary);
                            otherContainer.DocumentInfo.Add(new DocumentLightInfo(documentPair.Value, targetLang));
                        }
                    }
                    if (otherContainer.DocumentInfo.Count > 0)
                    {
                        addPosTranReportContainer(otherContainer, rep, otherSummaryData, false);
                    }
                    if (cjkContainer.DocumentInfo.Count > 0)
                    {
                        addPosTranReportContainer(cjkContainer, rep, cjkSummaryData, true);
                    }
                }
            }
        }

        private void stepEntries(PostTransAnalysisReportItem summaryData, PostTransAnalysisReportItem report)
        {
            // All is summed like every other category rather than recomputed from them.
            stepEntry(summaryData.All, report.All);
            stepEntry(summaryData.AutoProp, report.AutoProp);
            stepEntry(summaryData.Fragments, report.Fragments);
            stepEntry(summaryData.Hit100, report.Hit100);
            stepEntry(summaryData.Hit101, report.Hit101);
            stepEntry(summaryData.Hit50_74, report.Hit50_74);
            stepEntry(summaryData.Hit75_84, report.Hit75_84);
            stepEntry(summaryData.Hit85_94, report.Hit85_94);
            stepEntry(summaryData.Hit95_99, report.Hit95_99);
            stepEntry(summaryData.NoMatch, report.NoMatch);
            stepEntry(summaryData.XTranslated, report.XTranslated);
        }

        private void stepEntry(ReportItem target, ReportItem source)
        {
            // Adds each of the six counts of the source into the target object in place, so the
            // summary passed by the caller accumulates across documents.
            target.SegmentCount += source.SegmentCount;
            target.SourceAsianCharCount += source.SourceAsianCharCount;
            target.SourceCharCount += source.SourceCharCount;
            target.SourceNonAsianWordCount += source.SourceNonAsianWordCount;
            target.SourceTagCount += source.SourceTagCount;
            target.SourceWordCount += source.SourceWordCount;
        }

        private void addPosTranReportContainer(PostTranAnalysisReportContainer container, Report report, PostTransAnalysisReportItem summary, bool isLanguageCCJK)
        {
            container.IsLanguageCCJK = isLanguageCCJK;
            container.ReportInfo = report.Info;
            // Only the summary counts are carried: the document ID is Guid.Empty and the per-user
            // list is empty.
            container.Data = new PostTransAnalysisReportForDocument(Guid.Empty, summary, new List<PostTransAnalysisReportForUser>());
            // Assigned without a cast, unlike the analysis path.
            container.Settings = report.Settings;
            container.WeightConfig = weightConfig;
            PostTranAnalysisReportContainers.Add(container);
        }

        #endregion
    }
}
