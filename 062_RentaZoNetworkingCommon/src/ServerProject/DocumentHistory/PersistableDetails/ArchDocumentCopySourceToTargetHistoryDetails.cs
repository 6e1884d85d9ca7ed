/*
 * Field-less archived form of a copy-source-to-target entry, so ConvertBack has nothing to restore
 * and just creates a new DocumentCopySourceToTargetHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentCopySourceToTargetHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentCopySourceToTargetHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentCopySourceToTargetHistoryDetails();
        }
    }
}
