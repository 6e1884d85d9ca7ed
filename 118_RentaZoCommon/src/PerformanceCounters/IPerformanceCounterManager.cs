/*
 * Callbacks that report server events for performance counters: user login and logout per
 * application, corpus index load and unload per language code, timings for confirmed batch
 * segments, and project deletion. Callers can read PerformanceMeasurementIsEnabled to see whether
 * measurement is on.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.PerformanceCounters
{
  public interface IPerformanceCounterManager
  {
    void OnUserLoggedIn(Guid userGuid, string applicationName);
    void OnUserLoggedOut(Guid userGuid, string applicationName);
    void OnCorpusIndexLoaded(Guid corpusGuid, string combinedLangCode);
    void OnCorpusIndexUnloaded(Guid corpusGuid, string combinedLangCode);
    void OnBatchSegmentConfirmed(List<TimeSpan> timeOfOperations);
    void OnBatchSegmentConfirmedWrapperLevel(List<TimeSpan> timeOfOperations);
    void OnProjectDeleted(Guid serverProjectGuid, PerformanceCounterInfoCollection performanceCounters);

    bool PerformanceMeasurementIsEnabled { get; }
  }
}
