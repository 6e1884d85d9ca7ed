/*
 * Declares the sink that server code reports resource, session and timing events to, plus getters
 * for the two batch-lookup diagnostic managers and a snapshot of real-time counter values.
 * Lifecycle events come in pairs (loaded and unloaded, started and ended, logged in and out), each
 * keyed by a Guid or an identifier. Timing events carry one TimeSpan or a list of them, and each
 * has a plain and a wrapper-level variant.
 */
using RentaZo.Common.Diagnostics;
using RentaZo.Common.ResFx.Heavy;
using System;
using System.Collections.Generic;

namespace RentaZo.Common.PerformanceCounters.Legacy
{
    public interface IPerformanceCounterManager
    {
        /// <summary>
        /// Changes to this setting are reported through OnPerformanceMeasurmentIsEnabledChanged.
        /// </summary>
        bool PerformanceMeasurementIsEnabled { get; }

        DiagnosticManager<CorpusBatchLookupDiagnosticResult> GetCorpusBatchLookupDiagnosticManager();

        RealTimePerformanceCounterDetailedInfo[] GetRealTimePerformanceCounterValues();

        DiagnosticManager<TMBatchLookupDiagnosticResult> GetTMBatchLookupDiagnosticManager();

        void Init();

        /// <summary>
        /// Batch events take a list of durations, while the single-segment events further down take
        /// one TimeSpan.
        /// </summary>
        void OnBatchSegmentConfirmed(List<TimeSpan> timeOfOperations);

        void OnBatchSegmentConfirmedWrapperLevel(List<TimeSpan> timeOfOperations);

        void OnBatchSegmentLookup(List<TimeSpan> timeOfOperations);

        void OnBatchSegmentLookupWrapperLevel(List<TimeSpan> timeOfOperations);

        void OnCorpusBatchLookup(List<TimeSpan> timeOfOperations);

        void OnCorpusBatchLookupWrapperLevel(List<TimeSpan> timeOfOperations);

        /// <summary>
        /// Deletion, document import and export, and project synchronization events all pass a
        /// PerformanceCounterInfoCollection.
        /// </summary>
        void OnCorpusDeleted(Guid corpusGuid, PerformanceCounterInfoCollection performanceCounters);

        void OnCorpusDocumentExportEnded(Guid sessionGuid);

        /// <summary>
        /// The matching Ended call receives only sessionGuid, so that Guid alone links the two
        /// calls.
        /// </summary>
        void OnCorpusDocumentExportStarted(Guid sessionGuid, string corpusName, string initiatorUserName);

        void OnCorpusDocumentImportEnded(Guid sessionGuid);

        void OnCorpusDocumentImportStarted(Guid sessionGuid, string corpusName, string initiatorUserName);

        /// <summary>
        /// A corpus index is identified by the corpus Guid together with combinedLangCode, in both
        /// the load and the unload event.
        /// </summary>
        void OnCorpusIndexLoaded(Guid corpusGuid, string combinedLangCode);

        void OnCorpusIndexUnloaded(Guid corpusGuid, string combinedLangCode);

        void OnCorpusSegmentLookup(TimeSpan timeOfOperation);

        void OnCorpusSegmentLookupWrapperLevel(TimeSpan timeOfOperation);

        void OnDocumentExported(PerformanceCounterInfoCollection performanceCounters);

        void OnDocumentImported(PerformanceCounterInfoCollection performanceCounters);

        /// <summary>
        /// The unload event receives only documentIdentifier, so that identifier alone must match
        /// the loaded document.
        /// </summary>
        void OnDocumentLoaded(Guid serverProjectGuid, string documentIdentifier);

        void OnDocumentUnloaded(string documentIdentifier);

        void OnLicenseReturned(Guid licenseGuid);

        /// <summary>
        /// A long operation is matched by both its session Guid and its tag.
        /// </summary>
        void OnLongOperationEnded(Guid sessionGuid, LifecycleManagedResourceTag tag);

        void OnLongOperationStarted(Guid sessionGuid, LifecycleManagedResourceTag tag);

        /// <summary>
        /// The misspelt member name is part of the contract, and implementers must match it
        /// exactly.
        /// </summary>
        void OnPerformanceMeasurmentIsEnabledChanged(bool isEnabled);

        void OnProjectDeleted(Guid serverProjectGuid, PerformanceCounterInfoCollection performanceCounters);

        void OnProjectSynchronized(PerformanceCounterInfoCollection performanceCounters);

        void OnSegmentConfirmed(TimeSpan timeOfOperation);

        void OnSegmentConfirmedWrapperLevel(TimeSpan timeOfOperation);

        void OnSegmentLookup(TimeSpan timeOfOperation);

        void OnSegmentLookupWrapperLevel(TimeSpan timeOfOperation);

        void OnServerShuttingDown();

        void OnTBCorrupted(Guid tbGuid);

        void OnTBDeleted(Guid tbGuid, PerformanceCounterInfoCollection performanceCounters);

        void OnTBLoaded(Guid tbGuid);

        void OnTBRepaired(Guid tbGuid);

        void OnTBUnloaded(Guid tbGuid);

        void OnTMCorrupted(Guid tmGuid);

        void OnTMDeleted(Guid tmGuid, PerformanceCounterInfoCollection performanceCounters);

        void OnTMLoaded(Guid tmGuid);

        void OnTMRepaired(Guid tmGuid);

        void OnTMUnloaded(Guid tmGuid);

        void OnUserLoggedIn(Guid userGuid, string applicationName);

        void OnUserLoggedOut(Guid userGuid, string applicationName);
    }
}
