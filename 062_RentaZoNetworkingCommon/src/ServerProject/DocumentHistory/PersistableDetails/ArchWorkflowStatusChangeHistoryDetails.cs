/*
 * Archives a workflow status change as the old and new status values, both ushort; the copy
 * constructor reads them from WorkflowStatusChangeHistoryDetails, and ConvertBack passes them back
 * with the old value first.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchWorkflowStatusChangeHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort OldWorkflowStatus;
        public ushort NewWorkflowStatus;

        public ArchWorkflowStatusChangeHistoryDetails()
        {

        }

        public ArchWorkflowStatusChangeHistoryDetails(WorkflowStatusChangeHistoryDetails details)
        {
            OldWorkflowStatus = details.OldWorkflowStatus;
            NewWorkflowStatus = details.NewWorkflowStatus;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            // Both arguments are ushort, so swapping them would still compile.
            return new WorkflowStatusChangeHistoryDetails(OldWorkflowStatus, NewWorkflowStatus);
        }
    }
}
