namespace RentaZo.GarriVo.GarriVoAPI
{
    public class TranslateArrayExCompletedEventArgs : CompletedEventArgs<TranslateResult[]>
    {
        public TranslateArrayExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
