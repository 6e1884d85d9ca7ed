/*
 * Holds data contracts for document reports. One carries a document's analysis summary with its
 * settings, report info and an id. The other two carry the Guid pairs a client sends to get or
 * download a document report. Each sets its members only through its constructor.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentReports
{
    /// <summary>
    /// The document's analysis report with the report settings.
    /// </summary>
    [DataContract]
    public class DocumentAnalysisReportInfo
    {
        [DataMember]
        public AnalysisReportSummary ReportOfDocument { get; private set; }
        [DataMember]
        public AnalysisReportSettings ReportSettings { get; private set; }
        [DataMember]
        public ReportInfo ReportInfo { get; private set; }
        [DataMember]
        public Guid Id { get; private set; }


        /// <summary>
        /// The constructor stores all four arguments as given and does not check them for null.
        /// </summary>
        public DocumentAnalysisReportInfo(AnalysisReportSummary reportOfDocument, AnalysisReportSettings reportSettings, ReportInfo reportInfo, Guid id)
        {
            ReportOfDocument = reportOfDocument;
            ReportSettings = reportSettings;
            ReportInfo = reportInfo;
            Id = id;
        }
    }

    /// <summary>
    /// Parameters for downloading a document report
    /// </summary>
    [DataContract]
    public class DownloadDocumentReportParams
    {
        [DataMember]
        public Guid ReportId { get; private set; }
        [DataMember]
        public Guid DocumentId { get; private set; }

        /// <summary>
        /// The report Guid comes first and the document Guid second. Both are Guid, so swapped
        /// arguments still compile and go unnoticed.
        /// </summary>
        public DownloadDocumentReportParams(Guid reportId, Guid documentId)
        {
            ReportId = reportId;
            DocumentId = documentId;
        }
    }

    /// <summary>
    /// Parameters for getting the report of a document
    /// </summary>
    [DataContract]
    public class GetDocumentReportParams
    {
        [DataMember]
        public Guid ProjectId { get; private set; }
        [DataMember]
        public Guid DocumentId { get; private set; }

        /// <summary>
        /// The project Guid comes first and the document Guid second. As both are Guid, swapping
        /// them is not caught by the compiler.
        /// </summary>
        public GetDocumentReportParams(Guid projectId, Guid documentId)
        {
            ProjectId = projectId;
            DocumentId = documentId;
        }
    }
}
