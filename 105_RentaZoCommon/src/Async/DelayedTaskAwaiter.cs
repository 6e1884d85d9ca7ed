using System;
using System.Threading.Tasks;
using System.Threading;

namespace RentaZo.Common.Async
{
    /// <summary>
    /// Waits a task that does not exist
    /// </summary>
    public class DelayedTaskAwaiter
    {

        /// <summary>
        /// Volatile because the continuation sets these fields on a pool thread while callers read
        /// them.
        /// </summary>
        volatile bool ready;
        volatile DelayedTask task;
        readonly object sync = new object();

        /// <summary>
        /// Holds no task and starts ready, so the wait methods return at once.
        /// </summary>
        public DelayedTaskAwaiter()
        {
            ready = true;
        }

        public DelayedTaskAwaiter(DelayedTask task)
        {
            SetTask(task);
        }

        /// <summary>
        /// Sets and executes the specified task. From this moment, until the task has been finished, any Wait() calls will wait until the current task is finished.
        /// </summary>
        public void SetTask(DelayedTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            // Already finished: no task is stored and ready is set right away.
            if (task.Task.IsCompleted)
            {
                // we don't need to wait for it
                ready = true;
                return;
            }

            lock (sync)
            {
                ready = false;
                this.task = task;
            }

            // Clears the task when it ends, whatever the outcome. If SetTask is called again
            // before an earlier task ends, that earlier continuation leaves the newer task alone.
            task.Task.ContinueWith(t =>
                {
                    lock (sync)
                    {
                        if (this.task != task) return;
                        ready = true;
                        this.task = null;
                    }
                });
        }

        /// <summary>
        /// Forces the task to be started immediately, or does nothing if the task has been already started.
        /// </summary>
        public void StartIfNotStarted()
        {
            if (ready) return;

            task?.StartIfNotStarted();
        }

        /// <summary>
        /// Wait until the task is completed.
        /// 
        /// Includes a StartIfNotStarted() in order to avoid waiting on a task that was never started.
        /// </summary>
        public void StartIfNotStartedAndWait(CancellationTokenSource cancellationToken = null)
        {
            if (ready) return;

            // Local copy, because the continuation may null the field between the check and the
            // use.
            DelayedTask task = this.task;
            if (task == null) return;

            // Cancels the delay first, otherwise this could block for the whole delay.
            task.StartIfNotStarted();

            // Wait rethrows a faulted action as AggregateException; with a token it throws
            // OperationCanceledException when cancelled.
            if (cancellationToken == null)
                task.Task.Wait();
            else
                task.Task.Wait(cancellationToken.Token);
        }

        /// <summary>
        /// The returned task awaiter is already initialized
        /// e.g. this method returns a task that is (and always will be) ready already
        /// </summary>
        public static DelayedTaskAwaiter Ready()
        {
            // Same state as the parameterless constructor.
            return new DelayedTaskAwaiter {ready = true};
        }
    }
}
