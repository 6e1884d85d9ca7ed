/*
 * Holds ReviewerChangeReport results per target language and connects them to the shared Report
 * machinery for aggregation and document listing.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class ReviewerChangeReports : Report
    {
        public ReviewerChangeReports(ReportInfo info, ReportSettings settings) : base(info, settings)
        {
            info.ReportType = ReportType.ReviewerChange;
            info.SetFileNameForNewInfo();
        }

        public void Add(string langCode, ReviewerChangeReport report)
        {
            // Each language's distinct document count is added, so a document reported in two
            // languages counts twice.
            info.NumberOfDocuments += report.DocumentCount;
            @add(langCode, report);
        }

        public override object CreateAggregated(IList<string> targetLangs)
        {
            // Language reports are merged with ReviewerChangeReport.Add.
            return createAggregatred<ReviewerChangeReport>(targetLangs, (aggregate, other) => aggregate.Add(other));
        }

        public override IEnumerable<System.Guid> ListDocuments()
        {
            return listDocuments(listDocs, reportItem => reportItem.DocumentInfo.DocumentGuid);
        }

        /// <summary>
        /// ByDocument yields one row per document with TOTAL rows left out, so document listing
        /// sees each document once per language report.
        /// </summary>
        private static readonly Func<ReviewerChangeReport, IEnumerable<ReviewerChangeReportItem>> listDocs = report => report.ByDocument;

        public override IEnumerable<object> ListContentByDocument()
        {
            return enumerateByDocumentResults(listDocs);
        }
    }
}
