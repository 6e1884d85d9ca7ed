using System;
using System.Threading.Tasks;
using System.Threading;

namespace RentaZo.Common.Async
{
    /// <summary>
    /// Equivalent to Task (it's the property of this class), which wraps a 'task' object that starts after a delay.
    /// Placed into a dedicated class
    ///     a) because breakpointing an Action, which is a lambda expression, is not an easy task
    ///     b) because an action may have been (future) implemented as a first-class-citizen, making the waiting item smaller but still able to perform delayed execution
    /// </summary>
    public class DelayedTask
    {
        /// <summary>
        /// Task that is executed after a delay.
        /// Similar, but more flexible than Task.Delay(delay).ContinueWith()
        /// (flexible in that the delay may be canceled at any time by calling StartIfNotStarted().
        /// </summary>
        public readonly Task Task;

        /// <summary>
        /// Only cancels the delay; cancellation never reaches the action itself.
        /// </summary>
        readonly CancellationTokenSource delayCancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Create a task that start executing action inmediatelly, or after delay.
        /// action executes at most once.
        /// 
        /// Use StartIfNotStarted() to force immediate action execution.
        /// </summary>
        public DelayedTask(TimeSpan delay, Action action)
        {
            // A negative delay is rejected here, before Task.Delay would reject it.
            if (delay.TotalMilliseconds < 0)
                throw new ArgumentException();

            if (action == null)
                throw new ArgumentNullException("action");

            // A zero delay runs at once on the thread pool and skips the token, so
            // StartIfNotStarted has no effect.
            if (delay.TotalMilliseconds == 0)
            {
                Task = Task.Run(action);
                return;
            }

            // ContinueWith runs whether the delay finishes or is cancelled, so cancelling starts
            // the action early instead of skipping it. Task completes when the action completes,
            // and an exception from the action faults Task.
            Task = Task.Delay(delay, delayCancellationTokenSource.Token).ContinueWith(_ => action());
        }

        /// <summary>
        /// Request the task to be started immediately (cancels any possible delay, does nothing if the task has been already 
        /// started after its delay).
        /// 
        /// This is a contract that may not be respected if we decide to change the Delay() - ContinueWith() core of the implementation.
        /// </summary>
        public void StartIfNotStarted()
        {
            // Calling it again, or after the delay has ended, is harmless.
            delayCancellationTokenSource.Cancel(false);
        }
    }
}
