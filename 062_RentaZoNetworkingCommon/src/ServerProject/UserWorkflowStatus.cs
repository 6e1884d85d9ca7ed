using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A document's workflow status (071's WorkflowStatuses codes) as the user sees it in the document list: who holds
    /// the document and whether they have delivered it.
    /// </summary>
    public static class UserWorkflowStatus
    {
        public const ushort StT_NotProcessed = WorkflowStatuses.Unknown;
        public const ushort StT_Processed = WorkflowStatuses.TrNotStarted;
        public const ushort Translator_InProgress = WorkflowStatuses.TrInProgress;
        public const ushort Translator_Delivered = WorkflowStatuses.R1NotStarted;
        public const ushort Reviewer1_InProgress = WorkflowStatuses.R1InProgress;
        public const ushort Reviewer1_Delivered = WorkflowStatuses.R2NotStarted;
        public const ushort Reviewer2_InProgress = WorkflowStatuses.R2InProgress;
        public const ushort Reviewer2_Delivered = WorkflowStatuses.Completed;
    }
}
