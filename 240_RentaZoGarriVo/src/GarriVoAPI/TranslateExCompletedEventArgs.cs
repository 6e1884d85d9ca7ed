namespace RentaZo.GarriVo.GarriVoAPI
{
    public class TranslateExCompletedEventArgs : CompletedEventArgs<TranslateResult>
    {
        public TranslateExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
