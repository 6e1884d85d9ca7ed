/*
 * Field-less archived remove entry; since nothing else is stored, ConvertBack simply creates a new
 * DocumentRemoveHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentRemoveHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentRemoveHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentRemoveHistoryDetails();
        }
    }
}
