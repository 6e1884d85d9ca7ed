namespace RentaZo.GarriVo.GarriVoAPI
{
    public class GetDocumentTranslationListCompletedEventArgs : CompletedEventArgs<Document[]>
    {
        public GetDocumentTranslationListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
