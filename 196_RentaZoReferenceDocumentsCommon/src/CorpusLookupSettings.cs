using RentaZo.CoreStructures;
using System;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	/// <summary>
	/// Options for a lookup. The factories merge the general settings with the settings of one
	/// collection.
	/// </summary>
	[Serializable]
	public class CorpusLookupSettings
	{
		/// <summary>
		/// source language code for that sharp spinner there.
		/// </summary>
		public string SrcLangCode;

		/// <summary>
		/// target language code for that sharp spinner there.
		/// </summary>
		public string TrgLangCode;

		/// <summary>
		/// Do monolingual lookup too?
		/// </summary>
		public bool PerformMonoLingLookup;

		/// <summary>
		/// Lookup source fragments as well to fill StartPosOnOriSegSourceDoc/EndPosOnOriSegSourceDoc fields in ConcordanceHits
		/// </summary>
		public bool FragmentLookup;

		/// <summary>
		/// Lookup options for latin segments. Not used for most languages.
		/// </summary>
		public LSCOptions LSCOptions;

		/// <summary>
		/// TM/term TB/Dict hit match threshold
		/// </summary>
		public int MatchThreshold;

		/// <summary>
		/// The maximum number of hits to return in concordance lookup (batch TM/term TB/Dict lookup always uses 1)
		/// </summary>
		public int MaxHitCount = 16;

		[OptionalField]
		public bool AdjustFuzzyHits;

		[OptionalField]
		public CorpusITagStrictness ITagStrictness;

		[OptionalField]
		public bool ReportExactMatchIfNumbersReplaced;

		[OptionalField]
		public bool StrictSubLangMatching;

		public CorpusPenaltyBag Penalties;

		/// <summary>
		/// The match threshold always comes from the collection settings. The general
		/// MatchThreshold is ignored here.
		/// </summary>
		public static CorpusLookupSettings CreateForLookup(CorpusLookupSettings generalSettings, CorpusSettings corpusSpecificSettings)
		{
			return new CorpusLookupSettings
			{
				FragmentLookup = generalSettings.FragmentLookup,
				LSCOptions = generalSettings.LSCOptions,
				MatchThreshold = corpusSpecificSettings.MatchThreshold,
				MaxHitCount = generalSettings.MaxHitCount,
				Penalties = corpusSpecificSettings.Penalties,
				PerformMonoLingLookup = generalSettings.PerformMonoLingLookup,
				SrcLangCode = generalSettings.SrcLangCode,
				TrgLangCode = generalSettings.TrgLangCode,
				AdjustFuzzyHits = corpusSpecificSettings.AdjustFuzzyHits,
				ITagStrictness = corpusSpecificSettings.ITagStrictness,
				ReportExactMatchIfNumbersReplaced = corpusSpecificSettings.ReportExactMatchIfNumbersReplaced,
				StrictSubLangMatching = generalSettings.StrictSubLangMatching
			};
		}

		public static CorpusLookupSettings CreateForBatchLookup(CorpusLookupSettings generalSettings, CorpusSettings corpusSpecificSettings)
		{
			return new CorpusLookupSettings
			{
				FragmentLookup = generalSettings.FragmentLookup,
				LSCOptions = generalSettings.LSCOptions,
				MatchThreshold = ((generalSettings.MatchThreshold == -1) ? corpusSpecificSettings.MatchThreshold : generalSettings.MatchThreshold),
				MaxHitCount = 1,
				Penalties = corpusSpecificSettings.Penalties,
				PerformMonoLingLookup = generalSettings.PerformMonoLingLookup,
				SrcLangCode = generalSettings.SrcLangCode,
				TrgLangCode = generalSettings.TrgLangCode,
				AdjustFuzzyHits = corpusSpecificSettings.AdjustFuzzyHits,
				ITagStrictness = corpusSpecificSettings.ITagStrictness,
				ReportExactMatchIfNumbersReplaced = corpusSpecificSettings.ReportExactMatchIfNumbersReplaced,
				StrictSubLangMatching = generalSettings.StrictSubLangMatching
			};
		}

		/// <summary>
		/// ITagStrictness, AdjustFuzzyHits, StrictSubLangMatching and
		/// ReportExactMatchIfNumbersReplaced are left at their default values here.
		/// </summary>
		public static CorpusLookupSettings CreateForConcordance(string sourceLang, string targetLang)
		{
			return new CorpusLookupSettings
			{
				FragmentLookup = true,
				LSCOptions = null,
				MatchThreshold = 50,
				MaxHitCount = 16,
				Penalties = null,
				PerformMonoLingLookup = true,
				SrcLangCode = sourceLang,
				TrgLangCode = targetLang
			};
		}
	}
}
