/*
 * Exports an edit-distance report as a separator-delimited text table with one header row and one
 * row per document. Export(TextWriter) picks the Levenshtein or fuzzy layout from the report
 * settings. Both layouts share WriteHeader and WriteContent, which walk the languages in sorted
 * order and the documents of each, and differ only in their per-document cell writers. The writer
 * is held in a field between calls, so the private helpers work only while Export runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Project.POVReports;
using DistanceMeasurement = RentaZo.CoreStructures.Statistics.DistanceMeasurementModes;

namespace RentaZo.Project.Reports
{
    public class DetailedEditDistanceReportExporter : IReportExporter
    {
        private const string FileColumnHeader = @"File";
        private readonly string separator;
        private readonly EditDistanceReports report;

        private TextWriter writer;

        /// <summary>
        /// Ten status groups. Each row holds one block of cells per group, in this order, and each
        /// block has as many cells as the chosen measure header.
        /// </summary>
        private readonly IReadOnlyCollection<string> StatusHeader =
            new[] { @"Total", @"X-Translated", @"101%", @"100%", @"95-99%", @"85-94%", @"75-84%", @"50-74%", @"Machine translated", @"No match inserted" };

        /// <summary>
        /// Ten cells per fuzzy block: the eight stat-row slots plus two empty Reserved cells.
        /// </summary>
        private readonly IReadOnlyCollection<string> FuzzyHeader =
            new[] { @"Segments", @"Words", @"100%", @"95-99%", @"85-94%", @"75-84%", @"50-74%", @"No match", @"Reserved1", @"Reserved2" };

        /// <summary>
        /// Seven cells per Levenshtein block: five values plus two empty Reserved cells.
        /// </summary>
        private readonly IReadOnlyCollection<string> LevenshteinHeader =
            new[] { @"Segments", @"Words", @"Edited segments", @"Absolute edit distance", @"Normalized edit distance", @"Reserved1", @"Reserved2" };

        public DetailedEditDistanceReportExporter(EditDistanceReports report, string separator = @";")
        {
            this.report = report ?? throw new ArgumentNullException(@"report");
            this.separator = separator;
        }

        /// <summary>
        /// Exports the given report to the given file.
        /// </summary>
        /// <param name="filePath"></param>
        public void Export(string filePath)
        {
            // Overwrites any existing file. Encoding.UTF8 makes StreamWriter write a byte order
            // mark first.
            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                Export(writer);
            }
        }

        /// <summary>
        /// Exports the report data to a given TextWriter. After finished the stream is flushed but not closed.
        /// </summary>
        /// <param name="writer"></param>
        public virtual void Export(TextWriter writer)
        {
            this.writer = writer ?? throw new ArgumentNullException(@"writer");

            // Any other mode throws before anything is written.
            short distanceMeasurement = (short)report.Settings.DistanceMeasurement;
            if (distanceMeasurement == (short)DistanceMeasurement.Levenshtein)
            {
                WriteLevenshteinHeader();
                WriteLevenshteinContent();
            }
            else if (distanceMeasurement == (short)DistanceMeasurement.Fuzzy)
            {
                WriteFuzzyHeader();
                WriteFuzzyContent();
            }
            else
            {
                throw new Exception(@"Invalid distance measurement mode.");
            }
        }

        /// <summary>
        /// The separator follows every cell, so each row also ends with one, for example
        /// "File;Total/Segments;".
        /// </summary>
        private void Write(string text)
        {
            writer.Write(text + separator);
        }

        private void WriteLine()
        {
            writer.WriteLine();
        }

        /// <summary>
        /// Header cells are status/measure pairs such as Total/Segments. That gives 1 + 10 × 10 =
        /// 101 cells for fuzzy and 1 + 10 × 7 = 71 for Levenshtein.
        /// </summary>
        private void WriteHeader(IReadOnlyCollection<string> header)
        {
            Write(FileColumnHeader);
            foreach (string cur_status in StatusHeader)
            {
                foreach (string cur_measure in header)
                {
                    Write(cur_status + @"/" + cur_measure);
                }
            }
            WriteLine();
        }

        private void WriteFuzzyHeader()
        {
            WriteHeader(FuzzyHeader);
        }

        private void WriteContent(
            Action<string, IEditDistanceFileResults> writeDocReport)
        {
            // Casts every per-language report to EditDistanceReport, so any other type throws
            // InvalidCastException. The reports are ordered by Language with the default string
            // comparer.
            var sortedReportsByLang = report.ReportsByLang.Values.Cast<EditDistanceReport>().OrderBy(r => r.Language);
            foreach (var reportByLang in sortedReportsByLang)
            {
                string lang_code = reportByLang.Language;

                foreach (IEditDistanceFileResults docres in reportByLang.ByDocument)
                {
                    writeDocReport(lang_code, docres);
                    WriteLine();
                }
            }
        }

        private void WriteFuzzyContent()
        {
            // Each document result is cast to the fuzzy type, so a non-fuzzy entry throws
            // InvalidCastException when its row is reached.
            WriteContent((langCode, docReport) => WriteFuzzyDocReport(langCode, (LogicAndData.POVReports.FuzzyEditDistanceFileResults)docReport));
        }

        private void WriteFuzzyDocReport(string langCode, LogicAndData.POVReports.FuzzyEditDistanceFileResults docReport)
        {
            Write("[" + langCode + "] " + docReport.FileName);

            WriteFuzzyValues(docReport.TotalStats);
            WriteFuzzyValues(docReport.XTransStats);
            WriteFuzzyValues(docReport.Rate101Stats);
            WriteFuzzyValues(docReport.Rate100Stats);
            WriteFuzzyValues(docReport.Rate99_95Stats);
            WriteFuzzyValues(docReport.Rate94_85Stats);
            WriteFuzzyValues(docReport.Rate84_75Stats);
            WriteFuzzyValues(docReport.Rate74_50Stats);
            WriteFuzzyValues(docReport.RateMTStats);
            WriteFuzzyValues(docReport.RateNoInsStats);
        }

        private void WriteFuzzyValues(List<int> values)
        {
            // Reads the first eight entries, so each stat row needs at least eight.
            Write(String.Format(@"{0}", values[0]));
            Write(String.Format(@"{0}", values[1]));
            Write(String.Format(@"{0}", values[2]));
            Write(String.Format(@"{0}", values[3]));
            Write(String.Format(@"{0}", values[4]));
            Write(String.Format(@"{0}", values[5]));
            Write(String.Format(@"{0}", values[6]));
            Write(String.Format(@"{0}", values[7]));
            Write(String.Empty);
            Write(String.Empty);
        }

        private void WriteLevenshteinHeader()
        {
            WriteHeader(LevenshteinHeader);
        }

        private void WriteLevenshteinContent()
        {
            WriteContent((langCode, docReport) => WriteLevenshteinDocReport(langCode, (EditDistanceFileResults)docReport));
        }

        private void WriteLevenshteinDocReport(string langCode, EditDistanceFileResults docReport)
        {
            Write("[" + langCode + "] " + docReport.FileName);

            WriteLevenshteinValues(docReport.Total);
            // Results are reordered to follow StatusHeader: index 7 goes under X-Translated,
            // indexes 0 to 6 under 101% through Machine translated, and index 8 under No match
            // inserted.
            WriteLevenshteinValues(docReport.Results[7]);
            WriteLevenshteinValues(docReport.Results[0]);
            WriteLevenshteinValues(docReport.Results[1]);
            WriteLevenshteinValues(docReport.Results[2]);
            WriteLevenshteinValues(docReport.Results[3]);
            WriteLevenshteinValues(docReport.Results[4]);
            WriteLevenshteinValues(docReport.Results[5]);
            WriteLevenshteinValues(docReport.Results[6]);
            WriteLevenshteinValues(docReport.Results[8]);
        }

        private void WriteLevenshteinValues(EditDistanceResult values)
        {
            Write(String.Format(@"{0}", values.Segments));
            Write(String.Format(@"{0}", values.Words));
            Write(String.Format(@"{0}", values.EditedSegments));
            Write(String.Format(@"{0}", values.AbsoluteEditDistance));
            // Formatted with two decimals in the current culture.
            Write(String.Format(@"{0:0.00}", CalculateNormalizedEditDistance(values.NormalizedEditDistance, values.Segments)));
            Write(String.Empty);
            Write(String.Empty);
        }

        /// <summary>
        /// Turns a summed normalized distance into a per-segment average. With no segments the raw
        /// value is returned instead of dividing by zero. Example: 1.5 over 3 segments gives 0.5,
        /// written as 0.50.
        /// </summary>
        private static double CalculateNormalizedEditDistance(double rawNormalizedEditDistance, int segments)
        {
            if (segments <= 0)
            {
                return rawNormalizedEditDistance;
            }
            return (rawNormalizedEditDistance / segments);
        }
    }
}
