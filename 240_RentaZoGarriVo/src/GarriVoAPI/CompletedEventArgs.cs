namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// Outcome of an asynchronous service call: Result is the call's reply, or rethrows the call's
    /// error.
    /// </summary>
    public class CompletedEventArgs<T> : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly object[] results;

        public CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public T Result
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (T)this.results[0];
            }
        }
    }
}
