using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Delivery state of a document or a document division.
    /// </summary>
    [DataContract]
    public class DeliveryStateResult
    {
        [DataMember]
        public DeliveryDocOrDivisionId DocOrDivisionId { get; private set; }

        /// <summary>
        /// Workflow of the document isn't assigned or the user isn't the actor of the task.
        /// </summary>
        [DataMember]
        public bool DocumentNotAssigned { get; private set; }

        /// <summary>
        /// Operations are valid if the user is an actor member or translator at least of other divisions.
        /// </summary>
        [DataMember]
        public bool DifferentWorkflowStatus { get; private set; }

        /// <summary>
        /// Tells whether there is an earlier actor, which matters when a document is to be returned
        /// to the previous actor.
        /// </summary>
        [DataMember]
        public bool HasPreviousActor { get; private set; }

        /// <summary>
        /// Each segments of the document is confirmed proofread.
        /// </summary>
        [DataMember]
        public bool AllSegmentsConfirmedProofread { get; private set; }

        /// <summary>
        /// The number of QA errors in the document.
        /// </summary>
        [DataMember]
        public int QAErrorCount { get; private set; }

        /// <summary>
        /// Gathers the checks a client can show before delivering; none of the flags is combined or
        /// checked here.
        /// </summary>
        public DeliveryStateResult(
          DeliveryDocOrDivisionId docOrDivisionId,
          bool documentNotAssigned,
          bool differentWorkflowStatus,
          bool hasPreviousActor,
          bool allSegmentsConfirmedProofread,
          int qaErrorCount
        )
        {
            DocOrDivisionId = docOrDivisionId;
            DocumentNotAssigned = documentNotAssigned;
            DifferentWorkflowStatus = differentWorkflowStatus;
            HasPreviousActor = hasPreviousActor;
            AllSegmentsConfirmedProofread = allSegmentsConfirmedProofread;
            QAErrorCount = qaErrorCount;
        }
    }
}
