using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentReports
{
    /// <summary>
    /// Report info for a single document that can be viewed in the WebTrans app.
    /// </summary>
    [DataContract]
    public class DocumentAnalysisReportInfo
    {
        /// <summary>
        /// Data on the analysis report of the document.
        /// </summary>
        [DataMember]
        public readonly AnalysisReportSummary ReportOfDocument;
        /// <summary>
        /// Settings of the report.
        /// </summary>
        [DataMember]
        public readonly AnalysisReportSettings ReportSettings;
        
        /// <summary>
        /// Info on the report.
        /// </summary>
        [DataMember]
        public readonly ReportInfo ReportInfo;

        /// <summary>
        /// ID of the report
        /// </summary>
        [DataMember]
        public readonly Guid Id;

        /// <summary>
        /// Id identifies the report. It is the ReportId later sent in DownloadDocumentReportParams.
        /// </summary>
        public DocumentAnalysisReportInfo(AnalysisReportSummary reportOfDocument, AnalysisReportSettings reportSettings,
                                                           ReportInfo reportInfo, Guid id)
        {
            ReportOfDocument = reportOfDocument;
            ReportSettings = reportSettings;
            ReportInfo = reportInfo;
            Id = id;
        }
    }
}
