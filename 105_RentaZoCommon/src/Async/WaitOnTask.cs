using System;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;

namespace RentaZo.Common.Async
{
    /// <summary>
    /// Creates a barrier on a Task<>, and provides a easy-to-read Wait functions
    /// </summary>
    public class WaitOnTask
    {
        /// <summary>
        /// Volatile because the continuation writes these fields on a pool thread.
        /// </summary>
        volatile bool ready;
        volatile Task[] tasks;
        readonly object sync = new object();

        public WaitOnTask()
        {
            ready = true;
        }

        public WaitOnTask(Task task)
        {
            SetTask(task);
        }

        /// <summary>
        /// Sets and executes the specified task. From this moment, until the task has been finished, any Wait() calls will wait until the current task is finished.
        /// </summary>
        public void SetTask(Task task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            // A task that has already finished is not stored, and the object becomes ready
            // immediately.
            if (task.IsCompleted)
            {
                // no more need to wait for it
                ready = true;
                return;
            }

            var current = new [] { task };
            lock (sync)
            {
                ready = false;
                tasks = current;
            }

            // Sets ready on any outcome, faulted or cancelled included. The state of a newer
            // SetTask or SetTasks call is left alone by the older continuation.
            task.ContinueWith(t =>
            {
                lock (sync)
                {
                    if (tasks != current) return;
                    ready = true;
                    tasks = null;
                }
            });
        }

        /// <summary>
        /// Sets and executes the specified task. From this moment, until the task has been finished, any Wait() calls will wait until the current task is finished.
        /// </summary>
        public void SetTasks(params Task[] tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException("task");

            // Ready at once only if every task has already finished, in any state, including
            // faulted or cancelled. An empty array counts as finished.
            if (Array.TrueForAll(tasks, t => t != null && t.IsCompleted))
            {
                // we don't need to wait for it
                ready = true;
                return;
            }

            lock (sync)
            {
                ready = false;
                // The caller's array is kept as it is, not copied.
                this.tasks = tasks;
            }

            Task.Factory.ContinueWhenAll(tasks, _ =>
            {
                lock (sync)
                {
                    if (this.tasks != tasks) return;
                    ready = true;
                    this.tasks = null;
                }
            });
        }

        /// <summary>
        /// Waits (if needed) until the info task is completed.
        /// </summary>
        public void Wait(CancellationTokenSource cancellationToken = null)
        {
            if (ready) return;

            // Local copy, because the continuation may null the field after the ready check.
            Task[] tasks = this.tasks;
            if (tasks == null) return;

            // Throws AggregateException if any task faulted, and OperationCanceledException when
            // the token is cancelled.
            if (cancellationToken == null)
                Task.WaitAll(tasks);
            else
                Task.WaitAll(tasks, cancellationToken.Token);
        }

        /// <summary>
        /// The call is compiled away in builds without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public void AssertIsReady()
        {
            if (!ready)
                throw new Exception("assert failed");
        }

        public bool IsReady
        {
            get
            {
                return ready;
            }
        }

        /// <summary>
        /// The returned task awaiter is already initialized
        /// e.g. this method returns a task that is (and always will be) ready already
        /// </summary>
        public static WaitOnTask Ready()
        {
            return new WaitOnTask { ready = true };
        }
    }
}
