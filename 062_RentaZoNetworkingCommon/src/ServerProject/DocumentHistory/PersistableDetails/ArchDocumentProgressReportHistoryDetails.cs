/*
 * Field-less archived progress report entry whose ConvertBack creates a new
 * DocumentProgressReportHistoryDetails with nothing carried over.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentProgressReportHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentProgressReportHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentProgressReportHistoryDetails();
        }
    }
}
