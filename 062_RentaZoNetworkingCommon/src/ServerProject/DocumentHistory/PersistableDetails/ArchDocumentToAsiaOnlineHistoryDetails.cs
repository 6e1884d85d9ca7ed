namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    /// <summary>
    /// Carries no data; the type alone records the event.
    /// </summary>
    public class ArchDocumentToAsiaOnlineHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ArchDocumentToAsiaOnlineHistoryDetails()
        {

        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentToAsiaOnlineHistoryDetails();
        }
    }
}
