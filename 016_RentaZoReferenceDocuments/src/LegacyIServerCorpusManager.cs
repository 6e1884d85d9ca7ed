using System;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.Legacy
{
    /// <summary>
    /// The older server corpus manager contract (the remoting object "ServerCorpusManager"), written from the calls of 016's
    /// older RemoteHandler (src/RemoteHandler.cs, built in 158 in this namespace): the segments and settings go as compact
    /// byte buffers, and one batch session is open per connection. 016's CorpusManager.IServerCorpusManager (lookup and batch
    /// parameters in one buffer, named batch sessions) is the current contract; no server here serves this one.
    /// </summary>
    public interface IServerCorpusManager
    {
        /// <summary>Looks the segment up in the given corpora; the errors of single corpora come back in exceptions.</summary>
        byte[] Lookup(CorpusLookupServerInfo[] lookupServerInfos, byte[] segmentBytes, byte[] precedingSegmentBytes, byte[] followingSegmentBytes, out Exception[] exceptions);

        /// <summary>One concordance result per corpus, in the order of corpusGuids.</summary>
        byte[] Concordance(Guid[] corpusGuids, string sourceLang, string targetLang, string[] texts, byte[] settingsBytes);

        void BeginBatchLookupBest(CorpusLookupServerInfo[] lookupServerInfos);

        /// <summary>The best hits of the session's corpora for each segment.</summary>
        byte[] BatchLookupBest(byte[] segmentsBytes, byte[] precedingSegmentsBytes, byte[] followingSegmentsBytes);

        void EndBatchLookupBest();

        void CancelOperation();
    }
}
