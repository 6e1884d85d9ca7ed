using System;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// The queued server call with 4 arguments that QueuedServerCallJobFactory.Create makes (in no part of the first
    /// commit; written as QueuedServerCallJob&lt;TArg1&gt; is): the arguments are captured at creation and passed when the job starts.
    /// </summary>
    public class QueuedServerCallJob<TArg1, TArg2, TArg3, TArg4> : QueuedServerCallJobBase
    {
        readonly TArg1 arg1;
        readonly TArg2 arg2;
        readonly TArg3 arg3;
        readonly TArg4 arg4;
        readonly Func<TArg1, TArg2, TArg3, TArg4, Guid> serverStartJobFunc;
        public QueuedServerCallJob(string serverUrl,
            TArg1 arg1,
            TArg2 arg2,
            TArg3 arg3,
            TArg4 arg4,
            Func<TArg1, TArg2, TArg3, TArg4, Guid> serverStartJobFunc,
            string jobTitle) :
            base(serverUrl, jobTitle)
        {
            this.arg1 = arg1;
            this.arg2 = arg2;
            this.arg3 = arg3;
            this.arg4 = arg4;
            this.serverStartJobFunc = serverStartJobFunc;
        }
        protected override Guid startJobOnServer()
        {
            return serverStartJobFunc.Invoke(arg1, arg2, arg3, arg4);
        }
    }
}
