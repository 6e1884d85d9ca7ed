/*
 * Looks up embedded matches for one document row on a thread-pool thread and reports the results
 * through events. AsyncLookup raises LookupStarted, reads the row's embedded matches and sorts
 * them by runtime type into fuzzy, MT and terminology arrays wrapped in Hits. It then raises
 * HitReady followed by LookupEnded. On an exception it logs the error and raises LookupError
 * instead of LookupEnded. Every event fires on the pool thread. The session id is passed through
 * unchanged, so subscribers can tie results to the request.
 */
using System;
using System.Linq;
using System.Threading;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Translation.Lookup
{
    class EmbeddedMatchLookupHandler
    {
        public event EmbeddedMatchReadyHandler HitReady;
        public event EventHandler LookupStarted;
        public event EmbeddedMatchLookupEndedDelegate LookupEnded;
        public event EmbeddedMatchLookupErrorDelegate LookupError;

        private readonly DocumentAccessor document;


        public EmbeddedMatchLookupHandler(DocumentAccessor document)
        {
            if (document == null)
                throw new ArgumentNullException();

            this.document = document;
        }

        public void AsyncLookup(int rowIdx, int lookupSessionId)
        {
            ThreadPool.QueueUserWorkItem(dummy =>
            {
                onLookupStarted(this, null);
                try
                {
                    // An out-of-range row ends the work silently after LookupStarted, with no
                    // HitReady, LookupEnded or LookupError.
                    if (rowIdx >= document.RowCount) return;

                    var matches = document.GetEmbeddedSegmentMatches(rowIdx);

                    // Matches of any other type are dropped. A terminology match is kept only
                    // while its stored hash equals the current Source.GetHashCode() of the row.
                    // The Hits constructor materializes these lazy queries inside the try, so
                    // errors raised while filtering reach the catch.
                    var hits = new Hits(
                        matches
                            .Where(m => m is EmbeddedFuzzyExactMatch)
                            .Select(m => new EmbeddedFuzzyHit(m as EmbeddedFuzzyExactMatch)),

                        matches
                            .Where(m => m is EmbeddedMTMatch)
                            .Select(m => new EmbeddedMTHit(m as EmbeddedMTMatch)),

                        matches
                            .Where(m => m is EmbeddedTerminologyMatch)
                            .Where(m => (m as EmbeddedTerminologyMatch).CorrespondingRowsSourceHash == document[rowIdx].Source.GetHashCode())
                            .Select(m => new EmbeddedTerminologyHit(m as EmbeddedTerminologyMatch)));

                    // onHitReady reads the row's Source again at the moment the event is raised.
                    onHitReady(rowIdx, hits, lookupSessionId);
                    onLookupEnded(lookupSessionId);
                }
                catch (Exception e)
                {
                    Log.WriteError("Embedded match lookup failed.", e);
                    onLookupError(e);
                }
            });
        }

        private void onHitReady(int rowId, Hits hits, int lookupSessionId)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot cause a NullReferenceException; the same pattern is used below.
            var handler = HitReady;

            if (handler != null)
                handler(document[rowId].Source, hits, lookupSessionId);
        }

        private void onLookupStarted(object sender, EventArgs e)
        {
            var handler = LookupStarted;

            if (handler != null)
                handler(sender, e);
        }

        private void onLookupError(Exception e)
        {
            EmbeddedMatchLookupErrorDelegate handler = LookupError;

            if (handler != null)
                handler(e);
        }

        private void onLookupEnded(int lookupSessionId)
        {
            var handler = LookupEnded;

            if (handler != null)
                handler(lookupSessionId);
        }

        public delegate void EmbeddedMatchReadyHandler(Segment text, Hits hits, int lookupSessionId);
        public delegate void EmbeddedMatchLookupEndedDelegate(int lookupSessionId);
        public delegate void EmbeddedMatchLookupErrorDelegate(Exception exceptions);

        /// <summary>
        /// Each array is filled once by ToArray and is empty rather than null when a category has
        /// no matches.
        /// </summary>
        public class Hits
        {
            public EmbeddedFuzzyHit[] FuzzyHits { get; private set; }
            public EmbeddedMTHit[] MTHits { get; private set; }
            public EmbeddedTerminologyHit[] TerminologyHits { get; private set; }

            public Hits(
                System.Collections.Generic.IEnumerable<EmbeddedFuzzyHit> fuzzyMatches,
                System.Collections.Generic.IEnumerable<EmbeddedMTHit> mtMatched,
                System.Collections.Generic.IEnumerable<EmbeddedTerminologyHit> terminologyMatches)
            {
                FuzzyHits = fuzzyMatches.ToArray();
                MTHits = mtMatched.ToArray();
                TerminologyHits = terminologyMatches.ToArray();
            }
        }
    }
}
