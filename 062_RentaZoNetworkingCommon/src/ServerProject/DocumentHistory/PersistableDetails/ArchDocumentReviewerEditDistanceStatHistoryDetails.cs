/*
 * Field-less archived reviewer edit distance statistics entry; since no state is kept, ConvertBack
 * creates a new DocumentReviewerEditDistanceStatHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentReviewerEditDistanceStatHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentReviewerEditDistanceStatHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentReviewerEditDistanceStatHistoryDetails();
        }
    }
}
