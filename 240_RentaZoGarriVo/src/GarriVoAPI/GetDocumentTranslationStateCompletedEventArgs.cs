namespace RentaZo.GarriVo.GarriVoAPI
{
    public class GetDocumentTranslationStateCompletedEventArgs : CompletedEventArgs<Document>
    {
        public GetDocumentTranslationStateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
