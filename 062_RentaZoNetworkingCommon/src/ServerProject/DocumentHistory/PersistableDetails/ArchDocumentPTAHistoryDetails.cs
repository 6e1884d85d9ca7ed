/*
 * Field-less archived entry; ConvertBack returns a fresh DocumentPTAHistoryDetails because no
 * state is kept.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentPTAHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentPTAHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentPTAHistoryDetails();
        }
    }
}
