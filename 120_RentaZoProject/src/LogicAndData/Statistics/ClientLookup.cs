using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Project.ProjectOperations.TrackedChangesAnalysis;
using RentaZo.Common.Project;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData.Statistics
{
	/// <summary>
	/// An implmementation of ILookup that
	/// performs global searches in TMs and corpora.
	/// </summary>
	class ClientLookup : ILookup
	{
		/// <summary>
		/// When this is null, the TM manager decides from its settings whether fuzzy hits are
		/// adjusted. When it has a value, that value overrides the settings.
		/// </summary>
		private bool? adjustFuzzyHitOverride;
		private string sourceLangCode;
		private int	matchTreshold;
	
		/// <summary>
		/// Create a new instance.
		/// </summary>
		/// <param name="sourceLangCode">Query language code.</param>
		/// <param name="matchTreshold">Match treshold.</param>
		/// <param name="adjustFuzzyHitOverride">
		/// if set to null - get this information from the settings.
		/// 1) PM TMs: get values from the relevant Project Preference (includes
		/// fullmatch, nonfullmatch and exactonly)
		/// 2) Global TMs: get from RentaZoPreferences.Instance.PMWordCounterIncludesFullMatches.
		/// if not null - override global functionality and use the specified value. 
		/// </param>
		public ClientLookup(string sourceLangCode, int matchTreshold, bool? adjustFuzzyHitOverride = null)
		{
			this.sourceLangCode = sourceLangCode;
			this.matchTreshold = matchTreshold;
			this.adjustFuzzyHitOverride = adjustFuzzyHitOverride;
		}

		#region ILookup Members

		/// <summary>
		/// Prepares for looking up using the batch interface.
		/// </summary>
		public void BeginBatchLookup(string targetLangCode) 
		{
			// The TM batch and the corpus batch are both opened here and both closed in
			// EndBatchLookup, so every BeginBatchLookup needs a matching EndBatchLookup for the
			// same lookup.
			ProjectTMManager.Instance.BeginBatchLookup(this.matchTreshold, this.adjustFuzzyHitOverride, this.sourceLangCode, targetLangCode, TMBatchLookupReason.Statistics, null);
			CorpusLookupSettings corpusLookupSettings = buildCorpusLookupSettings(targetLangCode);
			ProjectCorpusManager.Instance.BeginBatchLookupBest(corpusLookupSettings, null);
		}

		/// <summary>
		/// Ends the batch lookup.
		/// </summary>
		public void EndBatchLookup() 
		{
			// intentionally EAFP.
			ProjectTMManager.Instance.EndBatchLookup();
			// The corpus batch is closed only after the TM one. If ending the TM batch throws, the
			// corpus batch stays open.
			ProjectCorpusManager.Instance.EndBatchLookupBest();
		}

		/// <summary>
		/// Returns the results of a batch lookup in corpora.
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public CorpusHit[,][] LookupBestCorpusItems(BatchLookupBestItem[] items, string targetLangCode) {
			// The four arrays are built from the same items in the same order, so index i in each
			// one describes the same item. The caller reads the results by that same index.
			Segment[] srcTextSegments = items.Select(x=>x.Segment).ToArray();
			Segment[] srcFacedSegmentsPreceding = items.Select(x=>x.PrecedingSegment).ToArray();
			Segment[] srcFacedSegmentsFollowing = items.Select(x=>x.FollowingSegment).ToArray();
			string[] contextIds = items.Select(x=>x.ContextId).ToArray();

			// These settings are rebuilt for every call so that they match the target language
			// passed in. They use the same threshold as the batch that BeginBatchLookup opened.
			CorpusLookupSettings corpusLookupSettings = buildCorpusLookupSettings(targetLangCode);
			return ProjectCorpusManager.Instance.BatchLookupBest(srcTextSegments, srcFacedSegmentsPreceding, srcFacedSegmentsFollowing, contextIds, corpusLookupSettings);
		}
		
		/// <summary>
		/// Returns the results of a batch lookup in TMs.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="unambiguityCheck"></param>
		/// <returns></returns>
		public TMHit[,][] LookupBestTMItems(BatchLookupBestItem[] items, bool unambiguityCheck, string targetLangCode) {
			return ProjectTMManager.Instance.BatchLookupBest(
				items,
				unambiguityCheck,
				this.matchTreshold,
				0,
				null /* LSCOptions */,
				this.adjustFuzzyHitOverride,
				new LanguagePair(this.sourceLangCode, targetLangCode),
				false);
		}
		
		/// <summary>
		/// MaxHitCount is 1 and monolingual lookup is off, so each corpus lookup returns at most
		/// the single best bilingual hit at or above the match threshold.
		/// </summary>
		private CorpusLookupSettings buildCorpusLookupSettings(string targetLangCode) {
			return new CorpusLookupSettings {
				MatchThreshold = this.matchTreshold,
				MaxHitCount = 1,
				PerformMonoLingLookup = false,
				SrcLangCode = this.sourceLangCode,
				TrgLangCode = targetLangCode
			};
		}

		#endregion
	}
}
