namespace RentaZo.GarriVo.GarriVoAPI
{
    public class GetSystemListCompletedEventArgs : CompletedEventArgs<Systems>
    {
        public GetSystemListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
