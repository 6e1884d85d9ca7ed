namespace RentaZo.GarriVo.GarriVoAPI
{
    public class StartDocumentTranslationCompletedEventArgs : CompletedEventArgs<string>
    {
        public StartDocumentTranslationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
