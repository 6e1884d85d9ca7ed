/*
 * Field-less archived returned-to-source entry; ConvertBack rebuilds it as a new
 * DocumentReturnedToSourceHistoryDetails with no data to restore.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentReturnedToSourceHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentReturnedToSourceHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentReturnedToSourceHistoryDetails();
        }
    }
}
