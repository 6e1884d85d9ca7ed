/*
 * Archived form of a document analysis report entry; it has no fields, so ConvertBack just creates
 * a new DocumentAnalysisReportHistoryDetails.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentAnalysisReportHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {

        public ArchDocumentAnalysisReportHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentAnalysisReportHistoryDetails();
        }
    }
}
