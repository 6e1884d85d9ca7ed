/*
 * Turns collected report data into separator-delimited text tables, one layout per report type.
 * Each constructor wraps the incoming rows in small export items, which pair a row with the Report
 * it came from. It stores them in the list that belongs to the report type and records that type
 * in reportType. Export then dispatches on reportType to one writer method, which emits one or two
 * header rows and one line per item. The header labels and the Include* flags are public fields
 * that the writers read during Export, so they must be set before it is called. Analysis-style
 * exports can be split per target language into a zip package, and change-track exports with
 * several files are zipped over the output file instead of written as text.
 */
using System;
using RentaZo.Project.Reports;
using System.IO;
using System.Collections.Generic;
using RentaZo.Common;
using System.Linq;
using System.Globalization;
using Bridarix.Utils;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Utils.Zip;
using RentaZo.Project.Reports.Lqa;
using RentaZo.Project.Reports.Lqa.ErrorList;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// Each instance exports exactly one report type, fixed by the constructor that built it; the
    /// lists for every other type stay empty.
    /// </summary>
    public class ReportExporter : IReportExporter
    {
        /// <summary>
        /// Header labels are public fields, not constants, so a caller can replace them before
        /// Export; every header writer reads them when it runs, and the data rows never refer to
        /// them.
        /// </summary>
        public string HeaderDocumentId = "Document ID";
        public string HeaderFile = "File";
        public string HeaderVersion = "Version";
        public string HeaderTranslator = "Translator";
        public string HeaderReviewer1 = "Reviewer 1";
        public string HeaderReviewer2 = "Reviewer 2";
        public string HeaderSegments = "Segments";
        public string HeaderWords = "Words";
        public string HeaderCharacters = "Characters";
        public string HeaderAsianCharacters = "Asian characters";
        public string HeaderTags = "Tags";
        public string HeaderReserved = "Reserved";
        public string HeaderUser = "User";
        public string HeaderCharPerWord = "Char/Word";
        public string HeaderSource = "Source";
        public string HeaderTargetLang = "TargetLang";
        public string HeaderCreationDate = "Creation date";
        public string HeaderSourceWords = "Source words";
        public string HeaderSourceCharacters = "Source characters";

        /// <summary>
        /// Category labels go in the first header row; writeCategoriesHeader follows each one with
        /// empty cells so it sits above the first cell of its block of number columns in the second
        /// row.
        /// </summary>
        public string HeaderCategoryNotStarted = "Not started";
        public string HeaderCategoryPreTranslated = "Pre-translated";
        public string HeaderCategoryFragments = "Fragments";
        public string HeaderCategoryMT = "MT counts";
        public string HeaderCategoryEdited = "Edited";
        public string HeaderCategoryRejected = "Rejected";
        /// <summary>
        /// This label heads the block filled with Confirmed + Reviewer1Confirmed in the progress
        /// export, while the separate Translator and Reviewer 1 blocks come last in that row.
        /// </summary>
        public string HeaderCategoryConfirmed = "Confirmed (TR or R1)";
        public string HeaderCategoryTrConfirmed = "Translator confirmed";
        public string HeaderCategoryR1Confirmed = "Reviewer 1 confirmed";
        /// <summary>
        /// In the progress export this label sits over the block filled from the Proofread counts;
        /// the pairing is purely positional.
        /// </summary>
        public string HeaderCategoryR2Confirmed = "Reviewer 2 confirmed";
        public string HeaderCategoryTotal = "Total";
        public string HeaderCategoryLocked = "Locked";
        public string HeaderCategoryXTranslated = "X-translated";
        public string HeaderCategory101 = "101%";
        public string HeaderCategoryRepetition = "Repetitions";
        public string HeaderCategory100 = "100%";
        public string HeaderCategory9599 = "95% - 99%";
        public string HeaderCategory8594 = "85% - 94%";
        public string HeaderCategory7584 = "75% - 84%";
        public string HeaderCategory5074 = "50% - 74%";
        public string HeaderCategoryNoMatch = "No match";
        /// <summary>
        /// Private label written in the File column of an editing-time row whose DocumentInfo is
        /// null, which is how a summary row is told apart from a document row.
        /// </summary>
        string HeaderAll = "All";

        /// <summary>
        /// These three labels are repeated once per category, with two Reserved cells each, in the
        /// second editing-time header row.
        /// </summary>
        string HeaderEditTime = "Edit time";
        string HeaderWordsPerHour = "Words per hour";
        string HeaderCharPerHour = "Characters per hour";


        /// <summary>
        /// Labels used only by the edit-distance header writers.
        /// </summary>
        string headerOlderVersion = "Older version";
        string headerNewerVersion = "Newer version";
        string headerEditDistance = "Edit distance";
        string headerEditedSegments = "Edited segments";
        string headerAbsoluteEditDistance = "Absolute edit distance";
        string headerNormalizedEditDistance = "Normalized edit distance";

        /// <summary>
        /// Each flag, when true, inserts one column in both header rows and in every data row,
        /// always in the order document id, creation date, target language after the first column.
        /// Only the progress and analysis layouts honour IncludeColumnTargetLang; post-translation
        /// and editing time use only the other two.
        /// </summary>
        public bool IncludeColumnTargetLang;
        public bool IncludeColumnReportCreationDate;
        public bool IncludeDocumentIds;

        /// <summary>
        /// Readonly, so only constructors can set it; the document-GUID and dictionary constructors
        /// leave the default ";". The LQA exporters receive the same value.
        /// </summary>
        readonly string separator = ";";

        /// <summary>
        /// One list per report type. Only the list that matches reportType is filled, and the
        /// Export writer for that type reads only that list.
        /// </summary>
        List<ProgressReportExportItem> progressReports = new List<ProgressReportExportItem>();
        List<AnalysisReportExportItem> analysisReports = new List<AnalysisReportExportItem>();
        List<AnalysisReportExportItem> analysisWithMTReports = new List<AnalysisReportExportItem>();
        List<PostTranReportExportItem> postTranReports = new List<PostTranReportExportItem>();
        List<EditingTimeReportExportItem> editingTimeReports = new List<EditingTimeReportExportItem>();
        List<EditDistanceReportExportItem> editDistanceReports = new List<EditDistanceReportExportItem>();
        List<ReviewerChangeReport> reviewerChangeReports = new List<ReviewerChangeReport>();
        List<ChangeTrackReport> changeTrackReports = new List<ChangeTrackReport>();

        /// <summary>
        /// Defaults to a fresh options object; only the multi-report constructor replaces it, and
        /// only when options is non-null. ExportWithSplitting reads its mode and language list.
        /// </summary>
        RentaZo.Project.Reports.TargetLanguageOptions targetLanguageOptions = new RentaZo.Project.Reports.TargetLanguageOptions();
        /// <summary>
        /// The single-report constructors set originalReport and the multi-report constructor sets
        /// originalReports; the change-track helpers take originalReport first and fall back to the
        /// first entry of originalReports.
        /// </summary>
        Report originalReport;
        IEnumerable<Report> originalReports;

        /// <summary>
        /// Every constructor overwrites this, so the Progress default never decides the layout on
        /// its own.
        /// </summary>
        ReportType reportType = ReportType.Progress;
        /// <summary>
        /// Stays empty unless SetParentServerProjectName is called; it prefixes the html file names
        /// written into a change-track zip.
        /// </summary>
        string parentServerProjectName = string.Empty;

        //LqaStatisticsOverview
        LqaStatisticsOverviewReport lqaStatisticsOverviewReport;
        //LqaStatistics
        LqaStatisticsReport lqaStatisticsReport;
        //LqaErrorList
        LqaErrorListReport lqaErrorListReport;

        #region Constructors
        /// <summary>
        /// Wraps the one language payload reportForLang of report. The payload is cast to the class
        /// that report.Info.ReportType implies, so a mismatched object throws InvalidCastException.
        /// Types without a case here, including the LQA types, throw NotImplementedException.
        /// </summary>
        public ReportExporter(Report report, object reportForLang, string separator = ";")
        {
            this.separator = separator;

            this.originalReport = report;
            reportType = report.Info.ReportType;
            switch (report.Info.ReportType)
            {
                case ReportType.Progress:
                    // Each document row keeps a reference to report so that the writers can print
                    // report.Info.Created when the creation-date column is enabled.
                    progressReports.AddRange(((ProgressReport)reportForLang).ByDocument.Select(i =>
                    {
                        return new ProgressReportExportItem
                        {
                            Report = report,
                            ReportItem = i
                        };
                    }));
                    break;
                case ReportType.Analysis:
                    analysisReports.AddRange(((AnalysisReport)reportForLang).ByDocument.Select(i =>
                    {
                        return new AnalysisReportExportItem
                        {
                            Report = report,
                            ReportItem = i
                        };
                    }));
                    break;
                case ReportType.AnalysisWithMT:
                    analysisWithMTReports.AddRange(((AnalysisReport)reportForLang).ByDocument.Select(item =>
                    {
                        return new AnalysisReportExportItem
                        {
                            Report = report,
                            ReportItem = item
                        };
                    }));
                    break;
                case ReportType.PostTransAnalysis:
                    // Post-translation rows are per user, not per document, and TargetLang is left
                    // unset, so ExportWithSplitting puts all of them into a single group.
                    postTranReports.AddRange(((PostTransAnalysisReport)reportForLang).ByUser.Select(i =>
                    {
                        return new PostTranReportExportItem
                        {
                            Report = report,
                            ReportItem = i
                        };
                    }));
                    break;
                case ReportType.EditingTime:
                    // The summary entry is added before the per-document rows, so it becomes the
                    // first data row; when its DocumentInfo is null, exportEditingTime labels it
                    // with HeaderAll.
                    editingTimeReports.Add(new EditingTimeReportExportItem
                    {
                        Report = report,
                        ReportItem = ((EditingTimeReport)reportForLang).Summary
                    });
                    editingTimeReports.AddRange(((EditingTimeReport)reportForLang).ByDocument.Select(i =>
                    {
                        return new EditingTimeReportExportItem
                        {
                            Report = report,
                            ReportItem = i
                        };
                    }));
                    break;
                case ReportType.LevenshteinEditDistance:
                case ReportType.FuzzyEditDistance:
                    // Only ReportItem is set here, so every item takes the single-result path in
                    // the edit-distance writers.
                    editDistanceReports.AddRange(((EditDistanceReport)reportForLang).ByDocument.Select(i =>
                    {
                        return new EditDistanceReportExportItem
                        {
                            Report = report,
                            ReportItem = i
                        };
                    }));
                    break;
                case ReportType.ReviewerChange:
                    // Reviewer-change and change-track payloads are kept whole, because their
                    // writers walk their own inner structures.
                    reviewerChangeReports.Add((ReviewerChangeReport)reportForLang);
                    break;
                case ReportType.ChangeTrack:
                    changeTrackReports.Add((ChangeTrackReport)reportForLang);
                    break;
                default:
                    throw new NotImplementedException("Unknown report type.");
            }
        }

        /// <summary>
        /// Keeps only rows whose document GUID is in documentGuids, across every language in
        /// report.ReportsByLang. Rows come out grouped by language and then in documentGuids order.
        /// A GUID listed twice yields its row twice, and a GUID missing from a language adds
        /// nothing for that language.
        /// </summary>
        public ReportExporter(Report report, IEnumerable<Guid> documentGuids)
        {
            this.originalReport = report;
            reportType = report.Info.ReportType;
            foreach (object reportForLang in report.ReportsByLang.Values)
            {
                switch (report.Info.ReportType)
                {
                    case ReportType.Progress:
                        foreach (Guid documentGuid in documentGuids)
                        {
                            // List.Find returns the first match or null, so a missing document
                            // simply produces no row.
                            ProgressReportItem item = ((ProgressReport)reportForLang).ByDocument.Find(r => r.DocumentInfo.DocumentGuid == documentGuid);
                            if (item != null)
                            {
                                progressReports.Add(new ProgressReportExportItem
                                {
                                    Report = report,
                                    ReportItem = item
                                });
                            }
                        }
                        break;
                    case ReportType.Analysis:
                        foreach (Guid documentGuid in documentGuids)
                        {
                            AnalysisReportItem item = ((AnalysisReport)reportForLang).ByDocument.Find(r => r.DocumentInfo.DocumentGuid == documentGuid);
                            if (item != null)
                            {
                                analysisReports.Add(new AnalysisReportExportItem
                                {
                                    Report = report,
                                    ReportItem = item
                                });
                            }
                        }
                        break;
                    case ReportType.AnalysisWithMT:
                        foreach (Guid documentGuid in documentGuids)
                        {
                            AnalysisReportItem item = ((AnalysisReport)reportForLang).ByDocument.Find(r => r.DocumentInfo.DocumentGuid == documentGuid);
                            if (item != null)
                            {
                                analysisWithMTReports.Add(new AnalysisReportExportItem
                                {
                                    Report = report,
                                    ReportItem = item
                                });
                            }
                        }
                        break;
                    case ReportType.PostTransAnalysis:
                        foreach (Guid documentGuid in documentGuids)
                        {
                            // The per-document post-translation breakdown yields one row per user
                            // who worked on that document.
                            PostTransAnalysisReportForDocument item = ((PostTransAnalysisReport)reportForLang).ByDocument.Find(r => r.DocumentGuid == documentGuid);
                            if (item != null)
                            {
                                postTranReports.AddRange(item.ByUser.Select(u =>
                                {
                                    return new PostTranReportExportItem
                                    {
                                        Report = report,
                                        ReportItem = u
                                    };
                                }));
                            }
                        }
                        break;
                    case ReportType.EditingTime:
                        foreach (Guid documentGuid in documentGuids)
                        {
                            EditingTimeFileResult item = ((EditingTimeReport)reportForLang).ByDocument.Find(r => r.DocumentInfo.DocumentGuid == documentGuid);
                            if (item != null)
                            {
                                editingTimeReports.Add(new EditingTimeReportExportItem
                                {
                                    Report = report,
                                    ReportItem = item
                                });
                            }
                        }
                        break;
                    case ReportType.LevenshteinEditDistance:
                    case ReportType.FuzzyEditDistance:
                        foreach (Guid documentGuid in documentGuids)
                        {
                            // FindAll returns an empty list rather than null when nothing matches.
                            // Two results for a document become one paired item, with ReportItem1
                            // read as the older and ReportItem2 as the newer version by the
                            // writers. One result becomes a single item. Zero or more than two
                            // results add nothing.
                            List<IEditDistanceFileResults> docResults = ((EditDistanceReport)reportForLang).ByDocument.FindAll(r => r.DocumentGuid == documentGuid);
                            if (docResults != null)
                            {
                                if (docResults.Count == 2)
                                {
                                    editDistanceReports.Add(new EditDistanceReportExportItem
                                    {
                                        Report = report,
                                        ReportItem1 = docResults[0],
                                        ReportItem2 = docResults[1]
                                    });
                                }
                                else if (docResults.Count == 1)
                                {
                                    editDistanceReports.Add(new EditDistanceReportExportItem
                                    {
                                        Report = report,
                                        ReportItem = docResults[0]
                                    });
                                }
                            }
                        }
                        break;
                    case ReportType.ReviewerChange:
                        // Added once per language, whatever documentGuids contains, because the
                        // reviewer-change layout is not filtered by document.
                        reviewerChangeReports.Add((ReviewerChangeReport)reportForLang);
                        break;
                    case ReportType.ChangeTrack:
                        changeTrackReports.Add((ChangeTrackReport)reportForLang);
                        break;
                    default:
                        throw new NotImplementedException("Unknown report type.");
                }
            }
        }

        /// <summary>
        /// Builds an Analysis export straight from row-to-report pairs. Dictionary order does not
        /// matter, because ExportAnalysisReportRows sorts rows by target language and document
        /// name. The separator keeps its default.
        /// </summary>
        public ReportExporter(Dictionary<AnalysisReportItem, Report> analysisReportSet)
        {
            reportType = ReportType.Analysis;
            analysisReports.AddRange(analysisReportSet.Select(a =>
            {
                return new AnalysisReportExportItem
                {
                    Report = a.Value,
                    ReportItem = a.Key
                };
            }));
        }

        /// <summary>
        /// Main constructor for a batch of reports. The report type comes from the first report, so
        /// an empty sequence throws InvalidOperationException, and every later report is cast as if
        /// it had the same type. Options, when given, decide how Analysis, AnalysisWithMT and
        /// PostTransAnalysis are split by language.
        /// </summary>
        public ReportExporter(IEnumerable<Report> reports, string separator = ";", RentaZo.Project.Reports.TargetLanguageOptions options = null)
        {
            this.separator = separator;
            this.originalReports = reports;

            reportType = reports.First().Info.ReportType;

            if (options != null)
            {
                targetLanguageOptions = options;
            }

            switch (reportType)
            {
                case ReportType.Progress:
                    foreach (Report report in reports)
                    {
                        // The typed foreach casts each language payload, so a payload of another
                        // report class throws InvalidCastException here.
                        foreach (ProgressReport progressReport in report.ReportsByLang.Select(r => r.Value))
                        {
                            progressReports.AddRange(progressReport.ByDocument.Select(rd =>
                            {
                                return new ProgressReportExportItem
                                {
                                    Report = report,
                                    ReportItem = rd
                                };
                            }));
                        }
                    }
                    break;
                case ReportType.Analysis:
                    foreach (Report report in reports)
                    {
                        foreach (AnalysisReport analysisReport in report.ReportsByLang.Select(r => r.Value))
                        {
                            analysisReports.AddRange(analysisReport.ByDocument.Select(rd =>
                            {
                                return new AnalysisReportExportItem
                                {
                                    Report = report,
                                    ReportItem = rd
                                };
                            }));
                        }
                    }
                    break;
                case ReportType.AnalysisWithMT:
                    foreach (Report report in reports)
                    {
                        foreach (AnalysisReport analysisReport in report.ReportsByLang.Select(r => r.Value))
                        {
                            analysisWithMTReports.AddRange(analysisReport.ByDocument.Select(rd =>
                            {
                                return new AnalysisReportExportItem
                                {
                                    Report = report,
                                    ReportItem = rd
                                };
                            }));
                        }
                    }
                    break;
                case ReportType.PostTransAnalysis:
                    foreach (Report report in reports)
                    {
                        // The dictionary key is copied into TargetLang, because a post-translation
                        // user row carries no language of its own and the splitter groups by this
                        // field.
                        foreach (KeyValuePair<string, object> langKVPair in report.ReportsByLang)
                        {
                            string langCode = langKVPair.Key;
                            PostTransAnalysisReport postTranReport = (PostTransAnalysisReport)langKVPair.Value;
                            postTranReports.AddRange(postTranReport.ByUser.Select(rd =>
                            {
                                return new PostTranReportExportItem
                                {
                                    Report = report,
                                    ReportItem = rd,
                                    TargetLang = langCode
                                };
                            }));
                        }
                    }
                    break;
                case ReportType.EditingTime:
                    foreach (Report report in reports)
                    {
                        foreach (EditingTimeReport editingTimeReport in report.ReportsByLang.Select(r => r.Value))
                        {
                            editingTimeReports.AddRange(editingTimeReport.ByDocument.Select(rd =>
                            {
                                return new EditingTimeReportExportItem
                                {
                                    Report = report,
                                    ReportItem = rd
                                };
                            }));
                        }
                    }
                    break;
                case ReportType.LevenshteinEditDistance:
                case ReportType.FuzzyEditDistance:
                    foreach (Report report in reports)
                    {
                        foreach (EditDistanceReport editDistanceReport in report.ReportsByLang.Select(r => r.Value))
                        {
                            // Each report's DistanceMeasurement decides how its document results
                            // are cast. exportEditDistance later picks one layout for the whole
                            // export from the first item's report only.
                            if (report.Settings.DistanceMeasurement == POVDistanceMeasurement.WordLevelDistance)
                            {
                                editDistanceReports.AddRange(editDistanceReport.ByDocument.Select(rd =>
                                {
                                    return new EditDistanceReportExportItem
                                    {
                                        Report = report,
                                        ReportItem = (EditDistanceFileResults)rd
                                    };
                                }));
                            }
                            else
                            {
                                editDistanceReports.AddRange(editDistanceReport.ByDocument.Select(rd =>
                                {
                                    return new EditDistanceReportExportItem
                                    {
                                        Report = report,
                                        ReportItem = (FuzzyEditDistanceFileResults)rd
                                    };
                                }));
                            }
                        }
                    }
                    break;
                case ReportType.ReviewerChange:
                    foreach (Report report in reports)
                    {
                        string[] langs = report.Info.Languages;
                        // One aggregated reviewer-change report per input report, covering all of
                        // that report's languages, so the output has no per-language split here.
                        ReviewerChangeReport aggregatedReport = (ReviewerChangeReport)report.CreateAggregated(langs);
                        reviewerChangeReports.Add(aggregatedReport);
                    }
                    break;
                case ReportType.ChangeTrack:
                    // The loop variable type casts each Report to ChangeTrackReports; every
                    // language entry inside is then added separately.
                    foreach (ChangeTrackReports report in reports)
                    {
                        foreach (ChangeTrackReport langItem in report.ReportsByLang.Values)
                        {
                            this.changeTrackReports.Add(langItem);
                        }
                    }
                    break;
                case ReportType.LqaStatisticsOverview:
                    // LQA exports use only the first report, cast whole to its LQA class; any
                    // further reports are ignored.
                    lqaStatisticsOverviewReport = (LqaStatisticsOverviewReport)reports.First();
                    break;
                case ReportType.LqaStatistics:
                    lqaStatisticsReport = (LqaStatisticsReport)reports.First();
                    break;
                case ReportType.LqaErrorList:
                    lqaErrorListReport = (LqaErrorListReport)reports.First();
                    break;
                default:
                    throw new NotImplementedException("Unknown report type.");
            }
        }

        #endregion

        /// <summary>
        /// Dispatches on the type fixed at construction. Analysis, AnalysisWithMT and
        /// PostTransAnalysis go through language splitting, the LQA types are handed to their own
        /// exporters, and the rest write directly. For a change-track export with several files,
        /// the writer is closed and replaced by a zip file, so it must not be used after the call.
        /// </summary>
        public virtual void Export(TextWriter writer)
        {
            switch (reportType)
            {
                case ReportType.Progress:
                    exportProgressReport(writer);
                    break;
                case ReportType.Analysis:
                    ExportAnalysisWithSplitting(writer);
                    break;
                case ReportType.AnalysisWithMT:
                    ExportAnalysisWithMTWithSplitting(writer);
                    break;
                case ReportType.PostTransAnalysis:
                    ExportPostTransAnalysisWithSplitting(writer);
                    break;
                case ReportType.EditingTime:
                    exportEditingTime(writer);
                    break;
                case ReportType.LevenshteinEditDistance:
                case ReportType.FuzzyEditDistance:
                    exportEditDistance(writer);
                    break;
                case ReportType.ReviewerChange:
                    exportReviewerChangeReport(writer);
                    break;
                case ReportType.ChangeTrack:
                    exportChangeTrackReport(writer);
                    break;
                //LqaStatisticsOverview
                case ReportType.LqaStatisticsOverview:
                    ExportLqaStatisticsOverviewReport(writer);
                    break;
                case ReportType.LqaStatistics:
                    ExportLqaStatisticsReport(writer);
                    break;
                case ReportType.LqaErrorList:
                    ExportLqaErrorListReport(writer);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void Export(string filePath)
        {
            // Creates or overwrites filePath as UTF-8 with a byte-order mark, the preamble of
            // Encoding.UTF8. It also gives the change-track path the FileStream-backed
            // StreamWriter that it needs.
            using (StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
            {
                this.Export(writer);
            }
        }

        /// <summary>
        /// Writes exactly 5 + reserved cells, each ending with the separator, so it lines up with
        /// writeNumbersHeader called with the same reserved count. For example, reserved 2 gives
        /// segments, words, characters, Asian characters, tags, 0, 0. A null reportItem yields
        /// "n/a" in the five count cells but still writes the zero padding.
        /// </summary>
        private void writeReportInfo(TextWriter writer, ReportItem reportItem, int reserved)
        {
            writeValue(writer, reportItem?.SegmentCount);
            writeValue(writer, reportItem?.SourceWordCount);
            writeValue(writer, reportItem?.SourceCharCount);
            writeValue(writer, reportItem?.SourceAsianCharCount);
            writeValue(writer, reportItem?.SourceTagCount);

            // Reserved columns are always filled with zeros, matching the Reserved1..N labels in
            // the header.
            for (int i = 0; i < reserved; i++)
            {
                writer.Write("0");
                writer.Write(separator);
            }
        }

        /// <summary>
        /// Every value, including the last one in a row, is followed by the separator, so all rows
        /// produced through this helper end with a trailing separator.
        /// </summary>
        private void writeValue(TextWriter writer, int? value)
        {
            if (value.HasValue)
            {
                writer.Write(value.Value);
            }
            else
            {
                writer.Write("n/a");
            }
            writer.Write(separator);
        }

        /// <summary>
        /// Each name takes 1 + emptyColumns cells. For example, the progress header's 12 names with
        /// 6 empty columns give 84 cells, the width of 12 blocks of 5 counts plus 2 reserved. With
        /// emptyColumns 0 it simply writes the names as consecutive cells.
        /// </summary>
        private void writeCategoriesHeader(TextWriter writer, int emptyColumns, params string[] categoryNames)
        {
            foreach (string categoryName in categoryNames)
            {
                writer.Write(categoryName);
                writer.Write(separator);
                for (int i = 0; i < emptyColumns; i++)
                {
                    writer.Write(separator);
                }
            }
        }

        /// <summary>
        /// Writes 5 + reserved labels, and prefixes each one, reserved labels included. For
        /// example, prefix "Locked-" with reserved 2 gives Locked-Segments through Locked-Tags,
        /// then Locked-Reserved1 and Locked-Reserved2. A null prefix is treated as empty.
        /// </summary>
        private void writeNumbersHeader(TextWriter writer, int reserved, string prefix)
        {
            if (prefix == null)
            {
                prefix = "";
            }
            writer.Write(prefix + HeaderSegments);
            writer.Write(separator);
            writer.Write(prefix + HeaderWords);
            writer.Write(separator);
            writer.Write(prefix + HeaderCharacters);
            writer.Write(separator);
            writer.Write(prefix + HeaderAsianCharacters);
            writer.Write(separator);
            writer.Write(prefix + HeaderTags);
            writer.Write(separator);

            for (int i = 0; i < reserved; i++)
            {
                writer.Write(prefix + HeaderReserved + (i + 1).ToString());
                writer.Write(separator);
            }
        }

        //Used for Analysis, Analysis with MT and Post trans analysis
        private void ExportWithSplitting<T>(IEnumerable<T> sourceItems, Func<T, string> languageSelector, Action<TextWriter, IEnumerable<T>> exportRowsAction, TextWriter writer, ReportType reportType)
        {
            // Groups rows by the language the selector returns and materializes the groups once,
            // so the filter, the count and the export loop all see the same grouping. Group keys
            // are distinct, which keeps the zip entry names distinct later.
            var groupsByLanguages = sourceItems
                .GroupBy(languageSelector)
                .ToList();
            var groupsToExport = groupsByLanguages;

            // Only SelectedSeparate with a non-null language list drops groups; every other mode
            // keeps all languages.
            if (targetLanguageOptions.TargetLanguageMode == RentaZo.Project.Reports.TargetLanguageMode.SelectedSeparate && targetLanguageOptions.TargetLanguages != null)
            {
                groupsToExport = groupsByLanguages
                    .Where(g => targetLanguageOptions.TargetLanguages.Contains(g.Key))
                    .ToList();
            }

            // Splitting needs a mode other than AllInOne and more than one remaining group. For
            // example, SelectedSeparate with de and fr present gives two groups and a zip, while
            // the same mode with only de present gives one plain table.
            bool isSplit = targetLanguageOptions.TargetLanguageMode != RentaZo.Project.Reports.TargetLanguageMode.AllInOne && groupsToExport.Count() > 1;

            if (isSplit)
            {
                // Maps each entry name, "<type prefix>_<language>.csv", to the text of that
                // language's complete table.
                Dictionary<string, string> files = new Dictionary<string, string>();

                foreach (var group in groupsToExport)
                {
                    string lang = group.Key;
                    using (StringWriter stringWriter = new StringWriter())
                    {
                        // Each language is rendered into its own buffer, with full header rows, so
                        // every entry in the package is a self-contained table.
                        exportRowsAction(stringWriter, group.ToList());
                        string fileName = ReportTypeExtensions.GetFilePrefixForExport(reportType) + "_" + lang + ".csv";
                        files.Add(fileName, stringWriter.ToString());
                    }
                }

                // The named tables are handed to ReportExportUtils.CreateZipPackage together with
                // the output writer, in place of writing any rows directly.
                ReportExportUtils.CreateZipPackage(writer, files);
            }
            else
            {
                // Outside AllInOne, the filtered groups are flattened, so the language selection
                // still applies and rows come out group by group. AllInOne passes the original
                // items unfiltered.
                var itemsToExport = (targetLanguageOptions.TargetLanguageMode != RentaZo.Project.Reports.TargetLanguageMode.AllInOne)
                    ? groupsToExport.SelectMany(g => g).ToList()
                    : sourceItems;

                exportRowsAction(writer, itemsToExport);
            }
        }

        /// <summary>
        /// Writes the progress table: a category row, a column-label row, then one row per
        /// document. The first row opens with five empty cells, plus one per enabled optional
        /// column, so that the first category label sits above the first count column after File,
        /// the optional columns, Version, Translator, Reviewer 1 and Reviewer 2.
        /// </summary>
        private void exportProgressReport(TextWriter writer)
        {
            for (int i = 0; i < 5; i++)
            {
                writer.Write(separator);
            }
            if (this.IncludeDocumentIds)
            {
                writer.Write(separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(separator);
            }
            if (this.IncludeColumnTargetLang)
            {
                writer.Write(separator);
            }

            // Twelve labels of seven cells each match the twelve writeNumbersHeader(2) blocks
            // below and the twelve writeReportInfo calls per row; adding a category means changing
            // all three together.
            writeCategoriesHeader(writer, 6, HeaderCategoryNotStarted, HeaderCategoryPreTranslated, HeaderCategoryFragments, HeaderCategoryMT, HeaderCategoryEdited, HeaderCategoryRejected,
                HeaderCategoryConfirmed, HeaderCategoryR2Confirmed, HeaderCategoryTotal, HeaderCategoryLocked, HeaderCategoryTrConfirmed, HeaderCategoryR1Confirmed);
            writer.WriteLine();
            writer.Write(HeaderFile);
            writer.Write(separator);
            if (this.IncludeDocumentIds)
            {
                writer.Write(HeaderDocumentId);
                writer.Write(separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(HeaderCreationDate);
                writer.Write(separator);
            }
            if (this.IncludeColumnTargetLang)
            {
                writer.Write(HeaderTargetLang);
                writer.Write(separator);
            }
            writer.Write(HeaderVersion);
            writer.Write(separator);
            writer.Write(HeaderTranslator);
            writer.Write(separator);
            writer.Write(HeaderReviewer1);
            writer.Write(separator);
            writer.Write(HeaderReviewer2);
            writer.Write(separator);
            // There are twelve number blocks, one for each category written below. The first
            // header row labels twelve groups.
            for (int i = 0; i < 12; i++)
            {
                writeNumbersHeader(writer, 2, null);
            }
            writer.WriteLine();
            foreach (ProgressReportExportItem reportItem in this.progressReports)
            {
                // The path is wrapped in double quotes so that a separator inside it does not
                // start a new cell.
                writer.Write('"');
                writer.Write(reportItem.ReportItem.DocumentInfo.DocumentFilePath);
                writer.Write('"');
                writer.Write(this.separator);
                if (this.IncludeDocumentIds)
                {
                    writer.Write(reportItem.ReportItem.DocumentInfo.DocumentGuid);
                    writer.Write(this.separator);
                }
                if (this.IncludeColumnReportCreationDate)
                {
                    // Created goes through TextWriter.Write(object), so its text follows the
                    // writer's format provider or, failing that, the current culture.
                    writer.Write(reportItem.Report.Info.Created);
                    writer.Write(this.separator);
                }

                if (this.IncludeColumnTargetLang)
                {
                    writer.Write(reportItem.ReportItem.DocumentInfo.TargetLang);
                    writer.Write(this.separator);
                }

                // The version is written as major.minor, for example 2.3.
                writer.Write(reportItem.ReportItem.DocumentInfo.MajorVer + "." + reportItem.ReportItem.DocumentInfo.MinorVer);
                writer.Write(this.separator);
                writer.Write(reportItem.ReportItem.DocumentInfo.TranslatorName);
                writer.Write(this.separator);
                writer.Write(reportItem.ReportItem.DocumentInfo.Reviewer1Name);
                writer.Write(this.separator);
                writer.Write(reportItem.ReportItem.DocumentInfo.Reviewer2Name);
                writer.Write(this.separator);

                writeReportInfo(writer, reportItem.ReportItem.NotStarted, 2);
                writeReportInfo(writer, reportItem.ReportItem.PreTranslated, 2);
                writeReportInfo(writer, reportItem.ReportItem.Fragments, 2);
                writeReportInfo(writer, reportItem.ReportItem.MTTranslated, 2);
                writeReportInfo(writer, reportItem.ReportItem.Edited, 2);
                writeReportInfo(writer, reportItem.ReportItem.Rejected, 2);
                // This block sums the translator-confirmed and reviewer-1-confirmed counts through
                // ReportItem's addition operator, to fill the "Confirmed (TR or R1)" column group.
                writeReportInfo(writer, reportItem.ReportItem.Confirmed + reportItem.ReportItem.Reviewer1Confirmed, 2);
                // The order of these calls must follow the label order in the category row;
                // Proofread sits in the slot labelled Reviewer 2 confirmed.
                writeReportInfo(writer, reportItem.ReportItem.Proofread, 2);
                writeReportInfo(writer, reportItem.ReportItem.All, 2);
                writeReportInfo(writer, reportItem.ReportItem.Locked, 2);
                writeReportInfo(writer, reportItem.ReportItem.Confirmed, 2);
                writeReportInfo(writer, reportItem.ReportItem.Reviewer1Confirmed, 2);

                writer.WriteLine();

            }
        }

        /// <summary>
        /// Separate public entry point that Export never calls. It writes progress rows as File,
        /// TargetLang and Source, followed by two count blocks, not-locked then locked, with no
        /// optional columns and a single header row. The document name is written unquoted and the
        /// file path quoted.
        /// </summary>
        public void ExportProgressForContentProvider(StreamWriter writer)
        {
            writer.Write(HeaderFile);
            writer.Write(separator);
            writer.Write(HeaderTargetLang);
            writer.Write(separator);
            writer.Write(HeaderSource);
            writer.Write(separator);

            writeNumbersHeader(writer, 2, "NotLocked-");
            writeNumbersHeader(writer, 2, "Locked-");
            writer.WriteLine();

            foreach (ProgressReportExportItem reportItem in progressReports)
            {
                writer.Write(reportItem.ReportItem.DocumentInfo.DocumentName);
                writer.Write(separator);
                writer.Write(reportItem.ReportItem.DocumentInfo.TargetLang);
                writer.Write(separator);
                writer.Write('"');
                writer.Write(reportItem.ReportItem.DocumentInfo.DocumentFilePath);
                writer.Write('"');
                writer.Write(separator);

                // Not-locked counts are derived as All minus Locked; for example, 100 segments in
                // all with 30 locked gives 70 in the NotLocked block.
                writeReportInfo(writer, ReportItem.Minus(reportItem.ReportItem.All, reportItem.ReportItem.Locked), 2);
                writeReportInfo(writer, reportItem.ReportItem.Locked, 2);
                writer.WriteLine();
            }
        }

        private void ExportAnalysisWithSplitting(TextWriter writer)
        {
            // Analysis rows are split by the target language stored in each row's DocumentInfo.
            ExportWithSplitting(analysisReports, r => r.ReportItem.DocumentInfo.TargetLang, ExportAnalysisReportRows, writer, ReportType.Analysis);
        }

        //Export Analysis and AnalysisWithMT (Machine Translated)
        private void ExportAnalysisReportRows(TextWriter writer, IEnumerable<AnalysisReportExportItem> rows)
        {
            // Plain analysis uses the shared row writer with the machine-translation block left
            // out.
            ExportAnalysisReportRows(writer, rows, false);
        }

        /// <summary>
        /// Writes an analysis table whose category list has 11 or 12 entries, depending on
        /// includeMachineTranslated. The column-label loop runs over categories.Count so the two
        /// header rows stay in step. Each category covers 8 cells: 7 empty columns beside its
        /// label, against 5 counts plus 3 reserved. The first row's two leading empty cells cover
        /// File and Char/Word.
        /// </summary>
        private void ExportAnalysisReportRows(TextWriter writer, IEnumerable<AnalysisReportExportItem> rows, bool includeMachineTranslated)
        {
            List<string> categories;

            for (int i = 0; i < 2; i++)
            {
                writer.Write(this.separator);
            }
            if (this.IncludeDocumentIds)
            {
                writer.Write(this.separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(this.separator);
            }
            if (this.IncludeColumnTargetLang)
            {
                writer.Write(this.separator);
            }

            // The order here must match the writeReportInfo calls in the row loop; MT is inserted
            // just before Total so that Total stays last.
            categories = new List<string>
                {
                    HeaderCategoryXTranslated,
                    HeaderCategory101,
                    HeaderCategoryRepetition,
                    HeaderCategory100,
                    HeaderCategory9599,
                    HeaderCategory8594,
                    HeaderCategory7584,
                    HeaderCategory5074,
                    HeaderCategoryNoMatch,
                    HeaderCategoryFragments };

            if (includeMachineTranslated)
            {
                categories.Add(HeaderCategoryMT);
            }
            categories.Add(HeaderCategoryTotal);
            writeCategoriesHeader(writer, 7, categories.ToArray());
            writer.WriteLine();
            writer.Write(HeaderFile);
            writer.Write(this.separator);

            if (this.IncludeDocumentIds)
            {
                writer.Write(HeaderDocumentId);
                writer.Write(this.separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(HeaderCreationDate);
                writer.Write(this.separator);
            }
            if (this.IncludeColumnTargetLang)
            {
                writer.Write(HeaderTargetLang);
                writer.Write(this.separator);
            }
            writer.Write(HeaderCharPerWord);
            writer.Write(this.separator);
            for (int i = 0; i < categories.Count; i++)
            {
                writeNumbersHeader(writer, 3, null);
            }
            writer.WriteLine();

            // Rows are sorted by target language and then document name, so output order does not
            // depend on input order; OrderBy is stable for equal keys.
            foreach (var reportItem in rows
                .OrderBy(r => r.ReportItem.DocumentInfo.TargetLang)
                .ThenBy(r => r.ReportItem.DocumentInfo.DocumentName))
            {
                writer.Write('"');
                writer.Write(getFullDocumentPath(reportItem.ReportItem.DocumentInfo));
                writer.Write('"');
                writer.Write(this.separator);
                if (this.IncludeDocumentIds)
                {
                    writer.Write(reportItem.ReportItem.DocumentInfo.DocumentGuid);
                    writer.Write(this.separator);
                }
                if (this.IncludeColumnReportCreationDate)
                {
                    writer.Write(reportItem.Report.Info.Created);
                    writer.Write(this.separator);
                }
                if (this.IncludeColumnTargetLang)
                {
                    writer.Write(reportItem.ReportItem.DocumentInfo.TargetLang);
                    writer.Write(this.separator);
                }
                // Average characters per word over all TM categories, rounded to two decimals; for
                // example, 1234 characters over 200 words gives 6.17. Zero words writes 0.0
                // instead of dividing.
                writer.Write(
                    reportItem.ReportItem.TMAll.SourceWordCount == 0 ? 0.0 :
                    Math.Round((double)reportItem.ReportItem.TMAll.SourceCharCount / reportItem.ReportItem.TMAll.SourceWordCount, 2));
                writer.Write(this.separator);
                writeReportInfo(writer, reportItem.ReportItem.XTranslated, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMHits101, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMRepetition, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMHits100, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMHits95_99, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMHits85_94, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMHits75_84, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMHits50_74, 3);
                writeReportInfo(writer, reportItem.ReportItem.TMNoHits, 3);
                writeReportInfo(writer, reportItem.ReportItem.Fragments, 3);

                if (includeMachineTranslated)
                {
                    writeReportInfo(writer, reportItem.ReportItem.MachineTranslated, 3);
                }

                writeReportInfo(writer, reportItem.ReportItem.TMAll, 3);

                writer.WriteLine();
            }
        }

        /// <summary>
        /// Builds the File cell for analysis rows. A leading "[...]" part is removed, together with
        /// the one character after "]", before the file name is taken from the path. If that file
        /// name equals DocumentName, ignoring case, the stored path is returned unchanged.
        /// Otherwise the name is appended to the full stored path. For example, "[de]
        /// docs/pack.zip" with name "inner.xml" becomes "[de] docs/pack.zip" joined with
        /// "inner.xml" by the platform path separator.
        /// </summary>
        private string getFullDocumentPath(ReportDocumentMetaInfo documentInfo)
        {
            string documentName = documentInfo.DocumentName;
            string documentPath = documentInfo.DocumentFilePath;

            if (documentPath.StartsWith("["))
            {
                // IndexOf(']') + 2 skips the bracket and the following character; with no "]" at
                // all, IndexOf returns -1 and only the opening "[" is dropped.
                documentPath = documentPath.Substring(documentPath.IndexOf(']') + 2);
            }

            documentPath = Path.GetFileName(documentPath);

            return !documentName.Equals(documentPath, StringComparison.InvariantCultureIgnoreCase) ?
                Path.Combine(documentInfo.DocumentFilePath, documentName) :
                documentInfo.DocumentFilePath;
        }

        private void ExportAnalysisWithMTWithSplitting(TextWriter writer)
        {
            // Same splitting and row writer as Analysis, but with the machine-translation block
            // enabled and the AnalysisWithMT file prefix for zip entries.
            ExportWithSplitting(analysisWithMTReports, r => r.ReportItem.DocumentInfo.TargetLang, (w, rows) => ExportAnalysisReportRows(w, rows, true), writer, ReportType.AnalysisWithMT);
        }

        private void ExportPostTransAnalysisWithSplitting(TextWriter writer)
        {
            // Splits on the TargetLang copied from the language key. Only the multi-report
            // constructor fills that field, so rows from the single-report constructors form one
            // group.
            ExportWithSplitting(postTranReports, r => r.TargetLang, ExportPostTransAnalysisReportRows, writer, ReportType.PostTransAnalysis);
        }

        /// <summary>
        /// Writes one row per user in input order, without sorting. The first header row opens with
        /// one empty cell for User plus one per enabled optional column. Eleven categories of 8
        /// cells each match the eleven writeNumbersHeader(3) blocks and the eleven writeReportInfo
        /// calls per row.
        /// </summary>
        private void ExportPostTransAnalysisReportRows(TextWriter writer, IEnumerable<PostTranReportExportItem> rows)
        {
            writer.Write(this.separator);
            if (this.IncludeDocumentIds)
            {
                writer.Write(this.separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(this.separator);
            }
            writeCategoriesHeader(writer, 7, HeaderCategoryXTranslated, HeaderCategory101, HeaderCategoryRepetition, HeaderCategory100, HeaderCategory9599, HeaderCategory8594, HeaderCategory7584, HeaderCategory5074, HeaderCategoryNoMatch, HeaderCategoryFragments, HeaderCategoryTotal);
            writer.WriteLine();
            writer.Write(HeaderUser);
            writer.Write(this.separator);
            if (this.IncludeDocumentIds)
            {
                writer.Write(HeaderDocumentId);
                writer.Write(this.separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(HeaderCreationDate);
                writer.Write(this.separator);
            }

            for (int i = 0; i < 11; i++)
            {
                writeNumbersHeader(writer, 3, null);
            }
            writer.WriteLine();

            foreach (var reportItem in rows)
            {
                writer.Write(reportItem.ReportItem.Username);
                writer.Write(this.separator);
                if (this.IncludeDocumentIds)
                {
                    // The document id comes from the user's Data.DocumentInfo, since the row
                    // itself is per user.
                    writer.Write(reportItem.ReportItem.Data.DocumentInfo.DocumentGuid);
                    writer.Write(this.separator);
                }
                if (this.IncludeColumnReportCreationDate)
                {
                    writer.Write(reportItem.Report.Info.Created);
                    writer.Write(this.separator);
                }
                writeReportInfo(writer, reportItem.ReportItem.Data.XTranslated, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Hit101, 3);
                // AutoProp fills the block labelled Repetitions; the match is positional only.
                writeReportInfo(writer, reportItem.ReportItem.Data.AutoProp, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Hit100, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Hit95_99, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Hit85_94, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Hit75_84, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Hit50_74, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.NoMatch, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.Fragments, 3);
                writeReportInfo(writer, reportItem.ReportItem.Data.All, 3);
                writer.WriteLine();
            }
        }

        /// <summary>
        /// Writes the editing-time table. The first row opens with four empty cells, covering File,
        /// Source characters, Source words and Segments, plus one per enabled optional column. Ten
        /// categories of 5 cells each match the ten groups of five labels in the second row and the
        /// ten writeEditingTimeReportItem calls per row. There is no Repetitions category in this
        /// layout.
        /// </summary>
        private void exportEditingTime(TextWriter writer)
        {
            for (int i = 0; i < 4; i++)
            {
                writer.Write(this.separator);
            }
            if (this.IncludeDocumentIds)
            {
                writer.Write(this.separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(this.separator);
            }

            writeCategoriesHeader(writer, 4, HeaderCategoryXTranslated, HeaderCategory101, HeaderCategory100, HeaderCategory9599, HeaderCategory8594, HeaderCategory7584, HeaderCategory5074, HeaderCategoryNoMatch, HeaderCategoryFragments, HeaderCategoryTotal);
            writer.WriteLine();
            writer.Write(HeaderFile);
            writer.Write(separator);
            if (this.IncludeDocumentIds)
            {
                writer.Write(HeaderDocumentId);
                writer.Write(this.separator);
            }
            if (this.IncludeColumnReportCreationDate)
            {
                writer.Write(HeaderCreationDate);
                writer.Write(this.separator);
            }

            writer.Write(HeaderSourceCharacters);
            writer.Write(separator);
            writer.Write(HeaderSourceWords);
            writer.Write(separator);
            writer.Write(HeaderSegments);
            writer.Write(separator);
            for (int i = 0; i < 10; i++)
            {
                // With zero empty columns, the five labels are written as five consecutive cells
                // for each of the ten categories.
                writeCategoriesHeader(writer, 0, HeaderEditTime, HeaderWordsPerHour, HeaderCharPerHour, HeaderReserved, HeaderReserved);
            }
            writer.WriteLine();

            foreach (var reportItem in editingTimeReports)
            {
                // A row with no DocumentInfo is labelled with HeaderAll; document paths are
                // written here without quotes.
                writer.Write(reportItem.ReportItem.DocumentInfo == null ? HeaderAll : reportItem.ReportItem.DocumentInfo.DocumentFilePath);
                writer.Write(this.separator);
                if (this.IncludeDocumentIds)
                {
                    // With no DocumentInfo the null-conditional gives null, and writing null
                    // leaves the cell empty while the separator keeps the columns aligned.
                    writer.Write(reportItem.ReportItem.DocumentInfo?.DocumentGuid);
                    writer.Write(this.separator);
                }
                if (this.IncludeColumnReportCreationDate)
                {
                    writer.Write(reportItem.Report.Info.Created);
                    writer.Write(this.separator);
                }

                // These three leading totals always come from the All bucket, whatever category
                // blocks follow.
                writer.Write(reportItem.ReportItem.All.SourceCharCount);
                writer.Write(this.separator);
                writer.Write(reportItem.ReportItem.All.SourceWordCount);
                writer.Write(this.separator);
                writer.Write(reportItem.ReportItem.All.SegmentCount);
                writer.Write(this.separator);

                writeEditingTimeReportItem(writer, reportItem.ReportItem.XTranslated, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Hits101, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Hits100, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Hits95_99, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Hits85_94, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Hits75_84, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Hits50_74, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.NoMatch, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.Fragment, 2);
                writeEditingTimeReportItem(writer, reportItem.ReportItem.All, 2);
                writer.WriteLine();
            }
        }

        /// <summary>
        /// Writes 3 + reserved cells per category: the formatted total edit time, then words and
        /// characters per hour with at most two decimals and trailing zeros dropped, so 250.5 stays
        /// "250.5" and 300 prints "300". The reserved cells hold zeros.
        /// </summary>
        private void writeEditingTimeReportItem(TextWriter writer, EditingTimeFileResultItem item, int reserved)
        {
            writer.Write(EditingTimeReport.GetFormattedEditingTime(item.EditingTimeSum));
            writer.Write(this.separator);
            writer.Write(item.WordPerHour.ToString("0.##"));
            writer.Write(this.separator);
            writer.Write(item.CharPerHour.ToString("0.##"));
            writer.Write(this.separator);
            for (int i = 0; i < reserved; i++)
            {
                writer.Write("0");
                writer.Write(this.separator);
            }
        }

        private void exportEditDistance(TextWriter writer)
        {
            // An empty list writes nothing at all, not even headers. The first item's report
            // settings choose the layout for every row, so all items are assumed to share one
            // distance measurement.
            if (this.editDistanceReports != null && this.editDistanceReports.Count > 0)
            {
                if (this.editDistanceReports[0].Report.Settings.DistanceMeasurement == POVDistanceMeasurement.WordLevelDistance)
                {
                    createLevenshteinHeaders(writer);
                    writeContentForLevenshteinEditDistance(writer);
                }
                else
                {
                    createFuzzyHeaders(writer);
                    writeContentForFuzzyEditDistance(writer);
                }
            }            
        }

        private void writeContentForFuzzyEditDistance(TextWriter writer)
        {
            // Items with a single result are written in the per-document layout, and items with an
            // older/newer pair in the per-language layout. The header chosen by
            // createFuzzyHeaders, however, depends only on the first item.
            foreach(EditDistanceReportExportItem edr in editDistanceReports)
            {
                if (edr.ReportItem != null)
                {
                    writeLevenshteinContentForPOVReport(writer, edr);
                }

                if (edr.ReportItem1 != null && edr.ReportItem2 != null)
                {
                    writeLevenshteinContentForAutomatedActions(writer, edr);
                }
            }
        }

        /// <summary>
        /// Writes one fuzzy row for a single document. It has ten leading cells, matching the
        /// second header row's target language, file and two groups of user, version and two
        /// reserved. Then come six band blocks and a total block, each 5 values plus 3 empty cells,
        /// giving the 56 cells of the seven writeNumbersHeader(3) blocks.
        /// </summary>
        private void writeLevenshteinContentForPOVReport(TextWriter writer, EditDistanceReportExportItem report)
        {
            FuzzyEditDistanceFileResults tempEditDistanceReportItem = (FuzzyEditDistanceFileResults)report.ReportItem;
            writer.Write(tempEditDistanceReportItem.Language);
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.DocumentFilePath);
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.UserName1);
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.Version1);
            writer.Write(separator);
            for (int i = 0; i < 2; i++)
            {
                writer.Write(separator);
            }
            writer.Write(tempEditDistanceReportItem.UserName2);
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.Version2);
            writer.Write(separator);
            for (int i = 0; i < 2; i++)
            {
                writer.Write(separator);
            }
            // The index is the column position: 0 lands under the 100% label and 5 under No match,
            // following the category order in writeFuzzyHeaderForPOVReport.
            for (int fields = 0; fields < 6; fields++)
            {
                writer.Write(tempEditDistanceReportItem.GetSegmentSubtotal(fields));
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem.GetWordSubtotal(fields));
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem.GetCharacterSubtotal(fields));
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem.GetAsianCharacterSubtotal(fields));
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem.GetTagSubtotal(fields));
                writer.Write(separator);
                // The three reserved cells are left empty here, whereas writeReportInfo fills its
                // reserved cells with zeros.
                for (int i = 0; i < 3; i++)
                {
                    writer.Write(separator);
                }
            }
            writer.Write(tempEditDistanceReportItem.GetTotalSegments());
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.GetTotalWords());
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.GetTotalCharacters());
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.GetTotalAsianCharacters());
            writer.Write(separator);
            writer.Write(tempEditDistanceReportItem.GetTotalTags());
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            writer.WriteLine();
        }

        /// <summary>
        /// Writes one row per language of the owning report. Every row repeats the same file, users
        /// and versions from the pair, with ReportItem1 in the older slot and ReportItem2 in the
        /// newer slot. Each row then takes that language's average fuzzy distance and word totals
        /// per band. The ten leading cells plus seven values match
        /// writeFuzzyHeaderForAutomatedAction.
        /// </summary>
        private void writeLevenshteinContentForAutomatedActions(TextWriter writer, EditDistanceReportExportItem report)
        {
            EditDistanceDiffFileResults tempEditDistanceReportItem1 = (EditDistanceDiffFileResults)report.ReportItem1;
            EditDistanceDiffFileResults tempEditDistanceReportItem2 = (EditDistanceDiffFileResults)report.ReportItem2;
            foreach (KeyValuePair<string, Object> kvp in report.Report.ReportsByLang)
            {
                writer.Write(kvp.Key);
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem1.FileName);
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem1.UserName);
                writer.Write(separator);
                // Versions are written as major.minor as stored; unlike the Levenshtein writer, a
                // minor of -1 is not replaced with the current-version text here.
                writer.Write(tempEditDistanceReportItem1.Major.ToString() + "." + tempEditDistanceReportItem1.Minor.ToString());
                writer.Write(separator);
                for (int i = 0; i < 2; i++)
                {
                    writer.Write(separator);
                }
                writer.Write(tempEditDistanceReportItem2.UserName);
                writer.Write(separator);
                writer.Write(tempEditDistanceReportItem2.Major.ToString() + "." + tempEditDistanceReportItem2.Minor.ToString());
                writer.Write(separator);
                

                for (int i = 0; i < 2; i++)
                {
                    writer.Write(separator);
                }

                // The seven values follow the header order: average fuzzy distance, then the 100%,
                // 95-99%, 85-94%, 75-84% and 50-74% bands, then no match.
                writer.Write(((EditDistanceReport)kvp.Value).AvgFuzzyDist); writer.Write(separator);
                writer.Write(((EditDistanceReport)kvp.Value).TotalNrOfWords100); writer.Write(separator);
                writer.Write(((EditDistanceReport)kvp.Value).TotalNrOfWords99_95); writer.Write(separator);
                writer.Write(((EditDistanceReport)kvp.Value).TotalNrOfWords94_85); writer.Write(separator);
                writer.Write(((EditDistanceReport)kvp.Value).TotalNrOfWords84_75); writer.Write(separator);
                writer.Write(((EditDistanceReport)kvp.Value).TotalNrOfWords74_50); writer.Write(separator);
                writer.Write(((EditDistanceReport)kvp.Value).TotalNrOWordsNoMatch); writer.Write(separator);                

                writer.WriteLine();
            }
        }

        /// <summary>
        /// Writes Levenshtein rows. The language and path share the first cell as "[lang]path",
        /// which is why this header row starts with one empty cell instead of two. Single results
        /// yield the file's own totals, and an older/newer pair yields one row with distances
        /// summed over the report's languages.
        /// </summary>
        private void writeContentForLevenshteinEditDistance(TextWriter writer)
        {
            foreach (var report in this.editDistanceReports)
            {
                // The type test also excludes null, so single results of any other class write
                // nothing in this branch.
                if (report.ReportItem != null && report.ReportItem is EditDistanceFileResults)
                {
                    EditDistanceFileResults tempEditDistanceReportItem = (EditDistanceFileResults)report.ReportItem;
                    writer.Write("[" + tempEditDistanceReportItem.Language + "]" + tempEditDistanceReportItem.DocumentFilePath);
                    writer.Write(separator);
                    writer.Write(tempEditDistanceReportItem.UserName1);
                    writer.Write(separator);
                    writer.Write(tempEditDistanceReportItem.Version1);
                    writer.Write(separator);
                    for (int i = 0; i < 2; i++)
                    {
                        writer.Write(separator);
                    }
                    writer.Write(tempEditDistanceReportItem.UserName2);
                    writer.Write(separator);
                    writer.Write(tempEditDistanceReportItem.Version2);
                    writer.Write(separator);
                    for (int i = 0; i < 2; i++)
                    {
                        writer.Write(separator);
                    }

                    writer.Write(tempEditDistanceReportItem.Total.Segments); writer.Write(separator);
                    writer.Write(tempEditDistanceReportItem.Total.Words); writer.Write(separator);
                    writer.Write(tempEditDistanceReportItem.Total.EditedSegments); writer.Write(separator);
                    writer.Write(tempEditDistanceReportItem.Total.AbsoluteEditDistance); writer.Write(separator);
                    // The normalized distance is averaged per segment; for example, a total of
                    // 12.6 over 42 segments prints 0.300. With zero segments the raw total is
                    // printed instead of dividing. F3 fixes three decimals.
                    double tempEditDistFuzzyValue = tempEditDistanceReportItem.Total.Segments > 0 ? tempEditDistanceReportItem.Total.NormalizedEditDistance / tempEditDistanceReportItem.Total.Segments : tempEditDistanceReportItem.Total.NormalizedEditDistance;
                    writer.Write(tempEditDistFuzzyValue.ToString("F3")); writer.Write(separator);
                   
                    writer.WriteLine();
                }

                // The two distances are summed over every language of the owning report, and lang
                // is left holding the last key enumerated, so with a single language the label is
                // that language.
                if (report.ReportItem1 != null && report.ReportItem2 != null)
                {
                    int diffEditDistVal = 0;
                    double diffEditDistNormalizedValue = 0;
                    string lang = "";
                    foreach(KeyValuePair<string, Object> kvp in report.Report.ReportsByLang)
                    {
                        diffEditDistNormalizedValue = diffEditDistNormalizedValue + (kvp.Value as EditDistanceReport).NormalizedDiffEditDistance;
                        diffEditDistVal = diffEditDistVal + (kvp.Value as EditDistanceReport).DiffEditDistance;
                        lang = kvp.Key;
                    }
                        
                    EditDistanceDiffFileResults olderReport = (EditDistanceDiffFileResults)report.ReportItem1;
                    EditDistanceDiffFileResults newReport = (EditDistanceDiffFileResults)report.ReportItem2;
                    writer.Write("[" + lang + "]" + olderReport.FileName);
                    writer.Write(separator);
                    writer.Write(olderReport.UserName);
                    writer.Write(separator);
                    // A minor version of -1 is shown as the localized current-version text; for
                    // example, major 3 with minor -1 prints "3." followed by that text.
                    writer.Write(olderReport.Major.ToString() + "." + (olderReport.Minor == -1 ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion") : olderReport.Minor.ToString()));
                    writer.Write(separator);
                    for (int i = 0; i < 2; i++)
                    {
                        writer.Write(separator);
                    }
                    writer.Write(newReport.UserName);
                    writer.Write(separator);
                    writer.Write(newReport.Major.ToString() + "." + (newReport.Minor == -1 ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion") : newReport.Minor.ToString()));
                    writer.Write(separator);
                    for (int i = 0; i < 2; i++)
                    {
                        writer.Write(separator);
                    }

                    // Segment, word and edited-segment counts come from the older result, while
                    // both distance values come from the report-level sums computed above.
                    writer.Write(olderReport.Segments); writer.Write(separator);
                    writer.Write(olderReport.Words); writer.Write(separator);
                    writer.Write(olderReport.EditedSegments); writer.Write(separator);
                    writer.Write(diffEditDistVal); writer.Write(separator);
                    writer.Write(diffEditDistNormalizedValue.ToString("F3")); writer.Write(separator);
                    
                    writer.WriteLine();
                }
            }
        }

        private void createFuzzyHeaders(TextWriter writer)
        {
            // The layout is decided by the first item alone. A single result selects the
            // per-document header, and an item without ReportItem, which is a pair, selects the
            // per-language header.
            bool isForAutomatedActions = false;
            if (this.editDistanceReports != null && this.editDistanceReports.Count > 0)
            {
                if (this.editDistanceReports[0].ReportItem != null)
                {
                    isForAutomatedActions = false;
                }
                else
                {
                    isForAutomatedActions = true;
                }
            }
            if (isForAutomatedActions)
            {
                writeFuzzyHeaderForAutomatedAction(writer);
            }
            else
            {
                writeFuzzyHeaderForPOVReport(writer);
            }
        }

        /// <summary>
        /// The first row places Older version over the first user group and Newer version over the
        /// second, then the average-fuzzy label and six band labels, one cell each. The second row
        /// labels only the ten leading cells, so the seven value columns carry labels only in the
        /// first row.
        /// </summary>
        private void writeFuzzyHeaderForAutomatedAction(TextWriter writer)
        { 
            for (int i = 0; i < 2; i++)
            {
                writer.Write(separator);
            }
            writer.Write(headerOlderVersion);
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            writer.Write(headerNewerVersion);
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            writer.Write(RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.AverageFuzzyDistance"));
            writer.Write(separator);
            writer.Write(HeaderCategory100);
            writer.Write(separator);
            writer.Write(HeaderCategory9599);
            writer.Write(separator);
            writer.Write(HeaderCategory8594);
            writer.Write(separator);
            writer.Write(HeaderCategory7584);
            writer.Write(separator);
            writer.Write(HeaderCategory5074);
            writer.Write(separator);
            writer.Write(HeaderCategoryNoMatch);
            writer.Write(separator);
            writer.WriteLine();
            writer.Write(HeaderTargetLang);
            writer.Write(separator);
            writer.Write(HeaderFile);
            writer.Write(separator);
            for (int i = 0; i < 2; i++)
            {
                writer.Write(HeaderUser);
                writer.Write(separator);
                writer.Write(HeaderVersion);
                writer.Write(separator);
                for (int j = 0; j < 2; j++)
                {
                    writer.Write(HeaderReserved + (j + 1).ToString());
                    writer.Write(separator);
                }
            }
            writer.WriteLine();
        }

        /// <summary>
        /// The first row has two empty cells, for target language and file, then Older version and
        /// Newer version, each followed by three empty cells over its four-cell group. Next come
        /// seven band categories of 8 cells. The second row repeats this width with ten descriptive
        /// labels and seven writeNumbersHeader(3) blocks.
        /// </summary>
        private void writeFuzzyHeaderForPOVReport(TextWriter writer)
        { 
            for (int i = 0; i < 2; i++)
            {
                writer.Write(separator);
            }
            writer.Write(headerOlderVersion);
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            writer.Write(headerNewerVersion);
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            
            writeCategoriesHeader(writer, 7, HeaderCategory100, HeaderCategory9599, HeaderCategory8594, HeaderCategory7584, HeaderCategory5074, HeaderCategoryNoMatch, HeaderCategoryTotal);
            writer.WriteLine();
            writer.Write(HeaderTargetLang);
            writer.Write(separator);
            writer.Write(HeaderFile);
            writer.Write(separator);
            for (int i = 0; i < 2; i++)
            {
                writer.Write(HeaderUser);
                writer.Write(separator);
                writer.Write(HeaderVersion);
                writer.Write(separator);
                for (int j = 0; j < 2; j++)
                {
                    writer.Write(HeaderReserved + (j + 1).ToString());
                    writer.Write(separator);
                }
            }
            for (int i = 0; i < 7; i++)
            {
                writeNumbersHeader(writer, 3, null);
            }
            writer.WriteLine();
        }

        private void createLevenshteinHeaders(TextWriter writer)
        {
            // The loop runs once, leaving one empty cell over the combined "[lang]path" File
            // column.
            for (int i = 0; i < 1; i++)
            {
                writer.Write(separator);
            }
            writer.Write(headerOlderVersion);
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            writer.Write(headerNewerVersion);
            writer.Write(separator);
            for (int i = 0; i < 3; i++)
            {
                writer.Write(separator);
            }
            // The Edit distance label sits over the first of the five figures labelled in the
            // second row.
            writer.Write(headerEditDistance);
            writer.Write(separator);
            writer.WriteLine();
            writer.Write(HeaderFile);
            writer.Write(separator);
            for (int i = 0; i < 2; i++)
            {
                writer.Write(HeaderUser);
                writer.Write(separator);
                writer.Write(HeaderVersion);
                writer.Write(separator);
                for (int j = 0; j < 2; j++)
                {
                    writer.Write(HeaderReserved + (j + 1).ToString());
                    writer.Write(separator);
                }
            }
            writer.Write(HeaderSegments);
            writer.Write(separator);
            writer.Write(HeaderWords);
            writer.Write(separator);
            writer.Write(headerEditedSegments);
            writer.Write(separator);
            writer.Write(headerAbsoluteEditDistance);
            writer.Write(separator);
            writer.Write(headerNormalizedEditDistance);
            writer.Write(separator);
            writer.WriteLine();
        }

        //Export reviewer change report
        private void exportReviewerChangeReport(TextWriter writer)
        {
            // Writes one header row, then a row for every item of every result group of every
            // collected report, leaving out items whose editor name is "_total_". These column
            // labels are literal text, not the public header fields, so changing those fields does
            // not affect this layout.
            writeHeader_RevChange(writer, separator);
            foreach (ReviewerChangeReport report in reviewerChangeReports)
            {
                foreach (List<ReviewerChangeReportItem> items in report.ResultGroups.Values)
                {
                    foreach (ReviewerChangeReportItem item in items)
                    {
                        if (item.EditorName != "_total_")
                        {
                            writeItemsRow_RevChange(writer, separator, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static because it needs only the writer and separator. Like every row here, it ends with
        /// a trailing separator before the newline.
        /// </summary>
        private static void writeHeader_RevChange(TextWriter writer, string separator)
        {
            writeRow_RevChange(writer, separator,
                "User name",
                "Target language",
                "Document name",
                "Current role ",
                "Edited segments",
                "Intact segments",
                "Edited words",
                "Inserted words",
                "Deleted words",
                "Inserted chars",
                "Deleted chars",
                "Change extent - Segments",
                "Change extent - Words",
                "Change extent - Chars");
            writer.Write(Environment.NewLine);
        }

        /// <summary>
        /// The language cell shows the localized list of assigned languages for aggregated items,
        /// otherwise the document's target language, or empty when there is no DocumentInfo.
        /// Fractions are scaled by 100 and formatted with two decimals in the current UI culture,
        /// so 0.1234 becomes "12.34%".
        /// </summary>
        private static void writeItemsRow_RevChange(TextWriter writer, string separator, ReviewerChangeReportItem report)
        {
            writeRow_RevChange(writer, separator,
                report.EditorName,
                report.HasAggregatedLanguageValues ? report.LocalizedAssignedTargetLanguages : (report.DocumentInfo?.TargetLang ?? string.Empty),
                report.DocumentInfo?.DocumentName ?? string.Empty,
                getRole_RevChange(report.EditorName, report.DocumentInfo),
                report.EditedSegments.ToString(),
                report.IntactSegments.ToString(),
                report.EditedWords.ToString(),
                report.InsertedWords.ToString(),
                report.DeletedWords.ToString(),
                report.InsertedChars.ToString(),
                report.DeletedChars.ToString(),
                (report.ChangedSegmentPercent * 100f).ToString("F2", CultureInfo.CurrentUICulture) + "%",
                (report.ChangedWordPercent * 100f).ToString("F2", CultureInfo.CurrentUICulture) + "%",
                (report.ChangedCharPercent * 100f).ToString("F2", CultureInfo.CurrentUICulture) + "%");
            writer.Write(Environment.NewLine);
        }

        /// <summary>
        /// Appends, each followed by a space, the localized label of every role whose name equals
        /// editorName, using ordinal case-sensitive comparison, so one person can get several
        /// labels, such as translator then reviewer 1. Null info or no match returns an empty
        /// string; first records whether any role matched.
        /// </summary>
        private static string getRole_RevChange(string editorName, ReportDocumentMetaInfo info)
        {
            bool first = false;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string stringPrefix = "ReviewerChangeReport.";

            if (info != null)
            {
                if (editorName == info.TranslatorName)
                {
                    sb.Append(RentaZoResourceManager.Instance.GetTrickyString(stringPrefix + "Translator") + " ");
                    first = true;
                }
                if (editorName == info.Reviewer1Name)
                {
                    sb.Append(RentaZoResourceManager.Instance.GetTrickyString(stringPrefix + "Reviewer1") + " ");
                    first = true;
                }
                if (editorName == info.Reviewer2Name)
                {
                    sb.Append(RentaZoResourceManager.Instance.GetTrickyString(stringPrefix + "Reviewer2") + " ");
                    first = true;
                }
            }

            if (!first)
            {
                return string.Empty;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes every column followed by the separator, the last one included; a null entry
        /// leaves an empty cell.
        /// </summary>
        private static void writeRow_RevChange(TextWriter writer, string separator, params string[] columns)
        {
            foreach (string text in columns)
            {
                writer.Write(text);
                writer.Write(separator);
            }
        }

        //Export ChangeTrackReport
        private void exportChangeTrackReport(TextWriter writer)
        {
            // The number of files decides the output. None writes a localized empty-report
            // message, one writes that file's content as is, and several replace the output file
            // with a zip of html files.
            Dictionary<string, string> reportFiles = GetReportFilesFromChangeTrackReport();

            int numberOfReports = reportFiles.Count;
            if (numberOfReports == 0)
            {
                writer.Write(RentaZoResourceManager.Instance.GetString("Project.Reports.ChangeTrackReport.EmptyReport"));
            }
            else if (numberOfReports == 1)
            {
                // we have a single file (one target language selected or all together), finish normally
                writer.Write(reportFiles.Values.First());
            }
            else
            {
                // we have several (distinct) files so we create a ZIP container with the individual reports in it

                // close current writer
                StreamWriter sw = writer as StreamWriter;
                // Requires the writer to be a StreamWriter whose BaseStream is a FileStream,
                // because the zip must reuse the path of the open file; Export(string) provides
                // such a writer.
                string fullPath = ((FileStream)sw.BaseStream).Name;
                // The text writer is closed before the zip is written to the same path, so the
                // caller's writer cannot be used again after this branch.
                writer.Close();

                // create new Zip file from current report
                CreateZipFromChangeTrackReportFiles(reportFiles, fullPath);
            }

        }

        private Dictionary<string, string> GetReportFilesFromChangeTrackReport()
        {
            // Requires a constructor that stored originalReport or originalReports. It reads the
            // whole ChangeTrackReports object, not the changeTrackReports list.
            ChangeTrackReports report = (ChangeTrackReports)(originalReport ?? originalReports.First());
            // The first language's result is read even when ReportFiles is already set, so
            // ReportsByLang needs at least one entry.
            ChangeTrackReportResult result = report.ReportsByLang.Values.Cast<ChangeTrackReport>().First().Result;
            // ReportFiles is preferred. Otherwise names and contents are paired by position, with
            // Zip stopping at the shorter list, and ToDictionary throws on a repeated name. A
            // missing names list leaves reportFiles null, which becomes an empty map below.
            Dictionary<string, string> reportFiles = report.ReportFiles ?? result.ReportFileNames?.Zip(result.ReportFiles, (k, v) => new { k, v })?.ToDictionary(x => x.k, x => x.v);
            if (reportFiles == null)
            {
                reportFiles = new Dictionary<string, string>();
            }
            return reportFiles;
        }

        private void CreateZipFromChangeTrackReportFiles(Dictionary<string, string> reportFiles, string fullPath)
        {
            string tempFolder;

            // The temporary folder lives only for this using scope, and all html files and the zip
            // call happen inside it.
            using (TempPathHelper.GetTempFolderForScope(out tempFolder))
            {
                foreach (var item in reportFiles)
                {
                    var lang = item.Key;
                    var reportHtml = item.Value;

                    DateTime reportDate = (originalReport ?? originalReports.First()).Info.Created;
                    // Names are the project name and key run together, then an underscore and the
                    // creation time as yyyy-MM-dd-HH-mm; for example, "P1" and "de" give "P1de_"
                    // plus that timestamp and ".html". All entries share one timestamp, so
                    // distinct keys keep the names distinct.
                    string fileName = Path.Combine(tempFolder, string.Format("{0}{1}_{2:yyyy-MM-dd-HH-mm}.html", parentServerProjectName, lang, reportDate));
                    using (StreamWriter sw = new StreamWriter(fileName, false))
                    {
                        sw.Write(reportHtml); // Write file content    
                    }

                }

                // create ZIP container with zip utils in rentaZo   
                ZipHelper.ZipFolderContent(tempFolder, fullPath);
            }
        }

        /// <summary>
        /// Call before Export; the value is used only as the prefix of html file names in a
        /// change-track zip.
        /// </summary>
        public void SetParentServerProjectName(string ServerProjectName)
        {
            parentServerProjectName = ServerProjectName;
        }

        /// <summary>
        /// Lets a caller learn before exporting whether Export will produce a zip, using the same
        /// file lookup as the export itself.
        /// </summary>
        public bool CheckMultipleCtReportFiles()
        {
            return GetReportFilesFromChangeTrackReport().Count > 1;
        }

        public List<ChangeTrackReport> GetChangeTrackReport()
        {
            // Returns the internal list itself, so changes made by the caller also change what
            // this exporter holds.
            return changeTrackReports;
        }

        //LqaStatisticsOverview
        private void ExportLqaStatisticsOverviewReport(TextWriter writer)
        {
            // The LQA report fields are set only by the multi-report constructor; the configured
            // separator is passed through to the LQA exporter.
            LQAStatisticOverviewExporter.ExportToCSV(lqaStatisticsOverviewReport, writer, this.separator);
        }

        //LqaStatistics
        private void ExportLqaStatisticsReport(TextWriter writer)
        {
            // Same hand-off for the LQA statistics report, passing the configured separator.
            LQAStatisticsExporter.ExportToCSV(lqaStatisticsReport, writer, this.separator);
        }
        //LqaErrorList
        private void ExportLqaErrorListReport(TextWriter writer)
        {
            // Same hand-off for the LQA error list, passing the configured separator.
            LQAErrorListExporter.ExportToCSV(lqaErrorListReport, writer, this.separator);
        }

        #region Helper classes
        /// <summary>
        /// Pairs a document row with the Report it came from, so rows from different reports keep
        /// their own creation date.
        /// </summary>
        private class ProgressReportExportItem
        {
            public Report Report;
            public ProgressReportItem ReportItem;
        }

        private class AnalysisReportExportItem
        {
            public Report Report;
            public AnalysisReportItem ReportItem;
        }

        /// <summary>
        /// TargetLang is filled only by the multi-report constructor and is the key that language
        /// splitting groups on.
        /// </summary>
        private class PostTranReportExportItem
        {
            public Report Report;
            public PostTransAnalysisReportForUser ReportItem;
            public string TargetLang;
        }

        private class EditingTimeReportExportItem
        {
            public Report Report;
            public EditingTimeFileResult ReportItem;
        }

        /// <summary>
        /// ReportItem holds a single-document result; ReportItem1 and ReportItem2 hold an
        /// older/newer pair. The constructors set one form or the other, never both, and the
        /// edit-distance writers branch on which is present.
        /// </summary>
        private class EditDistanceReportExportItem
        {
            public Report Report;
            public IEditDistanceFileResults ReportItem;
            public IEditDistanceFileResults ReportItem1;
            public IEditDistanceFileResults ReportItem2;
        }
        #endregion
    }
}
