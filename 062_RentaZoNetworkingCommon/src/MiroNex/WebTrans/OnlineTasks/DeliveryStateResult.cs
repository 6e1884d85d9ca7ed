using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Delivery state result returned by the server.
    /// </summary>
    [DataContract]
    public class DeliveryStateResult
    {
        /// <summary>
        /// ID of the document that was checked.
        /// </summary>
        [DataMember]
        public readonly DeliveryDocOrDivisionId DocOrDivisionId;
        /// <summary>
        /// If True then the document has not been assigned to the user.
        /// </summary>
        [DataMember]
        public readonly Boolean DocumentNotAssigned;
        /// <summary>
        /// If True then the document's workflow status has changed since it was assigned.
        /// </summary>
        [DataMember]
        public readonly Boolean DifferentWorkflowStatus;
        /// <summary>
        /// True if the document has a previous actor it can be returned to. This matters when
        /// ReturnDocsToPreviousActor is requested.
        /// </summary>
        [DataMember]
        public readonly Boolean HasPreviousActor;
        /// <summary>
        /// If True then all segments have been confirmed.
        /// </summary>
        [DataMember]
        public readonly Boolean AllSegmentsConfirmedProofread;
        /// <summary>
        /// Number of QA errors
        /// </summary>
        [DataMember]
        public readonly Int32 QAErrorCount;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="docOrDivisionId">Document/division ID.</param>
        /// <param name="documentNotAssigned">If true then the document has not been assigned to the user.</param>
        /// <param name="differentWorkflowStatus">If true then the document's workflow status has changed since it was assigned.</param>
        /// <param name="allSegmentsConfirmedProofread">If true then all segments have been confirmed.</param>
        /// <param name="qaErrorCount">Number of QA errors.</param>
        public DeliveryStateResult(DeliveryDocOrDivisionId docOrDivisionId, bool documentNotAssigned, bool differentWorkflowStatus, bool hasPreviousActor, bool allSegmentsConfirmedProofread, int qaErrorCount)
        {
            // Each flag is set independently, so several blocking conditions can be reported at
            // once. QAErrorCount is not limited to non-negative values here.
            DocOrDivisionId = docOrDivisionId;
            DocumentNotAssigned = documentNotAssigned;
            DifferentWorkflowStatus = differentWorkflowStatus;
            HasPreviousActor = hasPreviousActor;
            AllSegmentsConfirmedProofread = allSegmentsConfirmedProofread;
            QAErrorCount = qaErrorCount;
        }
    }
}
