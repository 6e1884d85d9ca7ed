/*
 * Runs segment lookups, concordance searches and batch lookups against a set of corpora, either
 * directly or as one pending request that a background processing step picks up. CorpusHandler
 * keeps at most one pending asynchronous request in fields guarded by syncRoot: AsyncLookup stores
 * it, onProcessData takes and clears it under the same lock and then runs internalLookup, and
 * onCancel discards it. LocalHandler works only with local corpora. For each corpus that passes
 * the filter, it opens a lookup session with that corpus's settings merged in, collects the hits
 * and reports each corpus's result as it arrives. Batch lookups open one session per corpus in
 * BeginBatchLookupBest, reuse the sessions across BatchLookupBest calls and dispose them in
 * EndBatchLookupBest.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.MTInterfaces;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures; // CorpusHit, ConcordanceResult/Settings
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Common.Activation;
using ActiveObjectBase = RentaZo.TranslationEnvironment.AsyncLookupHandlerBase; // the lookup handlers' base now
using RentaZo.ReferenceDocuments;
using ResUI = RentaZo.Common.ResFx.ResourceUI;

namespace RentaZo.ReferenceDocuments.Legacy
{
	public abstract class CorpusHandler : ActiveObjectBase
	{
		/// <summary>
		/// Corpora that every lookup, concordance and batch call filters and queries; ToString
		/// reads its Count, so it is expected to be set before use.
		/// </summary>
		public List<CorpusInfo> CorpusInfoList { get; protected set; }

		// sync get/set by syncobject
		Segment segmentToLookup;
		/// <summary>
		/// The pending asynchronous request; a lookupSessionId of -1 together with null fields
		/// means nothing is queued.
		/// </summary>
		Segment precedingSegmentToUseForLookup, followingSegmentToUseForLookup;
		CorpusLookupSettings settingsToUseForLookup = null;
		int lookupSessionId = -1;

		public CorpusHandler(string logForSource)
			: base(logForSource)
		{
		}

		/// <param name="values"></param>
		public virtual void SetCorpusList(List<CorpusInfo> values)
		{
			CorpusInfoList = values;
		}

		public CorpusSegmentLookupResult Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, CorpusLookupSettings options)
		{
			// Clears any earlier cancel so that it does not stop this synchronous call.
			cancelled = false;

			// Passing false means onResultReady is never called; only the returned aggregate
			// carries the hits.
			return internalLookup(segment, false, precedingSegment, followingSegment, options, -1);
		}

		protected override void onProcessData(out int lsi)
		{
			Segment segment;
			Segment precedingSegment, followingSegment;
			int langPairIndex;
			CorpusLookupSettings settings;

			// Takes and clears the request in one lock, so an AsyncLookup that arrives while the
			// lookup below runs is kept for the next round instead of being overwritten mid-read.
			lock (syncRoot)
			{
				// onCancel nulls segmentToLookup, so a non-null segment here means a request was
				// queued after the cancel, and the flag is cleared for it.
				if (segmentToLookup != null && cancelled)
				{
					cancelled = false;
				}

				segment = segmentToLookup;
				precedingSegment = precedingSegmentToUseForLookup;
				followingSegment = followingSegmentToUseForLookup;
				settings = settingsToUseForLookup;
				langPairIndex = lookupSessionId;

				// The session id is reported even when nothing was pending, in which case it is
				// -1.
				lsi = langPairIndex;

				segmentToLookup = null;
				precedingSegmentToUseForLookup = null;
				followingSegmentToUseForLookup = null;
				settingsToUseForLookup = null;
				lookupSessionId = -1;

				signalDataConsumed();
			}

			// Nothing was queued, for example because onCancel already consumed the request.
			if (segment == null) return;

			if (settings == null)
			{
				throw new Exception("Settings shouldn't be null at this point");
			}

			internalLookup(segment, true, precedingSegment, followingSegment, settings, langPairIndex);
		}

		abstract protected CorpusSegmentLookupResult internalLookup(Segment segment, bool asyncinternalLookup, Segment precedingSegment, Segment followingSegment,
			CorpusLookupSettings options, int lookupSessionId);

		/// <summary>
		/// Overwrites any request not yet taken by onProcessData, so only the latest one is looked
		/// up.
		/// </summary>
		public void AsyncLookup(Segment segment, Segment precedingSegment, Segment followingSegment, int lookupSessionId, CorpusLookupSettings options)
		{
			lock (syncRoot)
			{
				segmentToLookup = segment;
				this.lookupSessionId = lookupSessionId;
				precedingSegmentToUseForLookup = precedingSegment;
				followingSegmentToUseForLookup = followingSegment;
				settingsToUseForLookup = options;

				signalDataAvailable();
			}
		}

		public abstract List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang);

		/// <summary>
		/// The base version only resets the cancel flag; LocalHandler extends it to open sessions.
		/// </summary>
		public virtual void BeginBatchLookupBest(CorpusLookupSettings options)
		{
			cancelled = false;
		}

		/// <summary>
		/// The result is indexed [corpus session, segment], and each cell holds that segment's
		/// hits.
		/// </summary>
		public abstract CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, CorpusLookupSettings options);

		public virtual void EndBatchLookupBest()
		{
		}

		public override string ToString()
		{
			return "  " + base.ToString() + ", segmentToLookup: " + (segmentToLookup == null ? "<null>" : "<set>") + ", Corpora: " + CorpusInfoList.Count;
		}

		/// <summary>
		/// Drops the queued request; a lookup already running stops only where it checks cancelled.
		/// </summary>
		protected override void onCancel(bool longOperation)
		{
			lock (syncRoot)
			{
				segmentToLookup = null;
				precedingSegmentToUseForLookup = null;
				followingSegmentToUseForLookup = null;
				settingsToUseForLookup = null;
				lookupSessionId = -1;
				signalDataConsumed();
			}
		}
	}

	/// <summary>
	/// Note that the TM object should be a ITranslationMemDirect.
	/// </summary>
	class LocalHandler : CorpusHandler
	{
		public LocalHandler()
			: base("Local Corpus handler")
		{
		}

		/// <summary>
		/// Every entry is checked before anything is assigned, so one non-local corpus leaves the
		/// previous list unchanged.
		/// </summary>
		public override void SetCorpusList(List<CorpusInfo> values)
		{
			foreach (CorpusInfo corpusInfo in values)
			{
				if (!corpusInfo.IsLocal())
				{
					throw new InvalidOperationException("This corpus is not local corpus; local corpus handler cannot handle this one.");
				}
			}
			base.SetCorpusList(values);
		}

		protected override CorpusSegmentLookupResult internalLookup(Segment segment, bool async, Segment precedingSegment, Segment followingSegment, CorpusLookupSettings options, int lookupSessionId)
		{
			if (options == null)
			{
				throw new ArgumentNullException("Options are missing.");
			}
			if (String.IsNullOrEmpty(options.SrcLangCode) || String.IsNullOrEmpty(options.TrgLangCode))
			{
				throw new ArgumentNullException("The languages must be specified.");
			}
			CorpusInfo corpusInfo = null;
			List<CorpusHit> corporaHits = new List<CorpusHit>();
			List<LSCHit> lscHits = new List<LSCHit>();
			try
			{
				CorpusSegmentLookupResult result;
				foreach (CorpusInfo corpus in ClientCorpusManager.FilterCorpusInfosForLookup(CorpusInfoList, options))
				{
					if (cancelled) break;

					corpusInfo = corpus;
					// Each corpus gets its own session, with its stored settings (or the defaults)
					// combined with the caller's options.
					CorpusLookupSettings lookupOptions = CorpusLookupSettings.CreateForLookup(options,
						ClientCorpusManager.Instance.CorpusSettingsManager.GetCorpusSettingsForCorpusOrDefault(corpus.Guid));

					using (Corpus.LookupSession session = RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions.GetCorpusObject(corpus).GetLookupSession(lookupOptions))
					{
						result = session.LookupOne(segment, precedingSegment, followingSegment, null);
					}
					if (result != null)
					{
						corporaHits.AddRange(result.CorpusHits);
						lscHits.AddRange(result.LSCHits);
						// Unless code 109 returns 1, ReduceContextMatchRate runs over every hit
						// gathered so far in corporaHits, not just this corpus's hits.
						if (ActivationHandler.GetAuthCode(109) != 1)
						{
							foreach (CorpusHit hit in corporaHits)
							{
								hit.ReduceContextMatchRate(); //reduce all context match rates
							}
						}

						// In async mode each corpus's hits are pushed as soon as they are found,
						// and the combined result is still returned at the end.
						if (async && !cancelled)
						{
							onResultReady(segment, new object[] { result.CorpusHits, result.LSCHits }, lookupSessionId);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Errors already wrapped pass through unchanged. Other errors are wrapped with the
				// failing corpus's name, or with "FilterCorpusInfosForLookup" if the failure
				// happened before any corpus was reached.
				if (e is CorpusCompositException)
					throw;
				string corpusName = "FilterCorpusInfosForLookup";
				if (corpusInfo != null)
					corpusName = corpusInfo.Name;
				throw new CorpusCompositException(
					RentaZo.Common.ExceptionMessageSources.InternalError,
					ResUI.GetMessageIdRT(ResUI.Msgs.ERR_COMMON_CORPUS_ACCESS, "RD"),
					new string[] { corpusName }, e);
			}
			// After a cancel break this holds only the hits from the corpora queried so far.
			CorpusSegmentLookupResult res = new CorpusSegmentLookupResult();
			res.CorpusHits = corporaHits.ToArray();
			res.LSCHits = lscHits.ToArray();
			return res;
		}

		public override List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang)
		{
			if (String.IsNullOrEmpty(sourceLang) || String.IsNullOrEmpty(targetLang))
			{
				throw new ArgumentNullException("The languages must be specified.");
			}
			List<ConcordanceResult> res = new List<ConcordanceResult>();
			CorpusLookupSettings options = CorpusLookupSettings.CreateForConcordance(sourceLang, targetLang);
			// Adds one ConcordanceResult for each corpus that passes the filter, with no cancel
			// check between corpora.
			foreach (CorpusInfo corpus in ClientCorpusManager.FilterCorpusInfosForLookup(CorpusInfoList, options))
			{
				using (Corpus.LookupSession session = RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions.GetCorpusObject(corpus).GetLookupSession(options))
				{
					res.Add(session.ConcordanceEx(texts, settings));
				}
			}
			return res;
		}

		Corpus.LookupSession[] activeBatchLookupSessions = null;
		public override void BeginBatchLookupBest(CorpusLookupSettings options)
		{
			// Calls must not nest; EndBatchLookupBest has to run before the next Begin.
			if (activeBatchLookupSessions != null)
				throw new ApplicationException("BeginBatchLookupBest is called when activeBatchQuerySessions is not null.");
			base.BeginBatchLookupBest(options);
		
			List<Corpus.LookupSession> list = new List<Corpus.LookupSession>();
			try
			{
			foreach (CorpusInfo corpus in ClientCorpusManager.FilterCorpusInfosForLookup(CorpusInfoList, options))
			{
				CorpusLookupSettings lookupOptions = CorpusLookupSettings.CreateForBatchLookup(options, 
					ClientCorpusManager.Instance.CorpusSettingsManager.GetCorpusSettingsForCorpusOrDefault(corpus.Guid));
				list.Add(RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions.GetCorpusObject(corpus).GetLookupSession(lookupOptions));
			}
			}
			catch
			{
				// If opening any session fails, the sessions opened so far are disposed before the
				// error is rethrown.
				foreach (Corpus.LookupSession session in list) session.Dispose();
				throw;
			}
			activeBatchLookupSessions = list.ToArray();
		}

		public override void EndBatchLookupBest()
		{
			// The field is cleared before disposal, so a second EndBatchLookupBest call returns
			// immediately.
			Corpus.LookupSession[] sessions = activeBatchLookupSessions;
			activeBatchLookupSessions = null;
			if (sessions == null) { return; }

			foreach (Corpus.LookupSession session in sessions)
			{
				if (session != null) session.Dispose();
			}
		}
		
		
		public override CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, CorpusLookupSettings options)
		{
			Processing = true;

			CorpusHit[,][] res = null;
			try
			{
				// Opens sessions on demand; they then stay open until EndBatchLookupBest is
				// called.
				if (activeBatchLookupSessions == null)
					BeginBatchLookupBest(options);

				// For example, 2 corpora and 3 segments give a 2×3 grid; cells that a cancel skips
				// stay null.
				res = new CorpusHit[activeBatchLookupSessions.Length, segments.Length][];
				for (int sessionidx = 0; sessionidx < activeBatchLookupSessions.Length; sessionidx++)
				{
					if (cancelled) break;

					int segmentIndex = 0;
					// segmentIndex assumes that LookupMany yields one result per segment, in input
					// order.
					foreach (CorpusSegmentLookupResult lookupRes in activeBatchLookupSessions[sessionidx].LookupMany(
						segments, precedingSegments, followingSegments, null))
					{
						if (ActivationHandler.GetAuthCode(109) != 1)
						{
							foreach (CorpusHit hit in lookupRes.CorpusHits)
							{
								hit.ReduceContextMatchRate(); //reduce all context match rates
							}
						}
						res[sessionidx, segmentIndex++] = lookupRes.CorpusHits;
						if (cancelled) break;
					}
				}
			}
			finally
			{
				Processing = false;
			}

			return res;
		}

		protected override void onCancel(bool longOperation)
		{
			base.onCancel(longOperation);
		}
	}
}
