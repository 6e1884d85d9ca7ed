using System.Collections.Generic;
using RentaZo.Common.Project;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The TM lookup handler base (in no part; written from its subclass, LanguageTerminal's
	/// LTTMHandler, after 209's TBHandler on the termbase side): a lookup queued by AsyncLookup is
	/// run on the handler's thread through internalLookup, whose hits the subclass reports through
	/// onResultReady; entries, concordance and batch work are the subclass's. The batch calls open
	/// and close a batch; a new batch lookup clears an earlier cancel.
	/// </summary>
	public abstract class TMHandler : AsyncLookupHandlerBase
	{
		private BasicLookupParams paramsToLookup;
		private string sourceLangForLookup;
		private string targetLangForLookup;
		private int lookupSessionId = -1;

		/// <summary>
		/// The project's TMs.
		/// </summary>
		protected TMProjectInfo[] infoCollection = new TMProjectInfo[0];

		protected TMHandler(string logForSource)
			: base(logForSource)
		{
		}

		public TMProjectInfo[] InfoCollection
		{
			get { return infoCollection; }
		}

		public void SetProjectInfos(TMProjectInfo[] values)
		{
			infoCollection = values;
		}

		/// <summary>
		/// Only the latest request is kept: a call before the worker takes the previous one
		/// overwrites it, and that session gets no results.
		/// </summary>
		public void AsyncLookup(BasicLookupParams lookupParams, string sourceLang, string targetLang, int lookupSessionId)
		{
			lock (syncRoot)
			{
				paramsToLookup = lookupParams;
				sourceLangForLookup = sourceLang;
				targetLangForLookup = targetLang;
				this.lookupSessionId = lookupSessionId;
				signalDataAvailable();
			}
		}

		protected override void onProcessData(out int lookupSessionId)
		{
			BasicLookupParams lookupParams;
			string sourceLang;
			string targetLang;
			lock (syncRoot)
			{
				// Only a newly queued lookup resets the cancel flag.
				if (paramsToLookup != null && cancelled)
					cancelled = false;
				lookupSessionId = this.lookupSessionId;
				lookupParams = paramsToLookup;
				sourceLang = sourceLangForLookup;
				targetLang = targetLangForLookup;
				paramsToLookup = null;
				this.lookupSessionId = -1;

				signalDataConsumed();
			}

			if (lookupParams == null)
				return;

			// The hits reach the listeners through onResultReady; the returned array is for
			// synchronous callers.
			LookupSourceInfo[] sourceInfos;
			internalLookup(lookupParams, -1, true, sourceLang, targetLang, lookupSessionId, Roles.None, out sourceInfos);
		}

		protected override void onCancel(bool longOperation)
		{
			lock (syncRoot)
			{
				paramsToLookup = null;
				signalDataConsumed();
				lookupSessionId = -1;
			}
		}

		protected abstract TMHit[] internalLookup(BasicLookupParams lookupParams, int matchThresholdOverride, bool asyncinternalLookup, string sourceLang, string targetLang, int lookupSessionId, Roles roleWhoLooksup, out LookupSourceInfo[] sourceInfos, TMLanguageFilter[] tmFilter = null);
		public abstract TMEntry GetEntry(TMProjectInfo info, int key);
		public abstract void AddEntry(TMProjectInfo info, TMEntry entry);
		public abstract void UpdateEntry(TMProjectInfo info, TMEntry entry);
		public abstract void DeleteEntry(TMProjectInfo info, int key);
		public abstract List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang);

		public virtual void BeginBatchLookup(string sourceLang, string targetLang, TMBatchLookupReason reason, TMLanguageFilter[] tmFilter = null)
		{
			cancelled = false;
		}

		public abstract TMHit[,][] BatchLookup(BatchLookupBestItem[] lookupItems, bool bestOnly, bool unambiguityCheck, int matchThresholdOverride, bool? adjustFuzzyHitOverride, string sourceLang, string targetLang);

		public virtual void EndBatchLookup()
		{
		}

		public virtual void BeginBatchAddEntry(TMGlobalInfo globalInfo, TMBatchAddReason reason)
		{
		}

		public abstract int[] BatchAddEntry(TMEntry[] tmEntries);

		public virtual void EndBatchAddEntry()
		{
		}
	}
}
