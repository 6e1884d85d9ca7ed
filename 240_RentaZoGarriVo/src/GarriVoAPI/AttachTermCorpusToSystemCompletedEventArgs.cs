namespace RentaZo.GarriVo.GarriVoAPI
{
    public class AttachTermCorpusToSystemCompletedEventArgs : CompletedEventArgs<string>
    {
        public AttachTermCorpusToSystemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState)
        {
        }
    }
}
