using System;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// The queued server call with 2 arguments that QueuedServerCallJobFactory.Create makes (in no part of the first
    /// commit; written as QueuedServerCallJob&lt;TArg1&gt; is): the arguments are captured at creation and passed when the job starts.
    /// </summary>
    public class QueuedServerCallJob<TArg1, TArg2> : QueuedServerCallJobBase
    {
        readonly TArg1 arg1;
        readonly TArg2 arg2;
        readonly Func<TArg1, TArg2, Guid> serverStartJobFunc;
        public QueuedServerCallJob(string serverUrl,
            TArg1 arg1,
            TArg2 arg2,
            Func<TArg1, TArg2, Guid> serverStartJobFunc,
            string jobTitle) :
            base(serverUrl, jobTitle)
        {
            this.arg1 = arg1;
            this.arg2 = arg2;
            this.serverStartJobFunc = serverStartJobFunc;
        }
        protected override Guid startJobOnServer()
        {
            return serverStartJobFunc.Invoke(arg1, arg2);
        }
    }
}
