namespace RentaZo.GarriVo.GarriVoAPI
{
    public class TranslateArrayCompletedEventArgs : CompletedEventArgs<string[]>
    {
        public TranslateArrayCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
