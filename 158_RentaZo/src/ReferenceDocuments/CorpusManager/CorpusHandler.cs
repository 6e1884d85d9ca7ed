/*
 * Corpus lookups for a batch processor and for asynchronous editor queries. The abstract
 * CorpusHandler keeps the corpus list and a single pending asynchronous request. AsyncLookup fills
 * that request under syncRoot, and onProcessData takes it, clears it and runs internalLookup in
 * asynchronous mode. LocalHandler accepts only local corpora and queries each one through a
 * LookupSession for single-segment lookup, concordance and batch lookup. A batch opens its
 * sessions in BeginBatchLookupBest (or on demand in BatchLookupBest) and keeps them in
 * activeBatchLookupSessions until EndBatchLookupBest disposes them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Job;
using RentaZo.Common.Project;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using static RentaZo.ReferenceDocuments.Corpus;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Common.Activation;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// handler for batch processor.
	/// </summary>
	public abstract class CorpusHandler : AsyncLookupHandlerBase
	{
		/// <summary>
		/// These fields hold one pending asynchronous request. A second AsyncLookup call made
		/// before onProcessData consumes the first overwrites it, so only the latest request runs.
		/// </summary>
		private Segment segmentToLookup;
		private Segment precedingSegmentToUseForLookup;
		private Segment followingSegmentToUseForLookup;
		private string contextIDToUseForLookup;
		private CorpusLookupSettings settingsToUseForLookup;
		/// <summary>
		/// -1 means no request is pending; Lookup also passes -1 because synchronous lookups report
		/// no session.
		/// </summary>
		private int lookupSessionId = -1;

		public CorpusHandler(string logForSource)
		: base(logForSource)
		{
		}

		/// <summary>
		/// getter that sets the cippord list
		/// </summary>
		public List<CorpusInfo> CorpusInfoList { get; protected set; }

		/// <summary>
		/// Set list of corpuses. Has to be called before the any of the other methods can be called. Should be called only once.
		/// </summary>
		/// <param name="values"></param>
		public virtual void SetCorpusList(List<CorpusInfo> values)
		{
			// The base stores the list without checks; LocalHandler validates it first.
			this.CorpusInfoList = values;
		}

		/// <summary>
		/// returns the direct reult for the lookup
		/// </summary>
		/// <param name="segment"></param>
		/// <param name="precedingSegment"></param>
		/// <param name="followingSegment"></param>
		/// <param name="contextID"></param>
		/// <param name="options"></param>
		/// <param name="corpusFilter"></param>
		/// <returns></returns>
		public CorpusSegmentLookupResult Lookup(Segment segment, 
			Segment precedingSegment, Segment followingSegment, string contextID, 
			CorpusLookupSettings options, 
			CorpusFilter[] corpusFilter = null)
		{
			// Clears a cancel left over from an earlier request so this lookup is not stopped
			// before its first corpus. With isAsync false, internalLookup sends no onResultReady
			// notifications; the caller gets only the returned aggregate.
			this.cancelled = false;
			return internalLookup(segment, false, precedingSegment, followingSegment, contextID, options, -1, corpusFilter);
		}

		/// <summary>
		/// The async flag decides whether each corpus's partial result is reported through
		/// onResultReady with lookupSessionId.
		/// </summary>
		protected abstract CorpusSegmentLookupResult internalLookup(Segment segment,
			bool asyncinternalLookup, 
			Segment precedingSegment, Segment followingSegment, string contextID, 
			CorpusLookupSettings options, 
			int lookupSessionId,
			CorpusFilter[] corpusFilter = null);

		/// <summary>
		/// Hands the consumed request's session id back through lsi, which is -1 when nothing was
		/// pending.
		/// </summary>
		protected override void onProcessData(out int lsi)
		{
			Segment segment;
			Segment precedingSegment;
			Segment followingSegment;
			string contextID;
			CorpusLookupSettings options;
			int lookupSessionId;

			lock (this.syncRoot)
			{
				// A newly queued segment clears a cancel, so a cancel aimed at an older request
				// does not stop the new one.
				if (this.segmentToLookup != null && cancelled) 
				{
					cancelled = false;
				}
				segment = this.segmentToLookup;
				precedingSegment = this.precedingSegmentToUseForLookup;
				followingSegment = this.followingSegmentToUseForLookup;
				contextID = this.contextIDToUseForLookup;
				options = this.settingsToUseForLookup;
				lookupSessionId = this.lookupSessionId;
				// All pending fields are copied and reset within one lock, so a concurrent
				// AsyncLookup cannot be half-read or lost between copy and reset.
				lsi = lookupSessionId;
				this.segmentToLookup = null;
				this.precedingSegmentToUseForLookup = null;
				this.followingSegmentToUseForLookup = null;
				this.contextIDToUseForLookup = null;
				this.settingsToUseForLookup = null;
				this.lookupSessionId = -1;
				this.signalDataConsumed();
			}

			// Nothing was pending, for example because onCancel cleared the slot.
			if (segment == null)
				return;

			if (options == null)
			{
				throw new Exception("Settings shouldn't be null at this point");
			}

			internalLookup(segment, true, precedingSegment, followingSegment, contextID, options, lookupSessionId);
		}

		/// <summary>
		/// Stores the request and signals it under the same lock that onProcessData uses to read
		/// it.
		/// </summary>
		public void AsyncLookup(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID, int lookupSessionId, CorpusLookupSettings options)
		{
			lock (this.syncRoot)
			{
				this.segmentToLookup = segment;
				this.lookupSessionId = lookupSessionId;
				this.precedingSegmentToUseForLookup = precedingSegment;
				this.followingSegmentToUseForLookup = followingSegment;
				this.contextIDToUseForLookup = contextID;
				this.settingsToUseForLookup = options;
				this.signalDataAvailable();
			}
		}

        public abstract List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings,
		                                                    string sourceLang, string targetLang);

		/// <summary>
		///  Overload.
		/// </summary>
		/// <param name="options"></param>
		/// <param name="corpusFilter"></param>
		public virtual void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null)
		{
			// Resets the cancel flag so a new batch is not stopped by an earlier cancel.
			this.cancelled = false;
		}

		/// <summary>
		/// Returns a [corpus, segment] grid of hit arrays.
		/// </summary>
		public abstract CorpusHit[,][] BatchLookupBest(Segment[] segments,
			Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs,
			CorpusLookupSettings options);

		/// <summary>
		/// String for logs.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Reports only whether a segment is pending, not its contents, together with the
			// corpus count.
			return "  " + base.ToString() + 
				", segmentToLookup: " + ((this.segmentToLookup != null) ? "<set>" : "<null>") +
				", Corpora: " + this.CorpusInfoList.Count.ToString();
		}

		/// <summary>
		/// Overload.
		/// </summary>
		/// <param name="longOperation"></param>
		protected override void onCancel(bool longOperation)
		{
			// Drops the pending request and signals it as consumed, so onProcessData finds no
			// segment and returns.
			lock (this.syncRoot)
			{
				this.segmentToLookup = null;
				this.precedingSegmentToUseForLookup = null;
				this.followingSegmentToUseForLookup = null;
				this.contextIDToUseForLookup = null;
				this.settingsToUseForLookup = null;
				this.lookupSessionId = -1;
				this.signalDataConsumed();
			}
		}

		/// <summary>
		/// Overload.
		/// </summary>
		public virtual void EndBatchLookupBest()
		{
     
		}
	}

	/// <summary>
	/// handles the corporaly stored data
	/// </summary>
	internal class LocalHandler : CorpusHandler
	{
		public LocalHandler()
			: base("Local Corpus handler")
		{
		}

        /// <summary>
        /// Null while no batch is open; BeginBatchLookupBest refuses to run while it is set.
        /// </summary>
        private LookupSession[] activeBatchLookupSessions;

		/// <summary>
		/// Overload.
		/// </summary>
		/// <param name="values"></param>
		public override void SetCorpusList(List<CorpusInfo> values)
		{
			// One non-local entry rejects the whole list, and the list is then not stored.
			foreach (CorpusInfo ci in values)
			{
				if (!ci.IsLocal())
				{
					throw new InvalidOperationException("This corpus is not local corpus; local corpus handler cannot handle this one.");
				}
			}

			base.SetCorpusList(values);
		}
        
        /// <summary>
        /// Overload.
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="isAsync"></param>
        /// <param name="precedingSegment"></param>
        /// <param name="followingSegment"></param>
        /// <param name="contextID"></param>
        /// <param name="options"></param>
        /// <param name="lookupSessionId"></param>
        /// <param name="corpusFilter"></param>
        /// <returns></returns>
		protected override CorpusSegmentLookupResult internalLookup(Segment segment, bool isAsync,
			Segment precedingSegment, Segment followingSegment, string contextID,
			CorpusLookupSettings options,
			int lookupSessionId,
			CorpusFilter[] corpusFilter=null)
		{
			if (options == null)
			{
				throw new ArgumentNullException("Options are missing.");
			}

			// The language codes are needed to filter corpora and to match corpus filters by
			// target language.
			if (string.IsNullOrEmpty(options.SrcLangCode) || string.IsNullOrEmpty(options.TrgLangCode))
			{
				throw new ArgumentNullException("The languages must be specified.");
			}
			CorpusInfo ci = null;
			CorpusSegmentLookupResult res;
			List<CorpusHit> corpusHits = new List<CorpusHit>();
			List<LSCHit> lscHits = new List<LSCHit>();
			// Read fresh on each lookup, so changes to the editor options apply to the next
			// segment.
			List<HitOrderEnumEx> disabledHitTypes = EditboxOptions.Instance.DisabledHitTypesList;
			// When LiveDocs hits are disabled, an asynchronous lookup still reports an empty
			// result, so listeners waiting on this session id still receive an answer.
			if (isAsync && disabledHitTypes.Contains(HitOrderEnumEx.LiveDocs))
			{
				res = new CorpusSegmentLookupResult();
				res.CorpusHits = new CorpusHit[0];
				res.LSCHits = new LSCHit[0];
				base.onResultReady(segment, new object[] { res.CorpusHits, res.LSCHits }, lookupSessionId);
				return res;
			}

			try
			{
				List<string> deletedCorpora;
				// Returns the usable corpora and, through deletedCorpora, the names of those that
				// no longer exist. Each missing corpus is logged and reported as a processing
				// error, but the lookup goes on with the rest.
				var corpusInfos = ProjectCorpusManager.FilterCorpusInfosForLookup(this.CorpusInfoList, options, out deletedCorpora);
				foreach (var deletedCorpusName in deletedCorpora)
				{
					var exception = new UserException(default(ExceptionMessageSources), "Lookup.LocalResourceDoesNotExist.Corpus", deletedCorpusName);
					Log.WriteError("LiveDocs corpora lookup error occurred (LiveDocs corpora name: " + deletedCorpusName + ")", exception);
					base.onProcessingError(exception);
				}

				foreach (CorpusInfo corpusInfo in corpusInfos)
				{
					// Cancellation is checked between corpora. Results already reported stay
					// reported, and the returned aggregate holds only the corpora finished so far.
					if (this.cancelled)
					{
						//end query here. segment query is cancelled, probably there will be more cancels comming from a newer thread...
						break;
					}

					// A null filter admits every corpus; otherwise at least one filter must match
					// the corpus Guid and the target language.
					if (corpusFilter == null || corpusFilter.Any(corpus => corpus.MatchesFilter(corpusInfo.Guid, options.TrgLangCode)))
					{
						// Merges the caller's options with this corpus's own settings, or with the
						// defaults when the corpus has none.
						CorpusLookupSettings settings = CorpusLookupSettings.CreateForLookup(options, ProjectCorpusManager.Instance.CorpusSettingsManager.GetCorpusSettingsForCorpusOrDefault(corpusInfo.Guid));

						// Remembered so the catch block can name the failing corpus.
						ci = corpusInfo;
						// A session is opened and disposed per corpus for each single lookup,
						// unlike the batch path, which keeps sessions open across calls.
						using(LookupSession session = ((CorpusFunctions.ClientCorpusProxy)CorpusFunctions.GetCorpus(corpusInfo)).CorpusObject.GetLookupSession(settings))
						{
							res = session.LookupOne(segment, precedingSegment, followingSegment, contextID);
						}

						if (res != null)
						{
							corpusHits.AddRange(res.CorpusHits);
							lscHits.AddRange(res.LSCHits);

							if (ActivationHandler.GetAuthCode(109) != 1)
							{
								foreach (CorpusHit hit in corpusHits)
								{
									hit.ReduceContextMatchRate();
								}
							}
							// In asynchronous mode each corpus's result is sent as soon as it is
							// ready. Removing LSC hits here affects only the notified result,
							// because lscHits was filled above.
							if (isAsync && !this.cancelled)
							{
								if (disabledHitTypes.Contains(HitOrderEnumEx.LSC))
								{
									res.LSCHits = new LSCHit[0];
								}
								base.onResultReady(segment, new object[] { res.CorpusHits, res.LSCHits }, lookupSessionId);
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Already-wrapped corpus errors pass through unchanged, so they are not wrapped
				// twice.
				if (exc is CorpusCompositException)
				{
					throw;
				}

				// If the failure happens before any corpus was visited, for example while
				// filtering, the error is named after the filtering step.
				string corpusName = "FilterCorpusInfosForLookup";
				if (ci != null)
				{
					corpusName = ci.Name;
				}
				throw new CorpusCompositException(ExceptionMessageSources.G, 
					ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ERR_COMMON_CORPUS_ACCESS, "RD"),
					new string[1] { corpusName }, exc);
			}
			// The aggregate of all corpora visited. With no corpora, or a cancel before the first,
			// both arrays are empty.
			res = new CorpusSegmentLookupResult();
			res.CorpusHits = corpusHits.ToArray(); ;
			res.LSCHits = lscHits.ToArray();
			return res;
		}

		/// <summary>
		/// concordance between languages
		/// </summary>
		/// <param name="texts"></param>
		/// <param name="settings"></param>
		/// <param name="sourceLang"></param>
		/// <param name="targetLang"></param>
		/// <returns></returns>
		public override List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings,
			string sourceLang, string targetLang)
		{
			// Unlike internalLookup, no corpus filter applies here and the names of deleted
			// corpora are ignored; the result holds one ConcordanceResult per remaining corpus, in
			// filter order.
			if (string.IsNullOrEmpty(sourceLang) || string.IsNullOrEmpty(targetLang))
			{
				throw new ArgumentNullException("The languages must be specified.");
			}

			List<ConcordanceResult> ret = new List<ConcordanceResult>();
			CorpusLookupSettings options = CorpusLookupSettings.CreateForConcordance(sourceLang, targetLang);
			List<string> deletedCorpora;
			foreach (CorpusInfo corpusInfo in ProjectCorpusManager.FilterCorpusInfosForLookup(this.CorpusInfoList, options, out deletedCorpora))
			{
				using (LookupSession lookupSession = ((CorpusFunctions.ClientCorpusProxy)CorpusFunctions.GetCorpus(corpusInfo)).CorpusObject.GetLookupSession(options))
				{
					ret.Add(lookupSession.ConcordanceEx(texts, settings));
				}
			}

			return ret;
		}

        /// <summary>
        /// Overload.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="corpusFilter"></param>
		public override void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null)
		{
			// Each BeginBatchLookupBest must be paired with EndBatchLookupBest before another
			// batch can start.
			if (this.activeBatchLookupSessions != null)
			{
				throw new ApplicationException("BeginBatchLookupBest is called when activeBatchQuerySessions is not null.");
			}

			base.BeginBatchLookupBest(options, corpusFilter);

			var lookupSessions = new List<LookupSession>();
			List<string> deletedCorpora;
			try
			{
			foreach (var corpusInfo in ProjectCorpusManager.FilterCorpusInfosForLookup(this.CorpusInfoList, options, out deletedCorpora))
			{
				if (corpusFilter == null || corpusFilter.Any(filter => filter.MatchesFilter(corpusInfo.Guid, options.TrgLangCode)))
				{
					CorpusLookupSettings cls = CorpusLookupSettings.CreateForBatchLookup(options, ProjectCorpusManager.Instance.CorpusSettingsManager.GetCorpusSettingsForCorpusOrDefault(corpusInfo.Guid));
					lookupSessions.Add(((CorpusFunctions.ClientCorpusProxy)CorpusFunctions.GetCorpus(corpusInfo)).CorpusObject.GetLookupSession(cls));
				}
			}
			}
			catch
			{
				// Disposes the sessions opened before the failure and rethrows, leaving
				// activeBatchLookupSessions null so a later Begin is not blocked.
				foreach (LookupSession session in lookupSessions)
				{
					session.Dispose();
				}
				throw;
			}

			// Set only after every session opened, so the field never holds a partial set.
			this.activeBatchLookupSessions = lookupSessions.ToArray();
		}

		public override void EndBatchLookupBest()
		{
			// The field is cleared before disposal, so a new batch can begin even if a Dispose
			// throws. Calling this with no open batch does nothing.
			LookupSession[] lookupSessions = this.activeBatchLookupSessions;
			this.activeBatchLookupSessions = null;
			if (lookupSessions == null)
			{
				return;
			}
            
			// dispose of the LookupSession objects
			foreach (LookupSession session in lookupSessions)
			{
				if (session != null)
				{
					session.Dispose();
				}
			}
		}

		public override CorpusHit[,][] BatchLookupBest(Segment[] segments,
			Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs,
			CorpusLookupSettings options)
		{
			// Processing stays true for the whole batch and is reset in finally, even when a
			// lookup throws.
			this.Processing = true;
			CorpusHit[,][] results = null;
			try
			{
				// If the caller didn't call
				// BeginBatchLookupBest(), let's create
				// the sessions here.
				if (this.activeBatchLookupSessions == null)
				{
					// Sessions opened here use no corpus filter and stay open after this call
					// until EndBatchLookupBest.
					BeginBatchLookupBest(options);
				}

				// One row per open session and one column per segment. For example, 3 sessions and
				// 10 segments give a 3×10 grid; cells left unfilled stay null.
				results = new CorpusHit[this.activeBatchLookupSessions.Length, segments.Length][];
				using (LookupSession.GetMultiActivityScope(this.activeBatchLookupSessions))
				{
					Stopwatch sw = null;
					for (int corpusIndex = 0; corpusIndex < this.activeBatchLookupSessions.Length; ++corpusIndex)
					{
						// Cancellation is checked between corpora, so the rows of corpora not yet
						// started stay null.
						if (this.cancelled) break;

						if (sw == null)
						{
							sw = Stopwatch.StartNew();
						}
						else
						{
							sw.Restart();
						}

						// Batch the lookup.
						int segmentIndex = 0;
						int hitCount = 0;
						// Each result from LookupMany goes to the next segment column, so results
						// are taken to arrive in segment order. After a cancel, the enumeration
						// continues but stores nothing more.
						foreach (CorpusSegmentLookupResult lookupResult in this.activeBatchLookupSessions[corpusIndex].LookupMany(
							segments, precedingSegments, followingSegments, contextIDs))
						{
							if (!this.cancelled)
							{
								// As in the single-segment path, each hit goes through
								// ReduceContextMatchRate unless the activation check returns 1.
								if (ActivationHandler.GetAuthCode(109) != 1)
								{
									foreach (CorpusHit hit in lookupResult.CorpusHits)
									{
										hit.ReduceContextMatchRate();
									}
								}
								results[corpusIndex, segmentIndex++] = lookupResult.CorpusHits;
							}
							// Counted even after a cancel. For example, 25 hits over 10 segments
							// report an average of 2.5 hits per segment.
							hitCount += lookupResult.CorpusHits.Length;
						}

						sw.Stop();

						// A measurement is recorded only when a diagnostic batch scope is active,
						// spanning that scope's first and last items. Time per segment is the
						// corpus's elapsed milliseconds divided by the segment count.
						var scope = DiagnosticManagerBatchScope<CorpusBatchLookupDiagnosticResult, CorpusBatchLookupDiagnosticScopeItem>.Current;
						if (scope != null)
						{
							scope.DiagnosticManager.RegisterMeasurementResult(new CorpusBatchLookupDiagnosticResult(
								scope.ScopeItems.First(), scope.ScopeItems.Last(),
								this.activeBatchLookupSessions[corpusIndex].CorpusGuid, this.activeBatchLookupSessions[corpusIndex].CorpusName,
								hitCount / (double)segments.Length, sw.ElapsedMilliseconds / (double)segments.Length));
						}
					}
				}
			}
			finally
			{
				this.Processing = false;
			}
			return results;
		}

		protected override void onCancel(bool longOperation)
		{
			base.onCancel(longOperation);
		}

	}
}
