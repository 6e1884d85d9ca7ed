namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    /// <summary>
    /// Carries no data; the type alone records the event.
    /// </summary>
    public class ArchDocumentReviewerChangeReportHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentReviewerChangeReportHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentReviewerChangeReportHistoryDetails();
        }
    }
}
