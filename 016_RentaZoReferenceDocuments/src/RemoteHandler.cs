#region Using directives

using System;
using System.Collections.Generic;

using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.CoreStructures; // CorpusHit, ConcordanceResult/Settings
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Common.Activation;
using ByteBuffer = Bridarix.Utils.Serialization.ByteBuffer;
using IClientSideCorpus = RentaZo.ReferenceDocuments.CorpusManager.CorpusProxy;

#endregion

namespace RentaZo.ReferenceDocuments.Legacy
{
	/// <summary>Manages Corpora stored on a remote server.</summary>
	/// <remarks><p>Threading is a bit confusing.</p>
	/// <p>When an asynchronous lookup is started, onResultReady() or onProcessingError() is called
	/// from the thread that got the result from the server. If we are in between two lookups, 
	/// this could also happen when no one expects an event.</p>
	/// <p>Same with Concordance() and BatchLookupBest().</p></remarks>
	internal class RemoteHandler : CorpusHandler
	{
		#region Private constants

		private const string serverObjectName = "ServerCorpusManager";

		#endregion

		#region Private fields

		[NonSerialized]
		private IServerCorpusManager serverManager;
		private string url;

		#endregion

		#region Properties

		public bool CurrentBatchSessionValid { get; private set; }

		/// <summary>The URL where this Handler reads and stores Corpora.</summary>
		public string Url
		{
			get
			{
				return url;
			}
		}

		#endregion

		#region Constructor

		public RemoteHandler(string url) : base("Corpus handler (" + url + ")") { this.url = url; }

		#endregion

		#region Public and protected methods

		protected override CorpusSegmentLookupResult internalLookup(Segment segment, bool async, Segment precedingSegment, Segment followingSegment, 
			CorpusLookupSettings options, int lookupSessionId)
		{
			if (String.IsNullOrEmpty(options.SrcLangCode) || String.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("Languages must be specified.");

			// Prepare the information for all Corpora that have a compatible index for our language pair.
			CorpusLookupServerInfo[] corpusInfos = prepareLookupServerInfos(options, false);

			// If we have nothing to look up in, we finish immediately.
			if (corpusInfos == null || corpusInfos.Length == 0)
				return null;

			try
			{
				using(RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
				{
					// Prepare data for the call.
					ByteBuffer buff = new ByteBuffer(84987);
					byte[] segmentBytes = ByteBuffer.CompactSaveAndGetBytes(segment);

					byte[] precedingSegmentBytes = ByteBuffer.CompactSaveAndGetBytes(precedingSegment);
					byte[] followingSegmentBytes = ByteBuffer.CompactSaveAndGetBytes(followingSegment);

					// Perform actual server call.
					Exception[] exceptions;
					// Corpora that fail on the server do not abort the call; their errors come
					// back in exceptions while the hits of the others still arrive in the returned
					// bytes.
					byte[] resultOrNull = serverManager.Lookup(corpusInfos, segmentBytes, precedingSegmentBytes, followingSegmentBytes, out exceptions);

					// Display the hits from the successful requests.
					CorpusSegmentLookupResult resultForDisplay = new CorpusSegmentLookupResult();

					// When the server returns null, the result keeps whatever hit arrays a new
					// CorpusSegmentLookupResult starts with.
					if (resultOrNull != null)
					{
						buff = new ByteBuffer();
						buff.SetBuffer(resultOrNull);
						CorpusSegmentLookupResult[] lookupResult = buff.CreateAndCompactLoadArray(true, b => new CorpusSegmentLookupResult(b));
						// The merge below relies on one result per requested corpus, in request
						// order; a shorter or longer array means the reply does not match the
						// request.
						if (lookupResult.Length != corpusInfos.Length)
							throw new ApplicationException("The server manager did not return a lookup result for each requested Corpus.");

						List<CorpusHit> allCorpusHits = new List<CorpusHit>();
						List<LSCHit> allLSCHits = new List<LSCHit>();
						foreach (CorpusSegmentLookupResult lsr in lookupResult)
						{
							// A null entry stands for a corpus that produced no result; it is
							// skipped rather than failing the whole lookup.
							if (lsr != null)
							{
								allCorpusHits.AddRange(lsr.CorpusHits);
								allLSCHits.AddRange(lsr.LSCHits);
							}
						}

						// Without this licence feature every corpus hit has its context match rate
						// lowered, so the same lookup can score differently on different
						// installations.
						if (ActivationHandler.GetAuthCode(109) != 1)
						{
							foreach (var hit in allCorpusHits)
							{
								hit.ReduceContextMatchRate();
							}
						}

						resultForDisplay.CorpusHits = new CorpusHit[allCorpusHits.Count];
						allCorpusHits.CopyTo(resultForDisplay.CorpusHits);
						resultForDisplay.LSCHits = new LSCHit[allLSCHits.Count];
						allLSCHits.CopyTo(resultForDisplay.LSCHits);
					}

					// Report the exceptions from the failed requests.
					if (exceptions != null)
					{
						// Each failure is reported on its own through onProcessingError, and the
						// lookup still returns the hits gathered from the other corpora.
						foreach (Exception e in exceptions)
						{
							CorpusCompositException cce = e as CorpusCompositException;
							if (cce != null)
								onProcessingError(e);
							else
								onProcessingError(new CorpusCompositException(ExceptionMessageSources.Client,
									ResourceUI.GetMessageIdRT(ResourceUI.Msgs.CORPUS_MGR_LOOKUP_ERR, "RD"), null, e));
						}
					}

					// Notify the client of the result.
					if (async && !cancelled)
						onResultReady(segment, new object[] { resultForDisplay.CorpusHits, resultForDisplay.LSCHits }, lookupSessionId);

					return resultForDisplay;
				}
			}
			catch(Exception e)
			{
				// Errors already of the composite type are rethrown unchanged; anything else,
				// including the ApplicationException above, is wrapped with the client-side
				// message.
				CorpusCompositException cce = e as CorpusCompositException;

				if (cce != null)
					throw;
				throw new CorpusCompositException(ExceptionMessageSources.Client, 
					ResourceUI.GetMessageIdRT(ResourceUI.Msgs.CORPUS_MGR_LOOKUP_ERR, "RD"), null, e);
			}
		}

		public override List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, 
			string sourceLang, string targetLang)
		{
			if (String.IsNullOrEmpty(sourceLang) || String.IsNullOrEmpty(targetLang))
				throw new ArgumentNullException("Languages must be specified.");

			// Collect all the Corpora we can request the Concondance from.
			List<Guid> compatibleCorpora = new List<Guid>();

			// A corpus is included only if it has a bilingual index for the pair, unlike lookups,
			// which also accept monolingual indexes when the options ask for them.
			foreach (CorpusInfo corpusInfo in CorpusInfoList) 
			{
				IClientSideCorpus corpus = ClientCorpusManager.Instance.GetCorpus(corpusInfo);

				if (corpus.HasIndexForLangPair(sourceLang, targetLang, false))
					compatibleCorpora.Add(corpusInfo.Guid);
			}

			// If no corpus has the needed lang index, stop here.
			if (compatibleCorpora.Count == 0)
				return new List<ConcordanceResult>();

			// Perform actual call.
			using(RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
			{
				// Prepare data for the call
				ByteBuffer buff = new ByteBuffer(84987);
				byte[] settingsBytes = ByteBuffer.CompactSaveAndGetBytes(settings);

				// Perform actual server call
				byte[] resultOrNull = serverManager.Concordance(compatibleCorpora.ToArray(), sourceLang, targetLang, texts, settingsBytes);

				// Display the hits from the successful requests
				if (resultOrNull != null)
				{
					// The send buffer is reused for reading the reply, so settingsBytes must not
					// be used after this point.
					buff.SetBuffer(resultOrNull);

					ConcordanceResult[] concordanceResult = buff.CreateAndCompactLoadArray(true, b => new ConcordanceResult(b));
					if (concordanceResult.Length != compatibleCorpora.Count)
						throw new ApplicationException("The server manager did not return a concordance result for each requested Corpus.");

					return new List<ConcordanceResult>(concordanceResult);
				}

				return new List<ConcordanceResult>();
			}
		}

		/// <summary>Starts a session to perform multiple consecutive calls to BatchLookupBest().</summary>
		/// <remarks>You must not adjust anything on any Corpus assigned to this CorpusHander 
		/// during the CorpusLookup session (the next call to EndBatchLookupBest()).</remarks>
		/// <param name="options">Options for the call to BatchLookupBest().</param>
		public override void BeginBatchLookupBest(CorpusLookupSettings options)
		{
			if (options == null)
				throw new ArgumentNullException();
			if (String.IsNullOrEmpty(options.SrcLangCode) || String.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("Languages must be specified.");

			base.BeginBatchLookupBest(options);

			CorpusLookupServerInfo[] corpusInfos = prepareLookupServerInfos(options, true);

			// There is no batch Corpus compatible with the current language pair, so we shouldn't try anything during this session.
			if (corpusInfos.Length > 0)
			{
				CurrentBatchSessionValid = true;
				serverManager.BeginBatchLookupBest(corpusInfos);
			}
			else
				CurrentBatchSessionValid = false;
		}

		/// <summary>Prepares a list of CorpusLookupServerInfo corresponding to both the
		/// given options, and the Corpora assigned to this CorpusHandler.</summary>
		/// <param name="options">The base options used to fill the "shared" (non-Corpus-specific) parts of the result.</param>
		/// <returns>The Corpora (and runtime parameters to tune them) to be used in 
		/// a concondance or lookup inquiry.
		/// Only those are included that have been built in the srclang--trglang combination requested in <c>options</c></returns>
		private CorpusLookupServerInfo[] prepareLookupServerInfos(CorpusLookupSettings options, bool batchLookup)
		{
			if (options == null)
				throw new ArgumentNullException();

			if (String.IsNullOrEmpty(options.SrcLangCode) || String.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("The languages of the lookup must be specified.");

			List<CorpusLookupServerInfo> corpusInfos = new List<CorpusLookupServerInfo>();
			foreach (CorpusInfo corpusInfo in CorpusInfoList)
			{
				// Batch sessions include only corpora the user may modify; plain lookups include
				// every assigned corpus.
				if (batchLookup == false || PermissionHelper.IsAuthorized(corpusInfo.Permission, (int)CorpusPCR.Permissions.Edit))
				{
					IClientSideCorpus corpus = ClientCorpusManager.Instance.GetCorpus(corpusInfo);

					if (corpus.HasIndexForLangPair(options.SrcLangCode, options.TrgLangCode, options.PerformMonoLingLookup))
					{
						CorpusLookupServerInfo si;
						si.Guid = corpusInfo.Guid;
						// A plain lookup takes CreateForLookup and a batch session takes
						// CreateForBatchLookup. A corpus without its own settings falls back to
						// the project defaults.
						if (!batchLookup)
							si.Options = CorpusLookupSettings.CreateForLookup(options, ClientCorpusManager.Instance.CorpusSettingsManager[corpusInfo.Guid] ?? ClientCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings);
						else
							si.Options = CorpusLookupSettings.CreateForBatchLookup(options, ClientCorpusManager.Instance.CorpusSettingsManager[corpusInfo.Guid] ?? ClientCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings);

						corpusInfos.Add(si);
					}
				}
			}
			return corpusInfos.ToArray();
		}

		/// <summary>Performs a lookup that takes the best hits in all the included Corpora (BC).</summary>
		public override CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments,
			CorpusLookupSettings options)
		{
			if (!CurrentBatchSessionValid)
				throw new InvalidOperationException();

			if (String.IsNullOrEmpty(options.SrcLangCode) || String.IsNullOrEmpty(options.TrgLangCode))
				throw new ArgumentNullException("Languages must be specified.");

			// Processing stays set for the whole server call so onCancel can forward a
			// cancellation; the finally clause clears it even when the call throws.
			Processing = true;
			try
			{
				CorpusHit[,][] correctResult = null;

				using(RemotingInvocationContext ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
				{
					// Prepare data for the call
					ByteBuffer buff = new ByteBuffer(84987);
					byte[] segmentsBytes = ByteBuffer.CompactSaveArrayAndGetBytes(segments, true);
					byte[] precedingSegmentsBytes = ByteBuffer.CompactSaveArrayAndGetBytes(precedingSegments, true);
					byte[] followingSegmentsBytes = ByteBuffer.CompactSaveArrayAndGetBytes(followingSegments, true);

					// Perform actual server call
					byte[] resultOrNull = serverManager.BatchLookupBest(segmentsBytes, precedingSegmentsBytes, followingSegmentsBytes);

					// Display the hits from the successful requests
					if (resultOrNull == null)
						return null;

					buff = new ByteBuffer();
					buff.SetBuffer(resultOrNull);
					// The reply starts with two 2-byte counts, then one entry per cell in
					// row-major order. For example, 3 and 2 give six entries, read as [0,0],
					// [0,1], [1,0] and so on.
					int subBatchLen = buff.Read2ByteUint();
					int hitsLen = buff.Read2ByteUint();

					correctResult = new CorpusHit[subBatchLen, hitsLen][];

					for (int i = 0; i < subBatchLen; i++)
					{
						for (int j = 0; j < hitsLen; j++)
						{
							int len = buff.Read2ByteUint();
							// A read 2-byte value can never equal 0x10000, so this branch never
							// runs and every cell is loaded as a hit array.
							if (len == 0x10000)
								correctResult[i, j] = null;
							else
							{
								correctResult[i, j] = buff.CreateAndCompactLoadArray(false, b => new CorpusHit(b));
								if (ActivationHandler.GetAuthCode(109) != 1)
								{
									foreach (var hit in correctResult[i, j])
									{
										hit.ReduceContextMatchRate();
									}
								}
							}
						}
					}

					// A trailing surplus means the counts and the cell data disagree, so the whole
					// result is suspect.
					buff.AssertIfNotEndOfBuff("Inconsistent data in BatchLookupBest: not end of buffer reading CorpusHits.");

					// Notify the client that the result is ready
					return correctResult;
				}
			}
			finally
			{
				Processing = false;
			}
		}

		/// <summary>Ends a session to perform multiple consecutive calls to BatchLookupBest(); see BeginBatchLookupBest(). Always call this after any error occurs in the batch session.</summary>
		public override void EndBatchLookupBest()
		{
			if (CurrentBatchSessionValid)
				serverManager.EndBatchLookupBest();
			// Cleared even when no session was open, so it is safe to call after any failure.
			CurrentBatchSessionValid = false;
		}
		
		protected override void onStart() 
		{
			// The proxy is only created here; every server call assumes the handler has been
			// started.
			serverManager = (IServerCorpusManager)RemotingClientHelper.Instance.GetObject(typeof(IServerCorpusManager), url, serverObjectName);
		}
		
		protected override void onStop() { serverManager = null; }

		protected override void onCancel(bool longOperation) 
		{
			base.onCancel(longOperation);

			// Only long operations are forwarded to the server; shorter ones rely on the cancelled
			// flag checked before results are reported.
			if (IsProcessing())
			{
				if (longOperation)
					serverManager.CancelOperation();
				// For now, we don't try to cancel LookupBest or Concordance,
				// because they are relatively short(?)
			}
		}

		#endregion
	}
}
