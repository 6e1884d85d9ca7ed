namespace RentaZo.GarriVo.GarriVoAPI
{
    public class AttachPreloadedTermCorpusToSystemCompletedEventArgs : CompletedEventArgs<string>
    {
        public AttachPreloadedTermCorpusToSystemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
