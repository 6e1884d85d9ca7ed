/*
 * Field-less archived form of a confirm-and-update-rows entry; with no data to restore,
 * ConvertBack only creates an empty DocumentConfirmAndUpdateRowsHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentConfirmAndUpdateRowsHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentConfirmAndUpdateRowsHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentConfirmAndUpdateRowsHistoryDetails();
        }
    }
}
