/*
 * Field-less archived entry whose ConvertBack creates a new DocumentFromAsiaOnlineHistoryDetails,
 * since nothing is stored to restore.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentFromAsiaOnlineHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentFromAsiaOnlineHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentFromAsiaOnlineHistoryDetails();
        }
    }
}
