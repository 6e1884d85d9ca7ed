/*
 * Archives a document deliver entry by keeping the workflow status it moved to as a ushort, which
 * ConvertBack hands back to DocumentDeliverHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentDeliverHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort NewWorkflowStatus;

        /// <summary>
        /// NewWorkflowStatus stays 0 until assigned.
        /// </summary>
        public ArchDocumentDeliverHistoryDetails()
        {

        }

        public ArchDocumentDeliverHistoryDetails(DocumentDeliverHistoryDetails details)
        {
            NewWorkflowStatus = details.NewWorkflowStatus;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentDeliverHistoryDetails(NewWorkflowStatus);
        }
    }
}
