/*
 * Renders a report as HTML onto a TextWriter, choosing a path by the report's type. The analysis
 * types go through ProcessByLanguages, which writes either one aggregated page or a ZIP of one
 * page per target language, depending on the target-language options. Progress, reviewer-change
 * and edit-distance reports put builder output into the embedded template in place of its body
 * marker. Change-track reports write ready-made HTML strings, and zip them when there is more than
 * one. The LQA types are handed to their own exporters. A report type that matches no branch
 * writes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.Project.POVReports;
using RentaZo.Project.ProjectOperations;
using RentaZo.Project.Reports.Lqa;
using RentaZo.Project.Reports.Lqa.ErrorList;

namespace RentaZo.Project.Reports
{
    public class HtmlReportExporter : IReportExporter
    {
        /// <summary>
        /// Manifest resource name of the HTML template that holds bodyPlaceholder. It is looked up
        /// in the assembly of the runtime type.
        /// </summary>
        private const string resourceLocation = "RentaZo.Project.Reports.ReportTemplate.html";
        /// <summary>
        /// string.Replace swaps every occurrence of this marker in the template for the generated
        /// body.
        /// </summary>
        private const string bodyPlaceholder = "##body##";
        private readonly Report report;
        private readonly string serverProjectName;
        private readonly bool isSourceLangCCJK;
        private readonly WeightConfig projectWeightConfig;
        private readonly TargetLanguageOptions targetLanguageOptions;

        public HtmlReportExporter(Report report, string serverProjectName, bool isSourceLangCCJK, WeightConfig projectWeightConfig, TargetLanguageOptions targetLanguageOptions)
        {
            this.report = report;
            this.serverProjectName = serverProjectName;
            this.isSourceLangCCJK = isSourceLangCCJK;
            this.projectWeightConfig = projectWeightConfig;
            this.targetLanguageOptions = targetLanguageOptions;
        }

        /// <summary>
        /// One HtmlReportBuilder is created per call and shared by every page produced in it,
        /// including each language page in the per-language ZIP case.
        /// </summary>
        public virtual void Export(TextWriter writer)
        {
            HtmlReportBuilder reportBuilder = new HtmlReportBuilder();
            // Used as the aggregation set for the types that are not split by language, and as the
            // starting list that ProcessByLanguages filters.
            List<string> allLanguages = report.Info.Languages.ToList();

            if (report.Info.ReportType == ReportType.Analysis)
            {
                ProcessByLanguages((AnalysisReports)report, writer, ReportType.Analysis, allLanguages, (rep, langs) =>
                    GenerateAnalysisHtml(reportBuilder, rep, langs)
                );
            }
            else if (report.Info.ReportType == ReportType.AnalysisWithMT)
            {
                // The only difference from the plain analysis path is includeMachineTranslated:
                // true, passed through to EmitAnalysisReport.
                ProcessByLanguages((AnalysisWithMT.AnalysisWithMTReports)report, writer, ReportType.AnalysisWithMT, allLanguages, (rep, langs) =>
                    GenerateAnalysisHtml(reportBuilder, rep, langs, includeMachineTranslated: true)
                );
            }
            else if (report.Info.ReportType == ReportType.PostTransAnalysis)
            {
                ProcessByLanguages((PostTransAnalysisReports)report, writer, ReportType.PostTransAnalysis, allLanguages, (rep, langs) =>
                    GeneratePostTransAnalysisHtml(reportBuilder, rep, langs)
                );
            }
            else if (report.Info.ReportType == ReportType.Progress)
            {
                ProgressReports progressReport = (ProgressReports)report;
                // Progress is always aggregated over every language in the report and counted in
                // words; targetLanguageOptions are ignored here.
                writer.Write(GetHtmlTemplate().Replace(bodyPlaceholder, reportBuilder.EmitProgressReport(
                    progressReport.Info, progressReport.Settings, (ProgressReport)progressReport.CreateAggregated(allLanguages), ReportCalculationMode.Words, this.isSourceLangCCJK)
                ));
            }
            else if (report.Info.ReportType == ReportType.ReviewerChange)
            {
                ReviewerChangeReports reviewerChangeReport = (ReviewerChangeReports)report;
                writer.Write(GetHtmlTemplate().Replace(bodyPlaceholder, reportBuilder.EmitReviewerChangeReport(
                    (ReviewerChangeReport)reviewerChangeReport.CreateAggregated(allLanguages), reviewerChangeReport.Info, ReportCalculationMode.Words,
                    reviewerChangeReport.Settings, new Dictionary<string, object>())
                ));
            }
            else if (report.Info.ReportType == ReportType.LevenshteinEditDistance || report.Info.ReportType == ReportType.FuzzyEditDistance)
            {
                EditDistanceReports editDistanceReport = (EditDistanceReports)report;
                // The whole report group goes to the builder without aggregation, with null as the
                // second argument.
                writer.Write(GetHtmlTemplate().Replace(bodyPlaceholder, reportBuilder.EmitEditDistanceReport(editDistanceReport, null, ReportCalculationMode.Words, this.isSourceLangCCJK)));
            }
            else if (report.Info.ReportType == ReportType.ChangeTrack)
            {
                ChangeTrackReports changeTrackReport = (ChangeTrackReports)report;
                // Each entry maps a name part to finished HTML. When ReportFiles is null, the
                // entries come from GetReportFilesFromOldReport instead.
                var reportFiles = changeTrackReport.ReportFiles ?? changeTrackReport.GetReportFilesFromOldReport();
                if (reportFiles.Count == 0)
                {
                    writer.Write(RentaZoResourceManager.Instance.GetString("Project.Reports.ChangeTrackReport.EmptyReport"));
                }
                else if (reportFiles.Count == 1)
                {
                    // With a single entry no ZIP is made; its HTML is written to the writer as it
                    // is.
                    writer.Write(reportFiles.Values.First()); // output the one and only report, not as ZIP
                }
                else
                {
                    // With several entries, the writer has to be a StreamWriter over a FileStream.
                    // Its file path is read first, and then the writer is closed so the ZIP can be
                    // written to that same path.
                    StreamWriter sw = writer as StreamWriter;
                    string zipFilePath = ((FileStream)sw.BaseStream).Name;
                    writer.Close();
                    // Each entry is written to its own file in a scoped temp folder, which is
                    // released when the using block ends, after zipping.
                    using (TempPathHelper.GetTempFolderForScope(out string tempPath))
                    {
                        foreach (KeyValuePair<string, string> pair in reportFiles)
                        {
                            string key = pair.Key;
                            string val = pair.Value;

                            DateTime reportCreationUtc = changeTrackReport.Info.Created;
                            // Every file shares the project name prefix and the creation time
                            // formatted as yyyy-MM-dd-HH-mm, so only the key tells the names
                            // apart. Because the StreamWriter overwrites rather than appends, two
                            // keys that give the same name leave only the last file.
                            string filePath = Path.Combine(tempPath, $"{serverProjectName}{key}_{reportCreationUtc:yyyy-MM-dd-HH-mm}.html");

                            using (sw = new StreamWriter(filePath, false))
                            {
                                sw.Write(val);
                            }
                        }
                        // The temp folder's contents become the ZIP at the path the original
                        // writer pointed to.
                        Utils.Zip.ZipHelper.ZipFolderContent(tempPath, zipFilePath);
                    }
                }
            }
            else if (report.Info.ReportType == ReportType.LqaStatisticsOverview)
            {
                // The three LQA types skip the HTML template and write directly through their
                // dedicated exporters.
                LQAStatisticOverviewExporter.ExportToHTML((LqaStatisticsOverviewReport)report, writer);
            }
            else if (report.Info.ReportType == ReportType.LqaStatistics)
            {
                LQAStatisticsExporter.ExportToHTML((LqaStatisticsReport)report, writer);
            }
            else if (report.Info.ReportType == ReportType.LqaErrorList)
            {
                LQAErrorListExporter.ExportToHTML((LqaErrorListReport)report, writer);
            }
        }

        /// <summary>
        /// If the mode is AllInOne, one page aggregates allLanguages, whatever the selection.
        /// Otherwise, if the filtered list has zero or one entries, one page aggregates just that
        /// list, which may be empty. For example, with de and fr selected, two pages named with the
        /// type's prefix plus _de.html and _fr.html are packed into a ZIP.
        /// </summary>
        private void ProcessByLanguages<TReport>(TReport report, TextWriter writer, ReportType reportType, List<string> allLanguages, Func<TReport, List<string>, string> htmlGenerator) where TReport : Report
        {
            List<string> targetLanguagesToProcess = this.GetTargetLanguagesToProcess(allLanguages);

            if (this.targetLanguageOptions.TargetLanguageMode == TargetLanguageMode.AllInOne || targetLanguagesToProcess.Count <= 1)
            {
                List<string> languagesToAggregate = this.targetLanguageOptions.TargetLanguageMode == TargetLanguageMode.AllInOne ? allLanguages : targetLanguagesToProcess;
                string combinedHtml = htmlGenerator(report, languagesToAggregate);
                writer.Write(combinedHtml);
            }
            else
            {
                Dictionary<string, string> languageHtmlFiles = new Dictionary<string, string>();

                foreach (string targetLang in targetLanguagesToProcess)
                {
                    string languageHtml = htmlGenerator(report, new List<string> { targetLang });
                    string fileName = $"{reportType.GetFilePrefixForExport()}_{targetLang}.html";
                    // Dictionary.Add throws if two languages give the same file name.
                    languageHtmlFiles.Add(fileName, languageHtml);
                }

                // The ZIP package is written through the same writer the single-page case would
                // use.
                ReportExportUtils.CreateZipPackage(writer, languageHtmlFiles);
            }
        }

        /// <summary>
        /// Reads the embedded template each time it is called and returns a new string, so every
        /// Replace works on its own copy.
        /// </summary>
        private string GetHtmlTemplate()
        {
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            using (Stream stream = assembly.GetManifestResourceStream(resourceLocation))
            using (StreamReader sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Only SelectedSeparate filters the list. A null or empty selection gives an empty list.
        /// Otherwise the result is the intersection, which keeps the order of the available
        /// languages and drops duplicates and unknown codes. Any other mode returns the input list
        /// instance unchanged.
        /// </summary>
        private List<string> GetTargetLanguagesToProcess(List<string> availableLanguages)
        {
            if (this.targetLanguageOptions.TargetLanguageMode == TargetLanguageMode.SelectedSeparate)
            {
                if (this.targetLanguageOptions.TargetLanguages == null || !this.targetLanguageOptions.TargetLanguages.Any())
                {
                    return new List<string>();
                }
                return availableLanguages.Intersect(this.targetLanguageOptions.TargetLanguages).ToList();
            }

            return availableLanguages;
        }

        private string GenerateAnalysisHtml(HtmlReportBuilder builder, AnalysisReports reportGroup, List<string> languagesToAggregate, bool includeMachineTranslated = false)
        {
            // Only the Summary row of the aggregated report goes to the builder.
            AnalysisReportItem analysisRow = ((AnalysisReport) reportGroup.CreateAggregated(languagesToAggregate)).Summary;
            return GetHtmlTemplate().Replace(bodyPlaceholder, builder.EmitAnalysisReport(reportGroup.Info, reportGroup.Settings, analysisRow, ReportCalculationMode.Words, this.isSourceLangCCJK, this.projectWeightConfig, includeMachineTranslated));
        }

        private string GeneratePostTransAnalysisHtml(HtmlReportBuilder builder, PostTransAnalysisReports reportGroup, List<string> languagesToAggregate)
        {
            PostTransAnalysisReport postTransAnalysisReports = (PostTransAnalysisReport)reportGroup.CreateAggregated(languagesToAggregate);
            return GetHtmlTemplate().Replace(bodyPlaceholder, builder.EmitPostTransAnalysisReport(reportGroup.Info, reportGroup.Settings, postTransAnalysisReports, ReportCalculationMode.Words, this.isSourceLangCCJK));
        }
    }
}
