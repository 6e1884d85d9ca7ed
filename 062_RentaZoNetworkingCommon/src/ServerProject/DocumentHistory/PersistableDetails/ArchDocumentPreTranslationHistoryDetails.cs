/*
 * Field-less archived pre-translation entry; ConvertBack returns a new
 * DocumentPreTranslationHistoryDetails, as there is nothing stored to copy back.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentPreTranslationHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentPreTranslationHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentPreTranslationHistoryDetails();
        }
    }
}
