namespace RentaZo.GarriVo.GarriVoAPI
{
    public class GetTranslationsCompletedEventArgs : CompletedEventArgs<Translation[]>
    {
        public GetTranslationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
