/*
 * Runs an action on a background task and shows a modal progress form, owned by the given window,
 * only when the action takes longer than one second. A continuation on the UI synchronization
 * context closes the form after it has stayed up for at least one more second. A task fault is
 * rethrown to the caller as an AggregateException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.Controls.Async
{
    public class DelayedAsyncOperation
    {
        private readonly IWin32Window ownerForm;
        public DelayedAsyncOperation(IWin32Window ownerForm)
        {
            this.ownerForm = ownerForm;
        }
        public void Do(Action operation)
        {
            Task task = Task.Factory.StartNew(operation);
            int millisecondsTimeOut = 1000;
            if (!task.Wait(millisecondsTimeOut))
            {
                DateTime timeWhenProggressFormCanBeClosed;
                using (AsyncOperationFrom pf = new AsyncOperationFrom())
                {
                    // The task may have finished after the wait timed out, so showing the form is
                    // skipped.
                    if (task.IsCompleted)
                    {
                        if (task.Exception != null) throw task.Exception;
                        return;
                    }
                    timeWhenProggressFormCanBeClosed = DateTime.Now.AddMilliseconds(millisecondsTimeOut);
                    // Do must run on a UI thread for FromCurrentSynchronizationContext to work,
                    // and the continuation runs once ShowDialog pumps messages.
                    task.ContinueWith(x => {
                        TimeSpan tsTimeToSleep = timeWhenProggressFormCanBeClosed - DateTime.Now;
                        if (tsTimeToSleep.CompareTo(TimeSpan.Zero) > 0)
                        {
                            Thread.Sleep(tsTimeToSleep);
                        }
                        if (pf.Visible)
                        {
                            pf.Close();
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    pf.ShowDialog(ownerForm);
                }
            }
            if (task.Exception != null)
            {
                throw task.Exception;
            }

        }
    }
}
