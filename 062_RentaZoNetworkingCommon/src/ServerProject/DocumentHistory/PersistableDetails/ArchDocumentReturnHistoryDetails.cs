/*
 * Archives a return entry by keeping the new workflow status as a ushort, copied from
 * DocumentReturnHistoryDetails and handed back to that type by ConvertBack; it stays 0 if never
 * assigned.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentReturnHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort NewWorkflowStatus;

        public ArchDocumentReturnHistoryDetails()
        {

        }

        public ArchDocumentReturnHistoryDetails(DocumentReturnHistoryDetails details)
        {
            NewWorkflowStatus = details.NewWorkflowStatus;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentReturnHistoryDetails(NewWorkflowStatus);
        }
    }
}
