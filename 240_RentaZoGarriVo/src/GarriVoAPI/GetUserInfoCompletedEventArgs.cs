namespace RentaZo.GarriVo.GarriVoAPI
{
    public class GetUserInfoCompletedEventArgs : CompletedEventArgs<UserData>
    {
        public GetUserInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
