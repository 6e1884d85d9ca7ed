/*
 * Caches collected measurements in a local data store and later forwards them in batches to an
 * ingestion server. The base class's background task drains the bounded queue into the store
 * through an insert DAL. The scheduler raises SendNow and DeleteExpiredNow from its timers, and
 * Flush calls the same send path directly. Sends are serialized by sendLock: each one reads the
 * pending rows, passes them to the batch sender and marks rows up to the returned ID as processed.
 * isShuttingDown, isOperationRunning and finishedEvent let GracefulShutdown wait for a send that
 * is in progress.
 */
using RentaZo.Telemetry.Measurements;
using RentaZo.Telemetry.Scheduler;
using RentaZo.Telemetry.Sender;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace RentaZo.Telemetry.CollectorLogic
{
    /// <summary>
    /// Built only through Create. The constructor subscribes to the scheduler and starts the
    /// collect task, so an instance is active as soon as it exists.
    /// </summary>
    public class CachedTelemetryCollectorLogic : TelemetryCollectorLogicBase
    {
        private readonly IBatchTelemetrySender dataTransporter;
        private readonly ITelemetryCacheScheduler telemetryScheduler;
        private readonly IDataStoreDALFactory storeDALFactory;
        private readonly ILocalTelemetryPreferencesProvider localTelemetryPreferencesProvider;
        private readonly IServerTelemetryPreferencesProvider serverTelemetryPreferencesProvider;
        private readonly ITelemetryLogger logger;
        /// <summary>
        /// Set at the end of a send that finished after shutdown began, and GracefulShutdown waits
        /// on it. It is never reset, so once it is set every later wait returns at once.
        /// </summary>
        private readonly ManualResetEventSlim finishedEvent = new ManualResetEventSlim(false);
        /// <summary>
        /// True while a send holds sendLock. It is volatile because GracefulShutdown reads it from
        /// another thread without taking the lock.
        /// </summary>
        private volatile bool isOperationRunning;
        /// <summary>
        /// Serializes timer sends and Flush, so two sends never read and mark the same pending rows
        /// at the same time.
        /// </summary>
        private readonly object sendLock = new object();
        private bool disposed;

        // constructor is private, TelemetryCollector can construct my instances using my static factory
        private CachedTelemetryCollectorLogic(
            IDataStoreDALFactory storeDALFactory,
            ITelemetryCacheScheduler telemetryScheduler,
            IBatchTelemetrySender dataTransporter,
            ILocalTelemetryPreferencesProvider localTelemetryPreferencesProvider,
            IServerTelemetryPreferencesProvider serverTelemetryPreferencesProvider,
            ITelemetryLogger logger)
        {
            this.storeDALFactory = storeDALFactory;
            this.dataTransporter = dataTransporter;
            this.localTelemetryPreferencesProvider = localTelemetryPreferencesProvider;
            this.serverTelemetryPreferencesProvider = serverTelemetryPreferencesProvider;
            this.logger = logger;
            this.telemetryScheduler = telemetryScheduler;

            // Outside test mode the timer send passes skipIfNotEnough as true, letting the sender
            // hold back a small batch; in test mode every tick sends whatever is pending. The
            // lambda reads the test mode flag on each tick, not once at construction.
            this.telemetryScheduler.SendNow += () => sendPending(!localTelemetryPreferencesProvider.IsTelemetryTestMode);
            this.telemetryScheduler.DeleteExpiredNow += deleteExpired;

            // Started last, so the fields that collectAction and the event handlers use are
            // already assigned, as the base class requires.
            startCollectTask();
        }

        protected override void collectAction()
        {
            // One insert DAL stays open for the whole life of the task. The loop blocks while the
            // queue is empty and ends only after CompleteAdding has been called and the queue has
            // drained; only then is the DAL disposed.
            using (var dataStoreDAL = storeDALFactory.CreateForInsert())
                foreach (var measurement in collectQueue.GetConsumingEnumerable())
                    dataStoreDAL.InsertMeasurement(measurement.Timestamp, measurement.ToJsonString());
        }

        // implementing abstract method stub
        public override void Flush()
        {
            // Sends whatever is pending even when it is below the sender's preferred batch size.
            // It runs synchronously on the caller's thread and first waits for any timer send that
            // holds the lock.
            sendPending(skipIfNotEnough: false);
        }

        // overriding so that send to network has a chance to run before return
        public override void GracefulShutdown(TimeSpan timeout)
        {
            // The base call sets isShuttingDown before waiting, so any send that takes the lock
            // from this point on returns without sending but still sets finishedEvent in its
            // finally block.
            base.GracefulShutdown(timeout); // completes the collectQueue and waits for pending measurements to be written to cache db

            // let's wait for the current server flush operation to finish (may be the last one)
            if (isOperationRunning)
                finishedEvent.Wait(timeout);
        }

        /// <summary>
        /// Entry point for every send. It returns quietly when local collection is off, and it
        /// catches and logs any exception so that a failing send never escapes into a timer
        /// callback or into Flush.
        /// </summary>
        private void sendPending(bool skipIfNotEnough)
        {
            if (!localTelemetryPreferencesProvider.IsLocalTelemetryCollectionEnabled)
                return;

            lock (sendLock)
            {
                isOperationRunning = true;
                try
                {
                    if (isShuttingDown) // flags reset handled by finally block
                        return;

                    gatherAndSendPendingMeasurements(skipIfNotEnough);
                }
                catch (Exception ex)
                {
                    logger.WriteError("Error during execution of sendPending (CachedTelemetryCollectorLogic)", ex);
                }
                finally
                {
                    isOperationRunning = false;

                    if (isShuttingDown) // a shutdown started while we were processing: signal that the operation has finished
                        finishedEvent.Set();
                }
            }
        }

        /// <summary>
        /// Example: with rows 1 to 10 pending and a sender that returns 7, rows up to 7 are marked
        /// processed and rows 8 to 10 stay pending for the next call. A null return marks nothing.
        /// </summary>
        private void gatherAndSendPendingMeasurements(bool skipIfNotEnough)
        {
            using (var dataStoreDAL = storeDALFactory.CreateForMaintenance())
            {
                // The ID read here becomes the bound for the pending read, which fixes the set of
                // rows this send considers while the collect task keeps inserting.
                long? currentLastId = dataStoreDAL.GetCurrentLastId();
                if (!currentLastId.HasValue) // empty, no latest ID yet
                    return;

                List<MeasurementJson> pendingMeasurements = dataStoreDAL.GetPendingMeasurements(currentLastId.Value);

                if (pendingMeasurements.Count == 0)
                    return;

                long? lastProcessedId = dataTransporter.Send(pendingMeasurements, skipIfNotEnough);

                // now set processed
                if (lastProcessedId.HasValue)
                {
                    dataStoreDAL.SetMeasurementsProcessed(lastProcessedId.Value);
                    // The server preference wins when it has a value, then the local one, then
                    // true, and only an explicit false deletes the rows just sent. For example,
                    // server null and local false gives false, so rows up to lastProcessedId are
                    // deleted.
                    if (!(serverTelemetryPreferencesProvider?.IsHistoryEnabled ?? localTelemetryPreferencesProvider?.IsHistoryEnabled ?? true))
                        dataStoreDAL.DeleteSentMeasurements(lastProcessedId.Value);
                }
            }
        }

        /// <summary>
        /// Runs on a scheduler tick with the cutoff time the scheduler computed. Errors are logged
        /// so that they do not escape the timer callback.
        /// </summary>
        private void deleteExpired(DateTime timestamp)
        {
            try
            {
                using (var dataStoreDAL = storeDALFactory.CreateForMaintenance())
                    dataStoreDAL.DeleteExpiredMeasurements(timestamp);
            }
            catch (Exception ex)
            {
                logger.WriteError("Error during execution of deleteExpired (CachedTelemetryCollectorLogic)", ex);
            }
        }

        // we need to dispose the scheduler so that we don't cause exceptions after Telemetry main class has already disposed the collector logic
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            // The scheduler's timers are stopped before the base class completes and disposes the
            // queue.
            if (disposing)
                telemetryScheduler.Dispose();

            base.Dispose(disposing);

            disposed = true;
        }

        // static factory method to get easy-to-read code at the caller.
        public static ITelemetryCollectorLogic Create(
            string globalAppDataDir,
            TimeSpan measurementExpirationTime,
            IProductInformationProvider productInformationProvider,
            IDataStoreDALFactory dataStoreDALFactory,
            ILocalTelemetryPreferencesProvider localTelemetryPreferencesProvider,
            IServerTelemetryPreferencesProvider serverTelemetryPreferencesProvider,
            ITelemetryLogger logger)
              => new CachedTelemetryCollectorLogic(
                     dataStoreDALFactory,
                     TelemetryCacheSchedulerBase.Create(measurementExpirationTime, localTelemetryPreferencesProvider.IsTelemetryTestMode),
                     TelemetrySender.CreateBatchSender(globalAppDataDir, productInformationProvider.GetProductName(), productInformationProvider.GetProductVersion(), logger),
                     localTelemetryPreferencesProvider,
                     serverTelemetryPreferencesProvider,
                     logger);
    }
}
