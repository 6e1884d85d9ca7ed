/*
 * Holds one ReportForLang per language code and tells whether a chosen report kind (progress,
 * analysis or post-translation analysis) has been calculated, for one language or across all.
 * Entries arrive through SetReportForLang, CreateEmptyForLanguage or UpdateWith, which merges in
 * another Report. GetReportStatus reads each entry's report of the requested kind through
 * GetReport.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using RentaZo.Project.POVReports;



namespace RentaZo.Project.LogicAndData.POVReports
{
    [Serializable]
    public class Report : IEnumerable<KeyValuePair<string, ReportForLang>>
    {
        /// <summary>
        /// Keyed by language code. Storing under an existing key replaces the old entry.
        /// </summary>
        private Dictionary<string, ReportForLang> reportItems;

        public Report()
        {
            reportItems = new Dictionary<string, ReportForLang>();
        }

        public ReportForLang GetReportForLang(string langIsoCode)
        {
            // Null and empty codes both throw ArgumentNullException. A code with no entry throws
            // ArgumentException instead of returning null.
            if (String.IsNullOrEmpty(langIsoCode)) { throw new ArgumentNullException(); }

            if (reportItems.ContainsKey(langIsoCode))
            {
                return reportItems[langIsoCode];
            }
            else
            {
                throw new ArgumentException("No report for the given language.");
            }
        }

        public void SetReportForLang(string langCode, ReportForLang reportItem)
        {
            // Because && binds tighter than ||, this throws when the item is null, when
            // ProgressReport is null, or when both AnalysisReport and PostTransAnalysisReport are
            // null. One of the two analysis reports may be missing.
            if (reportItem == null || (reportItem.AnalysisReport == null &&
                reportItem.PostTransAnalysisReport == null || reportItem.ProgressReport == null))
            {
                throw new ArgumentNullException();
            }
            if (String.IsNullOrEmpty(langCode)) { throw new ArgumentNullException(); }

            reportItems[langCode] = reportItem;
        }

        public void CreateEmptyForLanguage(string langCode)
        {
            // Overwrites any existing entry for the code, discarding its reports.
            reportItems[langCode] = ReportForLang.CreateEmpty();
        }

        public void UpdateWith(Report report)
        {
            // Merges report by report. An incoming report replaces the stored one only when it is
            // non-null and calculated, so a result holding only a fresh progress report leaves the
            // stored analysis reports in place.
            foreach (KeyValuePair<string, ReportForLang> kvp in report.reportItems)
            {
                if (reportItems.ContainsKey(kvp.Key))
                {
                    if (kvp.Value.AnalysisReport != null && kvp.Value.AnalysisReport.IsAnyCalculationPerformed)
                    {
                        reportItems[kvp.Key].AnalysisReport = kvp.Value.AnalysisReport;
                    }
                    if (kvp.Value.PostTransAnalysisReport != null && kvp.Value.PostTransAnalysisReport.IsAnyCalculationPerformed)
                    {
                        reportItems[kvp.Key].PostTransAnalysisReport = kvp.Value.PostTransAnalysisReport;
                    }
                    if (kvp.Value.ProgressReport != null && kvp.Value.ProgressReport.IsAnyCalculationPerformed)
                    {
                        reportItems[kvp.Key].ProgressReport = kvp.Value.ProgressReport;
                    }
                }
                else
                {
                    // Languages not yet present are added whole and go through SetReportForLang's
                    // checks, so an incomplete incoming entry throws here.
                    SetReportForLang(kvp.Key, kvp.Value);
                }
            }
        }

        public void Remove(string langCode)
        {
            if (reportItems.ContainsKey(langCode))
            {
                reportItems.Remove(langCode);
            }
        }

        public ReportStatusInfo GetReportStatus(ReportType reportType, string langIsoCode)
        {
            // in case of one, we check the one
            if (langIsoCode != null)
            {
                // A non-null code must already have an entry, because the dictionary indexer
                // throws KeyNotFoundException otherwise.
                ReportBase report = GetReport(reportItems[langIsoCode], reportType);
                if (report.IsAnyCalculationPerformed)
                {
                    return new ReportStatusInfo()
                    {
                        Status = ReportStatus.Calculated,
                        Created = report.Created
                    };
                }
                else
                {
                    return new ReportStatusInfo()
                    {
                        Status = ReportStatus.NeverCalculated
                    };
                }
            }
            // in case of all, we check all to get a result
            else
            {
                // first check if they are all "Never calculated"
                bool areAllNeverCalculated = true;
                // With no languages the loop does not run, and the result is NeverCalculated.
                foreach (ReportForLang reportForLang in reportItems.Values)
                {
                    areAllNeverCalculated &= !(
                        GetReport(reportForLang, reportType).IsAnyCalculationPerformed);
                }
                if (areAllNeverCalculated)
                {
                    return new ReportStatusInfo()
                    {
                        Status = ReportStatus.NeverCalculated
                    };
                }

                // then, if not, then see if they are all calculated on the same date.
                DateTime createdDateTimeOfFirst = DateTime.MinValue;
                int i = 0;
                // The first entry in dictionary order supplies the reference time, and every later
                // entry must be calculated with exactly the same Created value. Example: times
                // 10:00:00 and 10:00:00 give Calculated at 10:00:00. Times 10:00:00 and 10:00:01
                // give a TotalSeconds of 1 and therefore VariousTimes.
                foreach (ReportForLang reportForLang in reportItems.Values)
                {
                    if (i == 0)
                    {
                        createdDateTimeOfFirst = GetReport(reportForLang, reportType).Created;
                        i++;
                    }
                    else
                    {
                        // if one of them is not calculated, they are not all on the same date for sure.
                        if (!GetReport(reportForLang, reportType).IsAnyCalculationPerformed)
                        {
                            return new ReportStatusInfo()
                            {
                                Status = ReportStatus.VariousTimes
                            };
                        }
                        if (GetReport(reportForLang, reportType).Created.Subtract(createdDateTimeOfFirst).TotalSeconds != 0)
                        {
                            return new ReportStatusInfo()
                            {
                                Status = ReportStatus.VariousTimes
                            };
                        }
                    }
                }

                // if ours are all the same, give the first date
                return new ReportStatusInfo()
                {
                    Status = ReportStatus.Calculated,
                    Created = createdDateTimeOfFirst
                };
            }
        }

        /// <summary>
        /// Maps the report kind to the matching property of the language entry. An unlisted kind
        /// yields null.
        /// </summary>
        private ReportBase GetReport(ReportForLang reportForLang, ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.Progress:
                    return reportForLang.ProgressReport;
                case ReportType.Analysis:
                    return reportForLang.AnalysisReport;
                case ReportType.PostTransAnalysis:
                    return reportForLang.PostTransAnalysisReport;
                default:
                    return null;
            }
        }


        #region IEnumerable Members

        /// <summary>
        /// Returns the dictionary's own enumerator, so adding or removing languages during
        /// iteration makes it throw.
        /// </summary>
        public IEnumerator<KeyValuePair<string, ReportForLang>> GetEnumerator()
        {
            return reportItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return reportItems.GetEnumerator();
        }

        #endregion
    }
}
