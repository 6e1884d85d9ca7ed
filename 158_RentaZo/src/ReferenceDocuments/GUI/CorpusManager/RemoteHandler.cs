/*
 * Forwards corpus lookups, concordance searches and batch best-hit lookups to a server corpus
 * manager reached through a URL. Parameters and results cross the wire as byte arrays packed with
 * ByteBuffer. onStart creates the server proxy and onStop clears it, so server calls only work
 * while the handler is started. The lookup and batch paths both build per-corpus server infos from
 * the base corpus list, keeping only corpora indexed for the requested language pair. Batch
 * lookups need BeginBatchLookupBest first; it stores a server session id that BatchLookupBest uses
 * and EndBatchLookupBest releases.
 */
namespace RentaZo.ReferenceDocuments.GUI.CorpusManager
{
    using RentaZo.Common;
    using RentaZo.Common.Application;
    using RentaZo.Common.Activation;
    using RentaZo.Common.Remoting;
    using RentaZo.Common.ResFx;
    using RentaZo.Controls.Application.UserSettings;
    using RentaZo.CoreStructures;
    using RentaZo.ReferenceDocuments.Common;
    using RentaZo.ReferenceDocuments.CorpusManager;
    using RentaZo.Security;
    using Bridarix.Utils.Serialization;
    using System;
    using System.Collections.Generic;
    using Segment = RentaZo.CoreStructures.Segment;

    /// <summary>
    /// A corpus handler whose display name embeds the URL. The state it keeps across calls is the
    /// server proxy, the URL and the current batch session id.
    /// </summary>
    internal class RemoteHandler : CorpusHandler
    {
        /// <summary>
        /// Set by onStart and cleared by onStop. It is null outside that window, so any server call
        /// made then dereferences null.
        /// </summary>
        private IServerCorpusManager serverManager;
        private string url;
        /// <summary>
        /// Server-issued id of the open batch session. It is null before the first session and
        /// after EndBatchLookupBest.
        /// </summary>
        private string batchSessionId;

        /// <summary>
        /// True only while a batch session has been opened with at least one qualifying corpus.
        /// BatchLookupBest throws when it is false.
        /// </summary>
        public bool CurrentBatchSessionValid { get; private set; }

        public string Url
        {
            get { return this.url; }
        }

        /// <summary>
        /// The same URL string is the key that RemoteHandlerCollection matches on.
        /// </summary>
        public RemoteHandler(string url) : base("Corpus handler (" + url + ")")
        {
            this.url = url;
        }

        /// <summary>
        /// Looks up one segment and its neighbours in all qualifying corpora with a single server
        /// call, and concatenates the hits of each per-corpus result in server order. It returns
        /// null when no corpus qualifies. In async mode it also pushes the result through
        /// onResultReady unless cancelled. Any failure that is not already a
        /// CorpusCompositException is wrapped in one.
        /// </summary>
        protected override CorpusSegmentLookupResult internalLookup(Segment segment, bool isAsync, Segment precedingSegment, Segment followingSegment, string contextID, CorpusLookupSettings options, int lookupSessionId, RentaZo.Common.Project.CorpusFilter[] corpusFilter = null)
        {
            if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
            {
                throw new ArgumentNullException("Languages must be specified.");
            }

            // This is non-batch mode, so no permission filter is applied and per-corpus options
            // come from CreateForLookup.
            CorpusLookupServerInfo[] lookupServerInfos = this.prepareLookupServerInfos(options, false);
            if (lookupServerInfos == null || lookupServerInfos.Length == 0)
            {
                return null;
            }

            List<HitOrderEnumEx> disabledHitTypes = EditboxOptions.Instance.DisabledHitTypesList;

            // if async and corpus hits are disabled, don't call the server, just return an empty result
            if (isAsync && disabledHitTypes.Contains(HitOrderEnumEx.LiveDocs))
            {
                CorpusSegmentLookupResult emptyResult = new CorpusSegmentLookupResult();
                emptyResult.CorpusHits = new CorpusHit[0];
                emptyResult.LSCHits = new LSCHit[0];
                // The empty arrays go through onResultReady just as a real async result would, so
                // async listeners get an answer without a server round trip.
                this.onResultReady(segment, new object[] { emptyResult.CorpusHits, emptyResult.LSCHits }, lookupSessionId);
                return emptyResult;
            }

            try
            {
                using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
                {
                    LookupParams lp = new LookupParams(segment, precedingSegment, followingSegment, contextID);
                    // The request is packed with CompactSaveAndGetBytes and the reply is unpacked
                    // with CreateAndCompactLoad, so the compact layouts of LookupParams and
                    // LookupResults must match on both ends.
                    byte[] serverResult = this.serverManager.Lookup(lookupServerInfos, ByteBuffer.CompactSaveAndGetBytes(lp));
                    // add the hits to the result set
                    CorpusSegmentLookupResult result = new CorpusSegmentLookupResult();
                    LookupResults csr =
                        ByteBuffer.CreateAndCompactLoad<LookupResults>(
                            serverResult, 
                            (b) => { return new LookupResults(b); });
                    if (csr != null)
                    {
                        // The server must return exactly one entry per requested corpus. For
                        // example, 3 server infos with 2 results throws, and the catch below wraps
                        // that into a CorpusCompositException.
                        if (csr.Results.Length != lookupServerInfos.Length)
                        {
                            throw new ApplicationException("The server manager did not return a lookup result for each requested Corpus.");
                        }
                        var tmpCorpusHitList = new List<CorpusHit>();
                        var tmpLSCHitList = new List<LSCHit>();
                        foreach (var tmpCSR in csr.Results)
                        {
                            // A null entry for a corpus is skipped, so that corpus adds no hits.
                            if (tmpCSR != null)
                            {
                                tmpCorpusHitList.AddRange(tmpCSR.CorpusHits);
                                tmpLSCHitList.AddRange(tmpCSR.LSCHits);
                            }
                        }
                        // When ActivationHandler.GetAuthCode(109) is not 1, each collected corpus
                        // hit has its context match rate reduced before the arrays are built.
                        if (ActivationHandler.GetAuthCode(109) != 1)
                        {
                            foreach (var corpHit in tmpCorpusHitList)
                            {
                                corpHit.ReduceContextMatchRate();
                            }
                        }
                        result.CorpusHits = new CorpusHit[tmpCorpusHitList.Count];
                        tmpCorpusHitList.CopyTo(result.CorpusHits);
                        result.LSCHits = new LSCHit[tmpLSCHitList.Count];
                        tmpLSCHitList.CopyTo(result.LSCHits);
                    }

                    // check for exceptions
                    if (csr != null && csr.Exceptions != null)
                    {
                        // Server-side exceptions do not abort the lookup. Each one is passed to
                        // onProcessingError, wrapped with the lookup error message unless it
                        // already is a CorpusCompositException, and the hits are still returned.
                        foreach (Exception ex in csr.Exceptions)
                        {
                            if (ex is CorpusCompositException)
                            {
                                this.onProcessingError(ex);
                            }
                            else
                            {
                                this.onProcessingError(
                                    new CorpusCompositException(
                                        ExceptionMessageSources.RESOURCE_DOCUMENT,
                                        ResourceUI.GetMessageIdRT(ResourceUI.Msgs.CORPUS_MGR_LOOKUP_ERR, "RD"), null, ex));
                            }
                        }
                    }

                    if (isAsync && !cancelled)
                    {
                        // Clearing LSCHits here changes the same result object that is returned,
                        // so the synchronous return also loses the LSC hits in this case.
                        if (disabledHitTypes.Contains(HitOrderEnumEx.LSC))
                        {
                            result.LSCHits = new LSCHit[0];
                        }
                        this.onResultReady(segment, new object[] { result.CorpusHits, result.LSCHits }, lookupSessionId);
                    }
                    
                    return result;
                }
            }
            catch (Exception e)
            {
                // Rethrowing a CorpusCompositException unchanged keeps it from being wrapped a
                // second time.
                if (e is CorpusCompositException)
                {
                    throw;
                }
                throw new CorpusCompositException(ExceptionMessageSources.RESOURCE_DOCUMENT,
                    ResourceUI.GetMessageIdRT(ResourceUI.Msgs.CORPUS_MGR_LOOKUP_ERR, "RD"), null, e);
            }
        }
    

        /// <summary>
        /// Searches the texts in every corpus indexed for the language pair (monolingual lookup
        /// passed as true). It returns the server's results as a list. The list is empty when no
        /// corpus qualifies or when the server returns null.
        /// </summary>
        public override System.Collections.Generic.List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang)
        {
            if (string.IsNullOrEmpty(sourceLang) || string.IsNullOrEmpty(targetLang))
            {
                throw new ArgumentNullException("Languages must be specified.");
            }

            List<Guid> corpusIDs = new List<Guid>();
            foreach (CorpusInfo info in this.CorpusInfoList)
            {
                // Unlike prepareLookupServerInfos, this applies no permission check and no
                // per-corpus settings; only the corpus Guids are sent.
                if (ClientCorpusManager.Instance.GetCorpus(info).HasIndexForLangPair(sourceLang, targetLang, true))
                {
                    corpusIDs.Add(info.Guid);
                }
            }
            if (corpusIDs.Count == 0)
            {
                return new List<ConcordanceResult>();
            }

            using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
            {
                byte[] serverResult = this.serverManager.Concordance(corpusIDs.ToArray(),
                    ByteBuffer.CompactSaveAndGetBytes(new ConcordanceParams()
                    {
                        SourceLang = sourceLang,
                        TargetLang = targetLang,
                        Texts = texts,
                        Settings = settings
                    })
                );
                if (serverResult != null)
                {
                    ConcordanceResults concResults =
                        ByteBuffer.CreateAndCompactLoad<ConcordanceResults>(
                            serverResult,
                            (b) => { return new ConcordanceResults(b); });
                    // A count mismatch escapes as a plain ApplicationException, because this
                    // method has no wrapping catch.
                    if (concResults.Results.Length != corpusIDs.Count)
                    {
                        throw new ApplicationException("The server manager did not return a concordance result for each requested Corpus.");
                    }
                    return new List<ConcordanceResult>(concResults.Results);
                }
                else
                {
                    return new List<ConcordanceResult>();
                }

            }
        }

        #region Batch context lookup best

        /// <summary>
        /// Opens a server batch session with the Statistics reason over the corpora that pass
        /// prepareLookupServerInfos in batch mode. If none pass, no server call is made and
        /// CurrentBatchSessionValid becomes false, so a later BatchLookupBest throws
        /// InvalidOperationException.
        /// </summary>
        public override void BeginBatchLookupBest(CorpusLookupSettings options, RentaZo.Common.Project.CorpusFilter[] corpusFilter = null)
        {
            if (options == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
            {
                throw new ArgumentNullException("Languages must be specified.");
            }

            base.BeginBatchLookupBest(options);

            CorpusLookupServerInfo[] serverInfos = this.prepareLookupServerInfos(options, true);
            if (serverInfos.Length > 0)
            {
                this.CurrentBatchSessionValid = true;
                // The returned id is what BatchLookupBest and EndBatchLookupBest later pass back
                // to the server.
                this.batchSessionId = this.serverManager.BeginBatchLookupBest(serverInfos, CorpusBatchLookupReason.Statistics);
            }
            else
            {
                this.CurrentBatchSessionValid = false;
            }
        }

        /// <summary>
        /// Builds one server info per base corpus that has an index for the source/target pair,
        /// with monolingual lookup taken from PerformMonoLingLookup. In batch mode, corpora failing
        /// PermissionHelper.IsAuthorized(info.Permission, 2) are skipped and options come from
        /// CreateForBatchLookup. Per-corpus settings fall back to ProjectCorpusDefaultSettings when
        /// none are stored for the Guid. The result is an empty array, never null, when nothing
        /// qualifies.
        /// </summary>
        private CorpusLookupServerInfo[] prepareLookupServerInfos(CorpusLookupSettings options, bool batchLookup)
        {
            if (options == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
            {
                throw new ArgumentNullException("The languages of the lookup must be specified.");
            }

            List<CorpusLookupServerInfo> serverInfos = new List<CorpusLookupServerInfo>();
            // This is a value type: it becomes usable by setting its fields without construction.
            // Each Add therefore stores its own copy even though the variable is reused across
            // iterations.
            CorpusLookupServerInfo serverInfo;
            foreach (CorpusInfo info in base.CorpusInfoList)
            {
                // if the user doesn't have the Lookup permission, we won't try to look up in that
                if (batchLookup && !PermissionHelper.IsAuthorized(info.Permission, 2))
                {
                    continue;
                }

                if (ClientCorpusManager.Instance.GetCorpus(info).HasIndexForLangPair(options.SrcLangCode, options.TrgLangCode, options.PerformMonoLingLookup))
                {
                    serverInfo.Guid = info.Guid;
                    if (!batchLookup)
                    {
                        serverInfo.Options =
                            CorpusLookupSettings.CreateForLookup(options,
                            ClientCorpusManager.Instance.CorpusSettingsManager[info.Guid] ?? ClientCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings);
                    }
                    else
                    {
                        serverInfo.Options =
                            CorpusLookupSettings.CreateForBatchLookup(options,
                            ClientCorpusManager.Instance.CorpusSettingsManager[info.Guid] ?? ClientCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings);
                    }
                    serverInfos.Add(serverInfo);
                }
            }
            return serverInfos.ToArray();
        }

        /// <summary>
        /// Sends parallel arrays of segments, neighbours and context ids to the open batch session,
        /// and returns the server's hit matrix, or null when the server returns nothing. Processing
        /// stays true for the whole call and is reset in the finally block even when the call
        /// throws.
        /// </summary>
        public override CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
        {
            if (!this.CurrentBatchSessionValid)
            {
                throw new InvalidOperationException();
            }
            if (string.IsNullOrEmpty(batchSessionId))
            {
                throw new InvalidOperationException();
            }
            if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
            {
                throw new ArgumentNullException("Languages must be specified.");
            }

            this.Processing = true;
            try
            {
                using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
                {
                    byte[] serverResult = this.serverManager.BatchLookupBest(this.batchSessionId,
                        ByteBuffer.CompactSaveAndGetBytes(new BatchLookupParams()
                        {
                            Segments = segments,
                            PrecedingSegments = precedingSegments,
                            FollowingSegments = followingSegments,
                            ContextIDs = contextIDs
                        })
                    );

                    if (serverResult == null)
                    {
                        return null;
                    }

                    BatchLookupResults result =
                        ByteBuffer.CreateAndCompactLoad<BatchLookupResults>(
                            serverResult,
                            (b) => { return new BatchLookupResults(b); });
                    return result.Hits;
                }
            }
            finally
            {
                this.Processing = false;
            }
        }

        /// <summary>
        /// Does nothing when there is no session id. It calls the server only while the session is
        /// marked valid, and in every other case it clears both the flag and the id, so a second
        /// call returns at once.
        /// </summary>
        public override void EndBatchLookupBest()
        {
            if (string.IsNullOrEmpty(this.batchSessionId))
            {
                return;
            }
            if (CurrentBatchSessionValid)
            {
                this.serverManager.EndBatchLookupBest(this.batchSessionId);
            }
            this.CurrentBatchSessionValid = false;
            this.batchSessionId = null;
        }
        #endregion

        #region onStart etc.

        protected override void onStart()
        {
            // Every server call in this class goes through the proxy created here from the URL.
            this.serverManager = CorpusRemotingObjectFactory.GetServerCorpusManager(this.url, RemotingGuiBehavior.FromResources);
        }

        protected override void onStop()
        {
            this.serverManager = null;
        }

        /// <summary>
        /// After the base cancellation runs, the server is told to cancel only when processing is
        /// under way and the operation is long; otherwise only the base cancellation happens.
        /// </summary>
        protected override void onCancel(bool longOperation)
        {
            base.onCancel(longOperation);
            if (this.IsProcessing())
            {
                if (longOperation)
                {
                    // wake up any pending synchronized methods or PingThread-s
                    this.serverManager.CancelOperation();
                }
            }
        }

        #endregion
    }
}
