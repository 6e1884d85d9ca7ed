/*
 * Implements the corpus lookup interface for the project by handing lookups, settings queries and
 * batch calls to the ProjectCorpusManager singleton. Opening a hit instead asks ClientApplication
 * to show the corpus document at the hit's row, and the loading check goes to CorpusFunctions.
 * Events raised by the manager are re-raised through this object's own events once
 * RegisterCorpusEvents has subscribed to them, and UnRegisterCorpusEvents removes those
 * subscriptions. Batch lookups follow a begin, lookup, end sequence on the manager.
 */
using System;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Project;
using RentaZo.Application;

namespace RentaZo.Project {
    public class CorpusLookupProvider : ICorpusLookupProvider {
        public CorpusSegmentLookupResult Lookup(
            Segment segment,
            Segment precedingSegment,
            Segment followingSegment,
            string contextID,
            CorpusLookupSettings settings
            ) {
            // Synchronous lookup; the neighbouring segments and context ID are passed through
            // unchanged.
            return ProjectCorpusManager.Instance.Lookup(segment, precedingSegment, followingSegment,
                contextID, settings);
        }

        public bool AsyncLookup(
            Segment segment,
            Segment precedingSegment,
            Segment followingSegment,
            string contextID,
            int lookupSessionId,
            CorpusLookupSettings settings) {
            // The bool is the manager's answer; the forwarded HitReady and LookupEnded events
            // carry a lookupSessionId that can be compared with the one passed here.
            return ProjectCorpusManager.Instance.AsyncLookup(segment, precedingSegment, followingSegment,
                contextID, lookupSessionId, settings);
        }

        public bool HitOpenInCorpusDocuments(CorpusHit hit) {
            // The row index is cast to int before being passed on, and the result is whatever
            // ClientApplication returns.
            return ClientApplication.Instance.ShowCorpusEditDocument(
                hit.SourceResourceGuid,
                hit.CorpusRow.DocumentGuid,
                (int)hit.CorpusRow.DocumentRowIndex);
        }

        public void RegisterCorpusEvents() {
            // Each call adds another subscription, so calling this twice makes every event fire
            // twice through this object; pair each call with UnRegisterCorpusEvents.
            ProjectCorpusManager.Instance.HitReady += new CorpusHitDelegate(OnCorpusHitReadyInBackground);
            ProjectCorpusManager.Instance.LookupStarted += new EventHandler(OnCorpusLookupStartedInBackground);
            ProjectCorpusManager.Instance.LookupEnded += new CorpusLookupEndedDelegate(OnCorpusLookupEndedInBackground);
            ProjectCorpusManager.Instance.LookupError += new AsyncLookupHandlerBase.ProcessingErrorDelegate(OnLookupErrorInBackground);
        }

        public void UnRegisterCorpusEvents() {
            // Removal works with fresh delegate instances because delegates compare equal when
            // their target and method match.
            ProjectCorpusManager.Instance.HitReady -= new CorpusHitDelegate(OnCorpusHitReadyInBackground);
            ProjectCorpusManager.Instance.LookupStarted -= new EventHandler(OnCorpusLookupStartedInBackground);
            ProjectCorpusManager.Instance.LookupEnded -= new CorpusLookupEndedDelegate(OnCorpusLookupEndedInBackground);
            ProjectCorpusManager.Instance.LookupError -= new AsyncLookupHandlerBase.ProcessingErrorDelegate(OnLookupErrorInBackground);
        }

        /// <summary>
        /// Unlike the other members, this asks CorpusFunctions rather than the manager.
        /// </summary>
        public bool IsAsynchronousCorpusLoadingInProgress() {
            return CorpusFunctions.IsAsynchronousCorpusLoadingInProgress();
        }

        public CorpusSettings GetCorpusSettingsForCorpusOrDefault(Guid guid) {
            return (ProjectCorpusManager.Instance.CorpusSettingsManager.GetCorpusSettingsForCorpusOrDefault(guid));
        }

        #region Event forwarders
        private void OnCorpusHitReadyInBackground(
            Segment text, CorpusHit[] corphits, LSCHit[] lschits, int lookupSessionId) {
            // Copying the event to a local first means a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference; with no
            // subscribers the event is dropped.
            CorpusHitDelegate handler = HitReady;
            if (handler != null)
                handler(text, corphits, lschits, lookupSessionId);
        }

        private void OnCorpusLookupStartedInBackground(object sender, EventArgs e) {
            EventHandler handler = LookupStarted;
            if (handler != null)
                handler(sender, e);
        }

        private void OnCorpusLookupEndedInBackground(int lookupSessionId) {
            CorpusLookupEndedDelegate handler = LookupEnded;
            if (handler != null)
                handler(lookupSessionId);
        }

        private void OnLookupErrorInBackground(Exception e) {
            CorpusLookupErrorDelegate handler = LookupError;
            if (handler != null)
                handler(e);
        }

        /// <summary>
        /// These stay silent until RegisterCorpusEvents links them to the manager.
        /// </summary>
        public event CorpusHitDelegate HitReady;
        public event EventHandler LookupStarted;
        public event CorpusLookupEndedDelegate LookupEnded;
        public event CorpusLookupErrorDelegate LookupError;
        #endregion

        #region Block lookup
        /// <summary>
        /// start a batch lookup. The method sets up the lookup plan for the lookup of the given terms, but it does not perform the lookup.
        /// </summary>
        public void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null) {
            // A null corpusFilter is forwarded as is; BatchLookupBest and then EndBatchLookupBest
            // are the later steps of the same batch.
            ProjectCorpusManager.Instance.BeginBatchLookupBest(options, corpusFilter);
        }

        /// <summary>
        /// end a batch lookup.
        /// </summary>
        public void EndBatchLookupBest() {
            ProjectCorpusManager.Instance.EndBatchLookupBest();
        }

        /// <summary>
        /// Performs a batch lookup according to the given options.
        /// </summary>
        public CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options) {
            // The result is the manager's two-dimensional array, each cell of which holds an array
            // of hits.
            return ProjectCorpusManager.Instance.BatchLookupBest(segments, precedingSegments, followingSegments, contextIDs, options);
        }
        #endregion
    }
}
