using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry.CollectorLogic
{
    public abstract class TelemetryCollectorLogicBase : ITelemetryCollectorLogic
    {
        protected abstract void collectAction();
        public abstract void Flush();
        /// <summary>
        /// Silently drops measurements with neither tracking id or with a default timestamp; blocks
        /// when 1024 items are queued, and throws once adding is completed.
        /// </summary>
        public void Collect(Measurement data)
        {
            if (string.IsNullOrEmpty(data.PrimaryTrackingId) && string.IsNullOrEmpty(data.SecondaryTrackingId))
                return;

            if (data.Timestamp == DateTime.MinValue)
                return;

            collectQueue.Add(data);
        }
        public TelemetryCollectorLogicBase()
        {
            collectQueue = new BlockingCollection<Measurement>(collectQueueSize);
        }

        // starting the collect task separately, so that child classes can set some variables before it starts running: they may be needed in their collectAction()!
        protected void startCollectTask()
        {
            // Must be called by derived constructors only after their fields are assigned, since
            // collectAction starts running immediately.
            collectTask = Task.Run(collectAction);
        }

        private const int collectQueueSize = 1024;
        protected readonly BlockingCollection<Measurement> collectQueue;
        private Task collectTask;
        protected volatile bool isShuttingDown;

        #region IDisposable support

        public virtual void GracefulShutdown(TimeSpan timeout)
        {
            // Set before completing the queue so a send beginning afterwards sees the shutdown and
            // returns.
            isShuttingDown = true;
            collectQueue.CompleteAdding(); // there should be no more new measurements
            // Throws if startCollectTask was never called; measurements still queued after the
            // timeout are not written.
            collectTask.Wait(timeout);     // wait until what is already in the queue is done
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (!collectQueue.IsAddingCompleted)
                {
                    collectQueue.CompleteAdding();
                    // A failed collect task has nothing left to write; Dispose does not pass its error on.
                    try { collectTask?.Wait(); }
                    catch (AggregateException) { }
                }
                collectQueue.Dispose();
            }

            disposed = true;
        }

        private bool disposed;

        public void Dispose() => Dispose(true);

        #endregion
    }
}
