namespace RentaZo.GarriVo.GarriVoAPI
{
    public class DownloadDocumentTranslationCompletedEventArgs : CompletedEventArgs<byte[]>
    {
        public DownloadDocumentTranslationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
