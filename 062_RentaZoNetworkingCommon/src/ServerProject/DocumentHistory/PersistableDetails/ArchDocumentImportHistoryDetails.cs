/*
 * Archives an import entry as the single Reimport flag, which the copy constructor takes from
 * DocumentImportHistoryDetails and ConvertBack passes back unchanged.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentImportHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public bool Reimport;

        public ArchDocumentImportHistoryDetails()
        {

        }

        public ArchDocumentImportHistoryDetails(DocumentImportHistoryDetails details)
        {
            Reimport = details.Reimport;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentImportHistoryDetails(Reimport);
        }
    }
}
