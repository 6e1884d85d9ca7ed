/*
 * Turns raw progress-percent events into throttled callbacks that carry the current percent and an
 * estimated time remaining. Observe subscribes the instance to the observable's ProgressChanged
 * event and starts a background loop that calls NotifyProgress every 500 ms. ProgressChanged
 * records samples in 500 ms time buckets in a short list, newest first. NotifyProgress derives a
 * rate from the newest and oldest buckets. The list is shared between the event thread and the
 * loop, so both take syncRoot. Dispose stops the loop, unsubscribes and sends one last forced
 * callback.
 */
namespace RentaZo.ClientBackup.Logic.Common
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using static ClientBackup.Logic.Common.ProgressObserver;

    /// <summary>
    /// Executes a task at a given interval.
    /// </summary>
    public class ProgressObserver : IDisposable
    {
        private readonly IProgressObservable progressObservable;

        private readonly NotifyProgressCallback notifyProgressCallback;

        /// <summary>
        /// The sample window; divided by the bucket width it caps the list at 5000 / 500 = 10
        /// buckets.
        /// </summary>
        private readonly TimeSpan observedTimeInterval = TimeSpan.FromMilliseconds(5000);

        /// <summary>
        /// Both the callback period and the width of each time bucket.
        /// </summary>
        private readonly TimeSpan notificationInterval = TimeSpan.FromMilliseconds(500);

        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Holds the newest bucket at First and the oldest at Last; each node is one bucket's
        /// latest percent.
        /// </summary>
        private readonly LinkedList<Progress> progresses = new LinkedList<Progress>();

        private readonly object syncRoot = new object();

        private ProgressObserver(IProgressObservable progressObservable, NotifyProgressCallback notifyProgressCallback)
        {
            this.progressObservable = progressObservable ?? throw new ArgumentNullException(nameof(progressObservable));
            this.notifyProgressCallback = notifyProgressCallback ?? throw new ArgumentNullException(nameof(notifyProgressCallback));
        }

        public delegate void NotifyProgressCallback(double progressPercent, TimeSpan? estimatedTimeRemaining);

        /// <summary>
        /// Cancels the execution.
        /// </summary>
        public void Dispose()
        {
            // Cancelling first makes the loop and any later unforced NotifyProgress stay silent,
            // so only the forced call below reaches the callback.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            progressObservable.ProgressChanged -= ProgressChanged;

            // Forced, because cancellation is already requested and an unforced call would skip
            // the callback.
            NotifyProgress(forceNotify: true);
        }

        /// <summary>
        /// Begins the observation.
        /// </summary>
        public static IDisposable Observe(IProgressObservable progressObservable, NotifyProgressCallback notifyProgressCallback)
        {
            var progressObserver = new ProgressObserver(progressObservable, notifyProgressCallback);
            progressObservable.ProgressChanged += progressObserver.ProgressChanged;
            progressObserver.BeginObserve();
            return progressObserver;
        }

        /// <summary>
        /// Begins the observation.
        /// </summary>
        private void BeginObserve()
        {
            // Seeds a 0% bucket at the current time, rounded down to a 500 ms boundary, so
            // ProgressChanged always finds a First node and the rate has a starting point.
            progresses.AddFirst(new Progress((DateTime.Now.Ticks / notificationInterval.Ticks) * notificationInterval.Ticks, 0));
            Task.Run(async () =>
            {
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    NotifyProgress(forceNotify: false);

                    try
                    {
                        // Cancelling the token ends the delay early with TaskCanceledException,
                        // which is swallowed so the while check can end the loop.
                        await Task.Delay(notificationInterval, cancellationTokenSource.Token);
                    }
                    catch (TaskCanceledException)
                    {
                    }
                }
            });
        }

        private void NotifyProgress(bool forceNotify = false)
        {
            lock (this.syncRoot)
            {
                if (progresses.Count == 0)
                {
                    return;
                }

                var firstProgress = this.progresses.First.Value;
                var lastProgress = this.progresses.Last.Value;

                // Positive because First is newer than Last; both are bucket starts, so this is a
                // multiple of 500 ms.
                var elapsedTime = new DateTime(firstProgress.TimeFrame) - new DateTime(lastProgress.TimeFrame);
                var totalProgressPercentInTimeObservation = firstProgress.Value - lastProgress.Value;

                TimeSpan? estimatedTimeRemaining = null;
                // An estimate needs at least 2 s of history and some change. Otherwise it stays
                // null, which also avoids dividing by a zero rate.
                if (elapsedTime >= TimeSpan.FromSeconds(2) && totalProgressPercentInTimeObservation != 0)
                {
                    var totalProgressPercentRemaining = 100 - firstProgress.Value;
                    // Remaining percent divided by percent per second; for example 40% now and 30%
                    // 4.5 s earlier gives 10 / 4.5 ≈ 2.22 %/s, and (100 − 40) / 2.22 ≈ 27 s.
                    estimatedTimeRemaining = TimeSpan.FromSeconds(totalProgressPercentRemaining / (totalProgressPercentInTimeObservation / elapsedTime.TotalSeconds));
                }

                // After Dispose only the forced call passes, so the callback fires once more at
                // most.
                if (!cancellationTokenSource.IsCancellationRequested || forceNotify)
                {
                    this.notifyProgressCallback(firstProgress.Value, estimatedTimeRemaining);
                }
            }
        }

        private void ProgressChanged(double progressPercent)
        {
            lock (this.syncRoot)
            {
                // Rounds the current time down to a 500 ms bucket; all events in the same bucket
                // overwrite one node.
                var currentMillis = (DateTime.Now.Ticks / notificationInterval.Ticks) * notificationInterval.Ticks;
                var currentProgress = this.progresses.First.Value;

                if (currentProgress.TimeFrame == currentMillis)
                {
                    currentProgress.Value = progressPercent;
                }
                else
                {
                    this.progresses.AddFirst(new Progress(currentMillis, progressPercent));
                }

                // Trims the oldest buckets so the estimate covers at most about the last 5
                // seconds.
                while (this.progresses.Count > this.observedTimeInterval.Ticks / notificationInterval.Ticks)
                {
                    this.progresses.RemoveLast();
                }
            }
        }

        private class Progress
        {
            public Progress(long timeFrame, double value)
            {
                this.TimeFrame = timeFrame;
                this.Value = value;
            }

            public long TimeFrame { get; }

            public double Value { get; set; }
        }
    }
}
