using System;
using RentaZo.Common.Project;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Contract for looking up a segment, with its neighbours as context, in reference corpora.
    /// Results come synchronously, through events, or in batches between BeginBatchLookupBest and
    /// EndBatchLookupBest.
    /// </summary>
    public interface ICorpusLookupProvider
    {
        /// <summary>
        /// Performs an asynchronous lookup. To get the results of the lookup, either register the HitReady delegate,
        /// or wait for LookupEnded to be called.
        /// </summary>
        bool AsyncLookup(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID, int lookupSessionId, CorpusLookupSettings settings);

        /// <summary>
        /// Performs a synchronous corpus lookup.
        /// </summary>
        /// <param name="segment">The segment passed to the lookup.</param>
        /// <param name="precedingSegment">The preceding segment.</param>
        /// <param name="followingSegment">The following segment.</param>
        /// <param name="contextID">Not used.</param>
        /// <param name="settings">Lookup settings.</param>
        CorpusSegmentLookupResult Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID, CorpusLookupSettings settings);

        /// <summary>
        /// Determines whether the given hit is in one of the open corpus documents or not.
        /// </summary>
        /// <param name="hit">The hit to check.</param>
        bool HitOpenInCorpusDocuments(CorpusHit hit);

        /// <summary>
        /// Method to be called by the client code to register its preferences in the corpus lookup provider.
        /// </summary>
        void RegisterCorpusEvents();

        /// <summary>
        /// Method to be called by the client code to unregister update events from the corpus lookup provider. 
        /// </summary>
        void UnRegisterCorpusEvents();

        /// <summary>
        /// Gets fired whenever a hit is ready from the corpus lookup process.
        /// </summary>
        event CorpusHitDelegate HitReady;

        /// <summary>
        /// Gets fired whenever a lookup in the corpus documents starts.
        /// </summary>
        event EventHandler LookupStarted;

        /// <summary>
        /// Gets fired whenever a lookup in the corpus documents is finished.
        /// </summary>
        event CorpusLookupEndedDelegate LookupEnded;

        /// <summary>
        /// Gets fired whenever a corpus lookup error occurs.
        /// </summary>
        event CorpusLookupErrorDelegate LookupError;
        /// <summary>
        /// Tells whether the asynchronous corpus loading is in progress. If it is in progress, the lookup returns no hits and
        /// also signals a LookupError.
        /// </summary>
        /// <returns>Returns true if the asynchronous corpus loading is in progress</returns>
        bool IsAsynchronousCorpusLoadingInProgress();

        /// <summary>
        /// Enables the batch lookup service for the corpus provider. If enabled, the lookup functions will pass
        /// the requests to the batch lookup system, where there are further optimizations.
        /// </summary>
        /// <param name="options">The lookup settings to use for the batch lookup.</param>
        /// <param name="corpusFilter">A filter of corpora to look up in. If null, all corpora should be used.</param>
        void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null);

        /// <summary>
        /// Closes the batch lookup. Call this once all lookups are finished to flush memory allocated only for the batch operation.
        /// </summary>
        void EndBatchLookupBest();


        /// <summary>
        /// Performs a batch lookup of segments in the provided corpora collection. Note that the return value of the function
        /// does not reference an individual segment, but an aggregate result of all requested corpora. It is guaranteed that
        /// there are as many of the inner arrays as many corpora there were in total in the open files collection.
        /// </summary>
        /// <param name="segments">Required list of segments where all members have a value. Must have the same count as precedingSegments and followingSegments.</param>
        /// <param name="precedingSegments">Required list of the preceding segments corresponding to each of the lookup segments. Must have the same count as segments and followingSegments.</param>
        /// <param name="followingSegments">Required list of the following segments corresponding to each of the lookup segments. Must have the same count as segments and precedingSegments.</param>
        /// <param name="contextIDs">Not used.</param>
        /// <param name="options">Lookup settings to use.</param>
        /// <returns>An array for each referenced corpus. Each array contains the corpus contextual hits for each lookup segment.</returns>
        CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs,CorpusLookupSettings options);


        /// <summary>
        /// Gets the settings that are set for the given corpus. If not found, the default settings will be returned.
        /// </summary>
        /// <param name="guid">The GUID of the corpus.</param>
        CorpusSettings GetCorpusSettingsForCorpusOrDefault(Guid guid);
    }
}
