namespace RentaZo.GarriVo.GarriVoAPI
{
    public class GetSystemTermCorporaCompletedEventArgs : CompletedEventArgs<TermCorpus[]>
    {
        public GetSystemTermCorporaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
