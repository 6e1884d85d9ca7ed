using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentReports
{
    /// <summary>
    /// The class name differs from its file name. The serialized contract uses the class name.
    /// </summary>
    [DataContract]
    public class DownloadDocumentReportParams
    {
        /// <summary>
        /// ID of the analysis report of the document.
        /// </summary>
        [DataMember]
        public readonly Guid ReportId;

        /// <summary>
        /// ID of the document.
        /// </summary>
        [DataMember]
        public readonly Guid DocumentId;

        /// <summary>
        /// Both IDs are needed to pick the report of a single document.
        /// </summary>
        public DownloadDocumentReportParams(Guid reportId, Guid documentId)
        {
            ReportId = reportId;
            DocumentId = documentId;
        }
    }
}
