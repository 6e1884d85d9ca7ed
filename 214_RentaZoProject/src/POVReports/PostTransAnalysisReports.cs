/*
 * Collects one PostTransAnalysisReport per target language on top of the Report base class. Adding
 * a report raises the document count in the report info. Aggregation merges language reports
 * through PostTransAnalysisReport.Add. Document listing and lookup go through base helpers driven
 * by two shared delegates: one lists a report's documents and one gives each document's GUID.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class PostTransAnalysisReports : Report
    {
        /// <summary>
        /// Changes the caller's ReportInfo: it sets the report type and then the file name for a
        /// new info.
        /// </summary>
        public PostTransAnalysisReports(ReportInfo info, ReportSettings settings) : base(info, settings)
        {
            info.ReportType = ReportType.PostTransAnalysis;
            info.SetFileNameForNewInfo();
        }

        public void Add(string langCode, PostTransAnalysisReport report) // not virtual! the base class has a method with this name + a different signature
        {
            // Adds this report's document count on every call, so a document reported in two
            // languages is counted twice.
            info.NumberOfDocuments += report.ByDocument.Count;
            this.add(langCode, report);
        }

        #region Aggregating results of multiple target languages

        public override object CreateAggregated(IList<string> targetLangs)
        {
            // PostTransAnalysisReport.Add merges only Summary and ByUser, so the aggregate's
            // ByDocument holds only the first report's documents.
            return this.createAggregatred<PostTransAnalysisReport>(targetLangs, delegate (PostTransAnalysisReport aggregate, PostTransAnalysisReport other)
            {
                aggregate.Add(other);
            });
        }
        #endregion

        #region Methods for PostTransDetailView

        /// <summary>
        /// Static delegates shared by all instances and used by all the document lookup methods
        /// below.
        /// </summary>
        private static readonly Func<PostTransAnalysisReport, IEnumerable<PostTransAnalysisReportForDocument>> listDocs = delegate (PostTransAnalysisReport report)
        {
            return report.ByDocument;
        };

        private static readonly Func<PostTransAnalysisReportForDocument, Guid> guidSelector = delegate (PostTransAnalysisReportForDocument reportItem)
        {
            return reportItem.DocumentGuid;
        };

        public override IEnumerable<Guid> ListDocuments()
        {
            return this.listDocuments<PostTransAnalysisReport, PostTransAnalysisReportForDocument>(listDocs, guidSelector, null);
        }

        public IEnumerable<PostTransAnalysisReportForDocument> EnumerateByDocumentResults()
        {
            return this.enumerateByDocumentResults<PostTransAnalysisReport, PostTransAnalysisReportForDocument>(listDocs);
        }

        public override IEnumerable<object> ListContentByDocument()
        {
            return EnumerateByDocumentResults();
        }

        public PostTransAnalysisReportForDocument GetReportOfDocument(Guid docGuid)
        {
            return this.getReportOfDocument<PostTransAnalysisReport, PostTransAnalysisReportForDocument>(docGuid, listDocs, guidSelector);
        }
        #endregion
    }
}
