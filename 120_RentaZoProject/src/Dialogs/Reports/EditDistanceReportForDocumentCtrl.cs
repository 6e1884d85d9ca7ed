/*
 * Renders the edit distance report for one document as HTML. EmitHtml fills the shared snippetVars
 * with the note and the settings labels, then picks the Levenshtein or fuzzy template by
 * DistanceMeasurement. When the template asks for the documents sub-part, the report entries for
 * the chosen document GUID become table rows in one of two layouts: one entry gives its own
 * totals, while several entries become version rows compared through report-wide figures. The
 * attribute hook hides the comment block when there is no note. The same DistanceMeasurement == 1
 * test drives both the template choice and the row builder, so headers and rows stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Bridarix.Utils.WebTools;

using RentaZo.Controls;
using RentaZo.Project.POVReports;
using RentaZo.Common;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Dialogs.Reports
{
    internal class EditDistanceReportForDocumentCtrl : HtmlControl
    {
        /// <summary>
        /// Supplies the note for the comment cell and the CreationMethod that decides whether the
        /// single-entry Levenshtein table lists sub-results.
        /// </summary>
        private readonly ReportInfo reportInfo;
        /// <summary>
        /// Holds the per-document entries in ByDocument plus the report-wide aggregates (diff
        /// distances, fuzzy band totals, compared segments) printed in the comparison rows.
        /// </summary>
        private readonly POVReports.EditDistanceReport report;
        /// <summary>
        /// Only ByDocument entries whose DocumentGuid equals this value are rendered.
        /// </summary>
        private readonly Guid documentGuid;
        /// <summary>
        /// Read for VersionsToUse, WordCountMode and DistanceMeasurement; DistanceMeasurement 1
        /// means Levenshtein and any other value means fuzzy.
        /// </summary>
        private readonly ReportSettings settings;

        public EditDistanceReportForDocumentCtrl(ReportInfo reportInfo, POVReports.EditDistanceReport report, Guid documentGuid, ReportSettings settings)
            : base(string.Empty)
        {           
            this.reportInfo = reportInfo;
            this.report = report;
            this.documentGuid = documentGuid;
            this.settings = settings;

        }

        protected override string EmitHtml()
        {
            // A null note becomes empty; the renderer escapes the plain-text note when it inserts
            // it, so the comment cell never receives raw markup.
            snippetVars["editdistance-reportInfo-comment"] = this.reportInfo.Note ?? string.Empty;

            // VersionsToUse is cast to the enum without checks; a value that matches no case
            // leaves versionString empty, so the versions cell renders blank.
            var versionToUse = (EditDistanceVersionsToCompare)settings.VersionsToUse;
            var versionString = string.Empty;
            switch (versionToUse)
            {
                case EditDistanceVersionsToCompare.InsertedMatchesVSCurrentText:
                    versionString = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.InsertedMatches") + "-" +
                    RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentTranslation");
                    break;
                case EditDistanceVersionsToCompare.LastDeliveryVSCurrentText:
                    versionString = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.LastDelivery") + "-" +
                    RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentTranslation");
                    break;
                case EditDistanceVersionsToCompare.Reviewer1VSReviewer2:
                    versionString = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer1") + "-" +
                    RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer2"); 
                    break;
                case EditDistanceVersionsToCompare.TranslatorVSReviewer1:
                    versionString = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Translator") + " - " +
                    RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer1"); 
                    break;
                case EditDistanceVersionsToCompare.TranslatorVSReviewer2:
                    versionString = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Translator") + " - " +
                    RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer2");
                    break;
            }

            snippetVars["editdistance-reportSettings-versions"] = versionString;
            // WordCountMode 1 yields the fixed literal label, and any other mode yields the
            // localized alternative word count label.
            snippetVars["editdistance-reportSettings-wordCounts"] = settings.WordCountMode == 1 ? "rentaZo" : RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.TradosLikeWordCounts");
            snippetVars["editdistance-reportSettings-distanceMeasurement"] = settings.DistanceMeasurement == 1 ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementLevenshtein") : RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementFuzzy");

            // The template chosen here must agree with the rows built in
            // emitEditDistanceDocuments, which repeats the same test; fuzzy rows are ten cells
            // wide and Levenshtein rows six.
            if (settings.DistanceMeasurement != 1)
            {
                return this.GetSnippet("pov_reports_editdistance_fuzzy");
            }
            else
            {
                return this.GetSnippet("pov_reports_editdistance");
            }
        }

        /// <summary>
        /// Resolves named sub-parts for the template; only editDistanceDocuments is handled here
        /// and every other name goes to the base class.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "editDistanceDocuments")
            {
                return emitEditDistanceDocuments();
            }

            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Attribute hook: reportInfo-commentIsHidden yields the inline style that hides the
        /// comment block, and other names fall through to the base class.
        /// </summary>
        protected override string EmitAttSnippet(string subPartName)
        {
            if (subPartName == "reportInfo-commentIsHidden")
            {
                return this.emitReportCommentIsHidden();
            }            

            return base.EmitAttSnippet(subPartName);
        }

        private string emitEditDistanceDocuments()
        {
            // Where is deferred, so every Count(), First() and foreach in the row builders re-runs
            // this filter over ByDocument. One match gives a single-result table, and more matches
            // give version rows to compare.
            var files = report.ByDocument.Where(d => d.DocumentGuid.Equals(documentGuid));

            if (settings.DistanceMeasurement == 1)
            {
                return emitLevenshteinEditDistanceStat(files);
            }
            else
            {
                return emitFuzzyEditDistanceStat(files);
            }
        }

        /// <summary>
        /// In the fuzzy layout, a single entry must be a FuzzyEditDistanceFileResults and gives one
        /// row of its own totals. Two entries must be EditDistanceDiffFileResults and give two
        /// version rows plus a summary row of report-wide fuzzy figures. A wrong type makes the
        /// cast throw, and any other count yields an empty string.
        /// </summary>
        private string emitFuzzyEditDistanceStat(IEnumerable<IEditDistanceFileResults> files)
        {
            var html = new StringBuilder();
            if (files.Count() == 1)
            {
                var i = 0;
                foreach (var file in files)
                {
                    var file2 = (FuzzyEditDistanceFileResults)file;
                    // Row classes alternate starting at data2: i=0 gives data2 and i=1 gives
                    // data1.
                    html.AppendLine("<tr class=" + (i % 2 == 1 ? "\"data1 defaultchart\"" : "\"data2 defaultchart\"") + ">");
                    ++i;
                    html.AppendLine(string.Format("<td  class=\"left\"><b>{0}</b></td>", encodeText(file2.FileName)));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotalSegments()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotalWords()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetAverageFuzzyDistance()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotal100()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotal95_99()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotal85_94()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotal75_84()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotal50_74()));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.GetTotalNoMatch()));
                    html.AppendLine("</tr>");
                }

            }
            else if (files.Count() == 2)
            {
                var i = 0;
                // After the loop this holds the Words of the last enumerated entry, which the
                // summary row prints as its word count.
                var wordsCount1 = 0;
                foreach (var file in files)
                {
                    var file2 = (EditDistanceDiffFileResults)file;
                    html.AppendLine("<tr class=" + (i % 2 == 1 ? "\"data1 defaultchart\"" : "\"data2 defaultchart\"") + ">");
                    ++i;
                    // Major -1 marks the current version, whose cell shows only a localized label.
                    // Otherwise the cell shows Major.Minor (Major 2 and Minor 3 print as 2.3),
                    // then the escaped origin and comment on separate lines.
                    if (file2.Major != -1)
                    {
                        html.AppendLine(string.Format("<td  class=\"left\"><b>{0} {1}.{2}</b><br/>{3}<br/>{4}</td>",
                          RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Version"), file2.Major, file2.Minor, encodeText(file2.Origin), encodeText(file2.Comment)));
                    }
                    else
                    {
                        html.AppendLine(string.Format("<td  class=\"left\"><b>{0}</b></td>",
                          RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.CurrentVersion")));
                    }
                    html.AppendLine(string.Format("<td>{0}</td>", file2.Segments));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.Words));
                    // Seven empty cells pad the version row to the ten columns of the fuzzy table:
                    // name, segments, words, average distance and six match bands. This layout
                    // prints the band figures only in the summary row.
                    for (var j = 0; j < 7; j++)
                    {
                        html.AppendLine("<td></td>");
                    }

                    html.AppendLine("</tr>");
                    wordsCount1 = file2.Words;
                }

                // i is 2 after both version rows, so the summary row takes data2.
                html.AppendLine("<tr class=" + (i % 2 == 1 ? "\"data1 defaultchart\"" : "\"data2 defaultchart\"") + ">");
                html.AppendLine(string.Format("<td  class=\"left\"><b>{0}</b></td>", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.FuzzyEditDistance")));//Editdistance
                // Segments come from report.ComparedSegments rather than from either entry. The
                // average below is printed with two decimals and a percent sign, so 12.345 shows
                // as 12.35%.
                html.AppendLine(string.Format("<td>{0}</td>", report.ComparedSegments)); //segments
                html.AppendLine(string.Format("<td>{0}</td>", wordsCount1)); //words
                html.AppendLine(string.Format("<td>{0:F2}%</td>", report.AvgFuzzyDist));
                html.AppendLine(string.Format("<td>{0}</td>", report.TotalNrOfWords100));
                html.AppendLine(string.Format("<td>{0}</td>", report.TotalNrOfWords99_95));
                html.AppendLine(string.Format("<td>{0}</td>", report.TotalNrOfWords94_85));
                html.AppendLine(string.Format("<td>{0}</td>", report.TotalNrOfWords84_75));
                html.AppendLine(string.Format("<td>{0}</td>", report.TotalNrOfWords74_50));
                html.AppendLine(string.Format("<td>{0}</td>", report.TotalNrOWordsNoMatch));
                html.AppendLine("</tr>");
            }

            return html.ToString();
        }

        /// <summary>
        /// In the Levenshtein layout, a single entry is read with as, so a type other than
        /// EditDistanceFileResults renders nothing. Any other count, including zero, goes to the
        /// comparison branch, whose entries must be EditDistanceDiffFileResults or the cast throws.
        /// </summary>
        private string emitLevenshteinEditDistanceStat(IEnumerable<IEditDistanceFileResults> files)
        {
            var html = new StringBuilder();
            if (files.Count() == 1)
            {
                var file = files.First() as EditDistanceFileResults;
                if (file != null)
                {
                    // Bold total row built from file.Total, with both distances shown to two
                    // decimals.
                    html.AppendLine("<tr class=\"data2 cat-all\">");
                    html.AppendLine(string.Format("<td  class=\"left\"><b>{0}</b></td>", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Total")));
                    html.AppendLine(string.Format("<td><b>{0}</b></td>", file.Total.Segments));
                    html.AppendLine(string.Format("<td><b>{0}</b></td>", file.Total.Words));
                    html.AppendLine(string.Format("<td><b>{0}</b></td>", file.Total.EditedSegments));
                    html.AppendLine(string.Format("<td><b>{0:F2}</b></td>", file.Total.AbsoluteEditDistance));
                    html.AppendLine(string.Format("<td><b>{0:F2}</b></td>", file.Total.NormalizedEditDistance));
                    // Sub-result rows are listed unless the report was created from documents
                    // selected in project resources. In that case a single row repeats the file's
                    // totals under its name.
                    if (reportInfo.CreationMethod != ReportCreationMethod.DocumentsSelectedInProjectResources)
                    {
                        for (var i = 0; i < file.Results.Count; i++)
                        {
                            var subresults = file.Results[i];
                            // i % 2 + 1 alternates the classes data1, data2, data1, starting with
                            // data1 for i=0.
                            html.AppendLine(string.Format("<tr class=\"data{0} defaultchart\">", i % 2 + 1));
                            html.AppendLine(string.Format("<td  class=\"left\">{0}</td>", encodeText(subresults.Name)));
                            html.AppendLine(string.Format("<td>{0}</td>", subresults.Segments));
                            html.AppendLine(string.Format("<td>{0}</td>", subresults.Words));
                            html.AppendLine(string.Format("<td>{0}</td>", subresults.EditedSegments));
                            html.AppendLine(string.Format("<td>{0:F2}</td>", subresults.AbsoluteEditDistance));
                            html.AppendLine(string.Format("<td>{0:F2}</td>", subresults.NormalizedEditDistance));
                            html.AppendLine("</tr>");
                        }
                    }
                    else
                    {
                        html.AppendLine(string.Format("<tr class=\"data{0} defaultchart\">", 1));
                        html.AppendLine(string.Format("<td  class=\"left\">{0}</td>", encodeText(file.FileName)));
                        html.AppendLine(string.Format("<td>{0}</td>", file.Total.Segments));
                        html.AppendLine(string.Format("<td>{0}</td>", file.Total.Words));
                        html.AppendLine(string.Format("<td>{0}</td>", file.Total.EditedSegments));
                        html.AppendLine(string.Format("<td>{0:F2}</td>", file.Total.AbsoluteEditDistance));
                        html.AppendLine(string.Format("<td>{0:F2}</td>", file.Total.NormalizedEditDistance));
                        html.AppendLine("</tr>");
                    }
                }
            }
            else
            {
                // Only the first version row carries the two report-wide diff distance cells, with
                // rowspan 2 so they also cover the next row. The flag then drops them from later
                // rows so the columns line up.
                var diffed = true;
                foreach (var file in files)
                {
                    var file2 = (EditDistanceDiffFileResults)file;
                    html.AppendLine("<tr class=\"data1 defaultchart\">");
                    // Same version label as in the fuzzy layout: Major -1 shows the
                    // current-version label.
                    if (file2.Major != -1)
                    {
                        html.AppendLine(string.Format("<td  class=\"left\"><b>{0} {1}.{2}</b><br/>{3}<br/>{4}</td>",
                          RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Version"), file2.Major, file2.Minor, encodeText(file2.Origin), encodeText(file2.Comment)));
                    }
                    else
                    {
                        html.AppendLine(string.Format("<td  class=\"left\"><b>{0}</b></td>",
                          RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.CurrentVersion")));
                    }
                    html.AppendLine(string.Format("<td>{0}</td>", file2.Segments));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.Words));
                    html.AppendLine(string.Format("<td>{0}</td>", file2.EditedSegments));
                    if (diffed)
                    {
                        // These figures come from the report as a whole, not from file2, which is
                        // why they are emitted once for the pair.
                        html.AppendLine(string.Format("<td rowspan=\"2\">{0:F2}</td>", report.DiffEditDistance));
                        html.AppendLine(string.Format("<td rowspan=\"2\">{0:F2}</td>", report.NormalizedDiffEditDistance));
                        diffed = false;
                    }
                    html.AppendLine("</tr>");
                }
            }

            return html.ToString();
        }

        /// <summary>
        /// Turns any value into text, empty for null, and HTML-escapes it. The free-text values
        /// written into the cells (file names, version origin and comment, sub-result names) pass
        /// through here, while numbers are written as formatted.
        /// </summary>
        private static string encodeText(object value)
        {
            return HTMLEncodingHelper.EscapeHtml(Convert.ToString(value) ?? string.Empty);
        }

        /// <summary>
        /// Pairs with the empty-string note set in EmitHtml. A null or empty note returns an inline
        /// style that hides the comment block; any text returns nothing, so the block stays
        /// visible.
        /// </summary>
        private string emitReportCommentIsHidden()
        {
            if (string.IsNullOrEmpty(this.reportInfo.Note))
            {
                return "display:none;";
            }

            return string.Empty;
        }


    }
}
