/*
 * Archives a slicing entry as its number of parts, copied from DocumentSlicingHistoryDetails and
 * passed back unchanged by ConvertBack; no range check is applied to it here.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentSlicingHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public int NumberOfParts;

        public ArchDocumentSlicingHistoryDetails()
        {

        }

        public ArchDocumentSlicingHistoryDetails(DocumentSlicingHistoryDetails details)
        {
            NumberOfParts = details.NumberOfParts;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentSlicingHistoryDetails(NumberOfParts);
        }
    }
}
