/*
 * Field-less archived reconsolidation entry; with no stored state, ConvertBack only needs to
 * create a new DocumentReconsolidationHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentReconsolidationHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentReconsolidationHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentReconsolidationHistoryDetails();
        }
    }
}
