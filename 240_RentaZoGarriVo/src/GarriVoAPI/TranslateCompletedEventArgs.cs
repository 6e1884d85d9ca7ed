namespace RentaZo.GarriVo.GarriVoAPI
{
    public class TranslateCompletedEventArgs : CompletedEventArgs<string>
    {
        public TranslateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
