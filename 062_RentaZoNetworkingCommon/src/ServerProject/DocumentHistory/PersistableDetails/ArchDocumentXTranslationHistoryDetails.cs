/*
 * Archives an XTranslation entry as the single MidProjectUpdate flag, copied from
 * DocumentXTranslationHistoryDetails and passed back to its constructor by ConvertBack.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentXTranslationHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public bool MidProjectUpdate;

        /// <summary>
        /// The flag is false when this constructor is used and the field is never assigned.
        /// </summary>
        public ArchDocumentXTranslationHistoryDetails()
        {

        }

        public ArchDocumentXTranslationHistoryDetails(DocumentXTranslationHistoryDetails details)
        {
            MidProjectUpdate = details.MidProjectUpdate;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentXTranslationHistoryDetails(MidProjectUpdate);
        }
    }
}
