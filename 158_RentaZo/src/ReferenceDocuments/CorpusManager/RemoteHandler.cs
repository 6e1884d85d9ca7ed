/*
 * Runs corpus lookups, concordance searches and batch "best hit" lookups against a remote server
 * corpus manager on behalf of the client. The proxy is created in onStart and cleared in onStop,
 * so every server call needs the handler to have been started first. For each request, the handler
 * first selects the corpora that pass the optional filter, the permission check and the
 * language-pair index check. It then sends one compactly serialized parameter block and decodes
 * the byte array the server sends back. Batch lookups follow a Begin, then any number of
 * BatchLookupBest calls, then End order, tied together by a session id that the server issues. The
 * index checks go through a time-limited cache shared by all handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.ServiceModel;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.CommonControls;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils.Serialization;
using ProtoBuf;
using RentaZo.Common.Application;
using RentaZo.Networking.Common.HeavyResources.LiveDocs.Models;
using RentaZo.ReferenceDocuments.GUI.Converters;
using RentaZo.Security;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using Segment = RentaZo.CoreStructures.Segment;


namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// Remote flavour of CorpusHandler: each operation is forwarded to the IServerCorpusManager
	/// proxy for the server at Url.
	/// </summary>
	internal class RemoteHandler : CorpusHandler
	{
		/// <summary>
		/// Static, so index answers are shared by every RemoteHandler in the process; an answer is
		/// reused for two minutes before the corpus is asked again.
		/// </summary>
		private static readonly CorpusHasIndexCache hasIndexCache = new CorpusHasIndexCache(TimeSpan.FromMinutes(2));

		/// <summary>
		/// Null until onStart and again after onStop; every lookup method dereferences it without a
		/// check.
		/// </summary>
		private IServerCorpusManager serverManager;
		private string url;

		/// <summary>
		/// Issued by the server in BeginBatchLookupBest and cleared in EndBatchLookupBest;
		/// BatchLookupBest refuses to run while it is empty.
		/// </summary>
		private string batchSessionId;
		/// <summary>
		/// False when Begin found no eligible corpora, so BatchLookupBest throws instead of calling
		/// the server with an unknown session.
		/// </summary>
		public bool CurrentBatchSessionValid { get; private set; }

		public string Url { get { return url; } }


		/// <summary>
		/// The URL is also built into the display name passed to the base handler.
		/// </summary>
		public RemoteHandler(string url)
			: base("Corpus handler (" + url + ")")
		{
			this.url = url;
		}


		protected override CorpusSegmentLookupResult internalLookup(Segment segment, bool isAsync, Segment precedingSegment, Segment followingSegment, string contextID, CorpusLookupSettings options, int lookupSessionId, CorpusFilter[] corpusFilter = null)
		{
			// no results can be expected
			// no precondition here for null parameter - guaranteed to be called with proper from CorpusHandler!
			if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("Languages must be specified.");


			// Set when at least one corpus could not be checked because it is not registered; that
			// corpus is left out of lookupServerInfos.
			bool missingResource;
			CorpusLookupServerInfo[] lookupServerInfos = prepareLookupServerInfos(options, false, corpusFilter, out missingResource);
			
			if (missingResource)
				this.onProcessingError(new UserException(ExceptionMessageSources.Formal, "Lookup.RemoteResourceDoesNotExist.Corpus"));

			// Store empty results
			if (lookupServerInfos == null || lookupServerInfos.Length == 0)
				return null;

			// nagyon figyelni arra, hogy isAsync is megy mint argumentum neha

			List<HitOrderEnumEx> disabledHitTypes = EditboxOptions.Instance.DisabledHitTypesList;
			// With high-penalty hits disabled, an async lookup skips the server entirely but still
			// raises onResultReady with empty arrays, so the async caller receives a result for
			// this session.
			if (isAsync && disabledHitTypes.Contains(HitOrderEnumEx.PenaltyHigh))
			{
				CorpusSegmentLookupResult result = new CorpusSegmentLookupResult();
				result.CorpusHits = new CorpusHit[0];
				result.LSCHits = new LSCHit[0];
				onResultReady(segment, new object[] { result.CorpusHits, result.LSCHits }, lookupSessionId);
				return result;
			}
			try
			{
				// The context selects the long-operation timeout for the remote calls made inside
				// it.
				using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.LongOperation))
				{
					LookupParams lookupParams = new LookupParams(segment, precedingSegment, followingSegment, contextID);
                    // One request covers all selected corpora; the server is expected to answer
                    // with one result slot per entry of lookupServerInfos.
                    byte[] result = serverManager.Lookup(lookupServerInfos, ByteBuffer.CompactSaveAndGetBytes(lookupParams));
					CorpusSegmentLookupResult lookupResult = new CorpusSegmentLookupResult();
					LookupResults lookupResults;
                    // Servers at or above the EliminateBinaryFormatterPart11_2 version reply in
                    // protobuf form as a LookupResultsDto, while older servers reply in the legacy
                    // ByteBuffer format, so the decoder must match the server at Url.
                    if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_2, Url))
                    {
                        using (var ms = new MemoryStream(result))
                        {
                            var dto = Serializer.Deserialize<LookupResultsDto>(ms);
                            lookupResults = dto.ToLookupResults();
                        }
                    }
                    else
                    {
                        lookupResults = ByteBuffer.CreateAndCompactLoad(result, b => new LookupResults(b));
                    }

                    // If nothing could be decoded, CorpusHits and LSCHits are left unassigned on
                    // the returned result.
                    if (lookupResults != null)
					{
						// Results must line up one-to-one with the requested corpora; for example,
						// if 3 corpora were asked and 2 results come back, this throws, and the
						// catch below wraps the error.
						if (lookupResults.Results.Length != lookupServerInfos.Length)
							throw new System.ApplicationException("The server manager did not return a lookup result for each requested Corpus.");
						List<CorpusHit> corpusHitList = new List<CorpusHit>();
						List<LSCHit> lscHitList = new List<LSCHit>();
						foreach (CorpusSegmentLookupResult item in lookupResults.Results)
						{
							// A null slot means that corpus contributed nothing; its position
							// still counts toward the length check above.
							if (item != null)
							{
								corpusHitList.AddRange(item.CorpusHits);
								lscHitList.AddRange(item.LSCHits);
							}
						}
						// Unless GetAuthCode(109) returns exactly 1, every merged corpus hit has
						// its context match rate lowered before it is returned.
						if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(109) != 1)
						{
							foreach (CorpusHit cHit in corpusHitList)
							{
								cHit.ReduceContextMatchRate();
							}
						}
						lookupResult.CorpusHits = new CorpusHit[corpusHitList.Count];
						corpusHitList.CopyTo(lookupResult.CorpusHits);
						lookupResult.LSCHits = new LSCHit[lscHitList.Count];
						lscHitList.CopyTo(lookupResult.LSCHits);
					}
					// Let's create the lookup exceptions to be handled separately.
					if (lookupResults != null && lookupResults.Exceptions != null)
					{
						// Server-side failures come back as data rather than thrown exceptions, so
						// each one is reported through onProcessingError and the lookup still
						// returns its hits.
						foreach (Exception exc in lookupResults.Exceptions)
						{
							// A CorpusLookupException carries the type name of the exception
							// raised on the server; any other exception is judged by its own type
							// name.
							string originalType = exc.GetType() == typeof(ReferenceDocuments.GUI.CorpusManager.CorpusLookupException) ? ((CorpusLookupException)exc).OriginalType : exc.GetType().ToString();
							if (originalType == typeof(CorpusNotRegistered).ToString())
								this.onProcessingError(new UserException(ExceptionMessageSources.Formal, "Lookup.RemoteResourceDoesNotExist.Corpus"));
							else
								this.onProcessingError(new CorpusCompositException(ExceptionMessageSources.ResourceUI, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.CORPUS_MGR_LOOKUP_ERR, "RD"), null, exc));
						}
					}

					// Cancelled async lookups still return their result but do not raise
					// onResultReady; LSC hits are removed only from what is delivered
					// asynchronously when that hit type is disabled.
					if (isAsync && !this.cancelled)
					{
						if (disabledHitTypes.Contains(HitOrderEnumEx.LSC))
							lookupResult.LSCHits = new LSCHit[0];
						onResultReady(segment, new object[] { lookupResult.CorpusHits, lookupResult.LSCHits }, lookupSessionId);
					}

					return lookupResult;
				}
			}
			catch (Exception ex)
			{
				// An existing CorpusCompositException is rethrown as is, so it is not wrapped
				// twice; all other failures are wrapped in the generic lookup error.
				if (ex as CorpusCompositException != null)
					throw;
				throw new CorpusCompositException(ExceptionMessageSources.ResourceUI, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.CORPUS_MGR_LOOKUP_ERR, "RD"), null, ex);
			}

		}

		public override List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang)
		{
			// no results can be expected
			// no precondition here for null parameter - guaranteed to be called with proper from CorpusHandler!
			if (string.IsNullOrEmpty(sourceLang) || string.IsNullOrEmpty(targetLang))
				throw new ArgumentNullException("Languages must be specified.");


			// setup info and result value
			List<Guid> corpusToLookIn = new List<Guid>();

			// setup corpus servers to use
			foreach (CorpusInfo corpus in CorpusInfoList)
				if (hasIndexForLangPair(sourceLang, targetLang, corpus, true))
					// if found, store for lookup
					corpusToLookIn.Add(corpus.Guid);

			// protection
			if (corpusToLookIn.Count == 0)
				return new List<ConcordanceResult>();

			// perform lookup
			using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.LongOperation))
			{
				// invoke all -> does it return null?
				byte[] result = this.serverManager.Concordance(corpusToLookIn.ToArray(), ByteBuffer.CompactSaveAndGetBytes(new ConcordanceParams { SourceLang = sourceLang, TargetLang = targetLang, Texts = texts, Settings = settings }));
				// A null reply yields an empty list rather than null, so callers can always
				// enumerate the result.
				if (result != null)
				{
					// load
					ConcordanceResults cResults = ByteBuffer.CreateAndCompactLoad<ConcordanceResults>(result, b => new ConcordanceResults(b));

					// Like Lookup, one result per requested corpus GUID is required, in the same
					// order as corpusToLookIn.
					if (cResults.Results.Length != corpusToLookIn.Count)
						throw new System.ApplicationException("The server manager did not return a concordance result for each requested Corpus.");

					return new List<ConcordanceResult>(cResults.Results);
				}

				return new List<ConcordanceResult>();
			}
		}

		/// <summary>
		/// Answers from the shared cache when a fresh entry exists, otherwise asks the corpus and
		/// caches the answer. If GetCorpus or HasIndexForLangPair throws, for example
		/// CorpusNotRegistered, nothing is stored, so the next call asks again.
		/// </summary>
		private static bool hasIndexForLangPair(string sourceLang, string targetLang, CorpusInfo corpusInfo, bool performMonolingLookup)
		{
			bool hasCorpus;
			if (!hasIndexCache.TryGet(corpusInfo.Guid, sourceLang, targetLang, performMonolingLookup, out hasCorpus))
			{
				hasCorpus = CorpusFunctions.GetCorpus(corpusInfo).HasIndexForLangPair(sourceLang, targetLang, performMonolingLookup);
				hasIndexCache.Store(corpusInfo.Guid, sourceLang, targetLang, performMonolingLookup, hasCorpus);
			}

			return hasCorpus;
		}

		public override void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null)
		{
			if (options == null)
				throw new ArgumentNullException();

			// no results can be expected
			// no precondition here for null parameter - guaranteed to be called with proper from CorpusHandler!
			if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("Languages must be specified.");

			// The base handler is prepared before the remote session is opened.
			base.BeginBatchLookupBest(options, corpusFilter);

			// Unlike the single lookup, a batch start does not report missing resources; such
			// corpora are just skipped.
			bool missingResource;
			CorpusLookupServerInfo[] lookupServerInfos = prepareLookupServerInfos(options, true, corpusFilter, out missingResource);

			// Store empty results
			if (lookupServerInfos.Length == 0)
			{
				// No eligible corpora means no server session is opened, so a later
				// BatchLookupBest throws InvalidOperationException.
				this.CurrentBatchSessionValid = false;
				return;
			}

			this.CurrentBatchSessionValid = true;
			// The returned id binds the later BatchLookupBest and EndBatchLookupBest calls to this
			// server-side session.
			this.batchSessionId = this.serverManager.BeginBatchLookupBest(lookupServerInfos, CorpusBatchLookupReason.BatchLookupAllCorpora);
		}

		/// <summary>
		/// Builds one server request entry per corpus that passes every check; the result can be
		/// empty but is never null.
		/// </summary>
		private CorpusLookupServerInfo[] prepareLookupServerInfos(CorpusLookupSettings options, bool batchLookup, CorpusFilter[] corpusFilter, out bool missingResource)
		{
			if (options == null)
				throw new ArgumentNullException();
			if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("The languages of the lookup must be specified.");

			missingResource = false;
			List<CorpusLookupServerInfo> lookupServerInfos = new List<CorpusLookupServerInfo>();

			// prepare corpora
			foreach (CorpusInfo corpusInfo in this.CorpusInfoList)
			{
				// early filter
				if (corpusFilter != null)
				{
					// A corpus is kept if any filter matches its GUID with the target language; a
					// null filter keeps all, while an empty filter array keeps none.
					if (!corpusFilter.Any(filter => filter.MatchesFilter(corpusInfo.Guid, options.TrgLangCode)))
						continue;
				}

				// Only batch lookups apply this permission check; interactive lookups include
				// corpora regardless of their Permission value.
				if (batchLookup && !PermissionHelper.IsAuthorized(corpusInfo.Permission, 2))
					continue;

				// any language match? (if false, skip this corpus for lookup)
				try
				{
					if (!hasIndexForLangPair(options.SrcLangCode, options.TrgLangCode, corpusInfo, options.PerformMonoLingLookup))
						continue;
				}
				catch (CorpusNotRegistered)
				{
					missingResource = true;
					continue;
				}

				// create server info
				{
					CorpusLookupServerInfo serverInfo = new CorpusLookupServerInfo();
					serverInfo.Guid = corpusInfo.Guid;

					// options are generated
                    var settingsForCorpus = ProjectCorpusManager.Instance.CorpusSettingsManager[corpusInfo.Guid] ?? ProjectCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings;

                    // The caller's options are merged with the corpus settings differently for
                    // interactive and batch lookups.
                    if (!batchLookup)
						serverInfo.Options = CorpusLookupSettings.CreateForLookup(options, settingsForCorpus);
					else
						serverInfo.Options = CorpusLookupSettings.CreateForBatchLookup(options, settingsForCorpus);

					lookupServerInfos.Add(serverInfo);
				}
			}

			return lookupServerInfos.ToArray();
		}

		/// <summary>
		/// Returns a new array the same length as segments, where each element is that segment's
		/// final markup with change tracking removed; an element may be null when
		/// GetFinalSegmentMarkupOrNull returns null.
		/// </summary>
		private Segment[] stripAllChangeTrackedData(Segment[] segments)
		{
			Segment[] strippedSegments = new Segment[segments.Length];
			for (int i = 0; i < segments.Length; i++)
				strippedSegments[i] = segments[i].GetFinalSegmentMarkupOrNull();

			return strippedSegments;
		}

		public override CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
		{
			// All three arrays are stripped before the session and language checks, so a null
			// array fails on its Length property first.
			segments = stripAllChangeTrackedData(segments);
			precedingSegments = stripAllChangeTrackedData(precedingSegments);
			followingSegments = stripAllChangeTrackedData(followingSegments);


			if (!this.CurrentBatchSessionValid)
				throw new InvalidOperationException();
			if (string.IsNullOrEmpty(this.batchSessionId))
				throw new InvalidOperationException();
			// no results can be expected
			// no precondition here for null parameter - guaranteed to be called with proper from CorpusHandler!
			if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("Languages must be specified.");

			// Processing stays true during the server call, which lets onCancel forward a
			// long-operation cancel to the server; finally resets it even if the call throws.
			this.Processing = true;
			try
			{
				using (RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.LongOperation))
				{
					BatchLookupParams blparams = new BatchLookupParams() { Segments = segments, PrecedingSegments = precedingSegments, FollowingSegments = followingSegments, ContextIDs = contextIDs};
					byte[] result = this.serverManager.BatchLookupBest(this.batchSessionId, ByteBuffer.CompactSaveAndGetBytes(blparams));
					// A null reply is passed on as null rather than an empty hit array.
					if (result == null)
						return null;

					BatchLookupResults bresults = ByteBuffer.CreateAndCompactLoad<BatchLookupResults>(result, b => new BatchLookupResults(b));
					return bresults.Hits;
				}
			}
			finally
			{
				this.Processing = false;
			}
		}

		public override void EndBatchLookupBest()
		{
			// Without a session id this does nothing, so a second End call, or an End after a
			// Begin that found no corpora, contacts no server.
			if (string.IsNullOrEmpty(this.batchSessionId))
				return;
			// Local state is cleared even when the session was marked invalid, so the handler is
			// ready for a new Begin.
			if (this.CurrentBatchSessionValid)
				this.serverManager.EndBatchLookupBest(this.batchSessionId);
			this.CurrentBatchSessionValid = false;
			this.batchSessionId = null;
		}

		protected override void onStart()
		{
			// Each start creates a new buffered-transfer channel to the ServerCorpusManager
			// endpoint at this handler's URL.
			this.serverManager = CorpusRemotingObjectFactory.GetServerCorpusManager(this.url, RemotingGuiBehavior.ShowDialogs);
		}

		protected override void onStop()
		{
			this.serverManager = null;
		}

		protected override void onCancel(bool longOperation)
		{
			base.onCancel(longOperation);
			// The server is told to cancel only when a long operation is cancelled while
			// IsProcessing reports true; other cancels are handled locally by the base class.
			if (this.IsProcessing() & longOperation)
				this.serverManager.CancelOperation();
		}
	}

	/// <summary>
	/// List of remote handlers looked up by exact, case-sensitive URL equality.
	/// </summary>
	internal class RemoteHandlerCollection : List<RemoteHandler>
	{
		/// <summary>
		/// A null or empty URL throws instead of returning false.
		/// </summary>
		public bool Contains(string url)
		{
			if (string.IsNullOrEmpty(url))
				throw new ArgumentNullException();
			foreach (RemoteHandler item in this)
			{
				if (item.Url == url)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first handler whose Url equals url, or null if none does.
		/// </summary>
		public RemoteHandler FindByUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				throw new ArgumentNullException();
			foreach (RemoteHandler item in this)
			{
				if (item.Url == url)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Joins the handlers' own ToString texts with no separator.
		/// </summary>
		public override string ToString()
		{
			StringBuilder str = new StringBuilder();
			foreach (RemoteHandler handler in this)
				str.Append(handler.ToString());
			return str.ToString();
		}
	}


    /// <summary>
    /// Thread-safe cache of "does this corpus have an index for this language pair" answers with a
    /// fixed lifetime per entry. Entries are never removed; an expired entry is simply treated as
    /// absent until Store overwrites it.
    /// </summary>
    internal class CorpusHasIndexCache
    {
        private struct CachedHasIndex
        {
            public DateTime Timestamp;

            public bool HasIndex;
        }

        /// <summary>
        /// Maximum age of an entry; the static instance above uses two minutes.
        /// </summary>
        private readonly TimeSpan cacheValid;
        private Dictionary<string, CachedHasIndex> _cache = new Dictionary<string, CachedHasIndex>();

        public CorpusHasIndexCache(TimeSpan entryValidityTimeSpan)
        {
            cacheValid = entryValidityTimeSpan;
        }

        /// <summary>
        /// Joins the GUID, both language codes and the flag into one string; for example, a lookup
        /// allowing monolingual hits ends its key with "True".
        /// </summary>
        string getKey(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed)
        {
            return string.Format("{0}{1}{2}{3}", corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);
        }

        /// <summary>
        /// Returns true only for a present, unexpired entry; on a miss, value is false and must not
        /// be used as an answer.
        /// </summary>
        public bool TryGet(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed,out bool value)
        {
            lock (((ICollection)_cache).SyncRoot)
            {
                value = false;

                string key = getKey(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);

                if (!_cache.ContainsKey(key))
                    return false;

                CachedHasIndex cached = _cache[key];

                // Expiry example with a two-minute lifetime: an entry stored at time t is returned
                // at t+119s but treated as missing at t+121s.
                if (DateTime.Now - cached.Timestamp > cacheValid)
                    return false;

                value = cached.HasIndex;
                return true;
            }
        }

        /// <summary>
        /// Overwrites any existing entry for the key and restarts its lifetime at the current local
        /// time.
        /// </summary>
        public void Store(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed, bool value)
        {
            lock (((ICollection)_cache).SyncRoot)
                _cache[getKey(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed)] = new CachedHasIndex() { HasIndex = value, Timestamp = DateTime.Now };
        }
    }
}
