using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentReports
{
    /// <summary>
    /// Asks for the analysis reports of one document in a project.
    /// </summary>
    [DataContract]
    public class GetDocumentReportParams
    {
        /// <summary>
        /// ID of the project.
        /// </summary>
        [DataMember]
        public readonly Guid ProjectId;

        /// <summary>
        /// ID of the document.
        /// </summary>
        [DataMember]
        public readonly Guid DocumentId;

        /// <summary>
        /// The GUIDs are not validated.
        /// </summary>
        public GetDocumentReportParams(Guid projectId, Guid documentId)
        {
            ProjectId = projectId;
            DocumentId = documentId;
        }
    }
}
