/*
 * Field-less archived entry; ConvertBack creates a new WorkStartedOnProjectDetails, since nothing
 * is stored to restore.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchWorkStartedOnProjectDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchWorkStartedOnProjectDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new WorkStartedOnProjectDetails();
        }
    }
}
