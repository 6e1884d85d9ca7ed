/*
 * Field-less archived project-unlocked entry; ConvertBack returns a new
 * ProjectUnlockedHistoryDetails with nothing to restore.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchProjectUnlockedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchProjectUnlockedHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new ProjectUnlockedHistoryDetails();
        }
    }
}
