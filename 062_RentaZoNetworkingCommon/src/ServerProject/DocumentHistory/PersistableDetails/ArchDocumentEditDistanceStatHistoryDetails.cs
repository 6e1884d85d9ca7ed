/*
 * Field-less archived form of an edit distance statistics entry; ConvertBack recreates a
 * DocumentEditDistanceStatHistoryDetails with no data carried over.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentEditDistanceStatHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentEditDistanceStatHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentEditDistanceStatHistoryDetails();
        }
    }
}
