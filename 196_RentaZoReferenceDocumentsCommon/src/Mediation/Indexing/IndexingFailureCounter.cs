/*
 * Counts indexing failures per corpus GUID and reports when a corpus has reached a set limit; a
 * reset drops that corpus's count entirely.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.Common.Mediation.Indexing
{
    public class IndexingFailureCounter
    {
        private readonly int indexingFailureThreshold;

        private readonly Dictionary<Guid, int> indexingFailures = new Dictionary<Guid, int>();

        public IndexingFailureCounter(int indexingFailureThreshold)
        {
            this.indexingFailureThreshold = indexingFailureThreshold;
        }

        public void IncrementIndexingFailures(Guid corpusGuid)
        {
            if (!indexingFailures.ContainsKey(corpusGuid))
                indexingFailures.Add(corpusGuid, 1);
            else
                indexingFailures[corpusGuid]++;
        }

        public void ResetIndexingFailures(Guid corpusGuid)
        {
            indexingFailures.Remove(corpusGuid);
        }

        public bool FailuresAreAboveThreshold(Guid corpusGuid)
        {
            int failureCount;

            // The check is inclusive and needs a recorded failure: with a threshold of 3 it turns
            // true on the third increment, and a corpus never incremented or just reset returns
            // false even for a threshold of 0.
            return indexingFailures.TryGetValue(corpusGuid, out failureCount) && failureCount >= indexingFailureThreshold;
        }
    }
}
