/*
 * Archives a bilingual import entry by keeping its format string, which ConvertBack passes
 * unchanged to a new DocumentBilingualImportHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentBilingualImportHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public string BilingualFormat;

        /// <summary>
        /// Leaves BilingualFormat null until the field is assigned.
        /// </summary>
        public ArchDocumentBilingualImportHistoryDetails()
        {

        }

        public ArchDocumentBilingualImportHistoryDetails(DocumentBilingualImportHistoryDetails details)
        {
            this.BilingualFormat = details.BilingualFormat;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentBilingualImportHistoryDetails(BilingualFormat);
        }
    }
}
