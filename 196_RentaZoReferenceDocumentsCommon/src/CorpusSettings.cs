/*
 * Holds the matching settings of a corpus: two percentage thresholds, a bag of penalties and three
 * options, with a timestamp available through IDataWithTimestamp. CreateNewWithDefaults gives a
 * fully populated instance, while the parameterless constructor leaves the penalties null and both
 * thresholds at 0. Clone copies every field and clones the penalty bag, so the copy can be changed
 * without touching the original.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusSettings : IDataWithTimestamp, ICloneable
	{
		private CorpusPenaltyBag penalties;

		private byte matchThreshold;

		private byte goodMatchThreshold;

		/// <summary>
		/// Fields marked OptionalField may be absent from binary-serialized data; they then keep
		/// their default values, which are false or the enum's default.
		/// </summary>
		[OptionalField]
		private bool adjustFuzzyHits;

		[OptionalField]
		private CorpusITagStrictness iTagStrictness;

		[OptionalField]
		private bool reportExactMatchIfNumbersReplaced;

		public bool AdjustFuzzyHits
		{
			get
			{
				return adjustFuzzyHits;
			}
			set
			{
				adjustFuzzyHits = value;
			}
		}

		public CorpusITagStrictness ITagStrictness
		{
			get
			{
				return iTagStrictness;
			}
			set
			{
				iTagStrictness = value;
			}
		}

		public bool ReportExactMatchIfNumbersReplaced
		{
			get
			{
				return reportExactMatchIfNumbersReplaced;
			}
			set
			{
				reportExactMatchIfNumbersReplaced = value;
			}
		}

		public CorpusPenaltyBag Penalties
		{
			get
			{
				return penalties;
			}
			set
			{
				penalties = value;
			}
		}

		/// <summary>
		/// A percentage from 0 to 100. The setter throws ArgumentOutOfRangeException above 100, but
		/// CreateNewWithDefaults and Clone assign the field directly.
		/// </summary>
		public byte MatchThreshold
		{
			get
			{
				return matchThreshold;
			}
			set
			{
				CheckPercentRange(value, "MatchThreshold");
				matchThreshold = value;
			}
		}

		/// <summary>
		/// The percentage as a fraction, for example 60 gives 0.6.
		/// </summary>
		public double MatchThresholdAsFloat => (double)(int)MatchThreshold / 100.0;

		public byte GoodMatchThreshold
		{
			get
			{
				return goodMatchThreshold;
			}
			set
			{
				CheckPercentRange(value, "GoodMatchThreshold");
				goodMatchThreshold = value;
			}
		}

		public double GoodMatchThreasholdAsFloat => (double)(int)GoodMatchThreshold / 100.0;

		/// <summary>
		/// Implemented explicitly, so it is reachable only through an IDataWithTimestamp reference;
		/// Clone does not copy it.
		/// </summary>
		DateTime IDataWithTimestamp.Timestamp
		{
			get;
			set;
		}

		/// <summary>
		/// The settings object itself is the data.
		/// </summary>
		object IDataWithTimestamp.Data => this;

		private void CheckPercentRange(byte value, string fieldName)
		{
			if (value > 100)
			{
				throw new ArgumentOutOfRangeException(fieldName, "The " + fieldName + " should be equal or less than 100.");
			}
		}

		/// <summary>
		/// Sets a match threshold of 60, a good-match threshold of 95, strict inline tag handling
		/// and both options off. It also adds a penalty for each document type and sub-language
		/// case, of which only AutoLinkAlignment (5) and UnfinishedAlignment (10) are non-zero.
		/// </summary>
		public static CorpusSettings CreateNewWithDefaults()
		{
			CorpusSettings corpusSettings = new CorpusSettings();
			corpusSettings.matchThreshold = 60;
			corpusSettings.goodMatchThreshold = 95;
			corpusSettings.penalties = new CorpusPenaltyBag();
			corpusSettings.penalties.AddPenalty(new DocumentTypePenalty("AutoLinkAlignment", 5));
			corpusSettings.penalties.AddPenalty(new DocumentTypePenalty("ManualLinkAlignment", 0));
			corpusSettings.penalties.AddPenalty(new DocumentTypePenalty("UnconfirmedBilingual", 0));
			corpusSettings.penalties.AddPenalty(new DocumentTypePenalty("ConfirmedBilingual", 0));
			corpusSettings.penalties.AddPenalty(new DocumentTypePenalty("ProofreadBilingual", 0));
			corpusSettings.penalties.AddPenalty(new DocumentTypePenalty("UnfinishedAlignment", 10));
			corpusSettings.penalties.AddPenalty(new DifferentSubLanguagePenalty("DifferentInSource", 0));
			corpusSettings.penalties.AddPenalty(new DifferentSubLanguagePenalty("DifferentInTarget", 0));
			corpusSettings.iTagStrictness = CorpusITagStrictness.Strict;
			corpusSettings.adjustFuzzyHits = false;
			corpusSettings.reportExactMatchIfNumbersReplaced = false;
			return corpusSettings;
		}

		public CorpusSettings Clone()
		{
			CorpusSettings corpusSettings = new CorpusSettings();
			corpusSettings.matchThreshold = matchThreshold;
			corpusSettings.goodMatchThreshold = goodMatchThreshold;
			corpusSettings.penalties = penalties.Clone();
			corpusSettings.adjustFuzzyHits = adjustFuzzyHits;
			corpusSettings.iTagStrictness = iTagStrictness;
			corpusSettings.reportExactMatchIfNumbersReplaced = reportExactMatchIfNumbersReplaced;
			return corpusSettings;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
