/*
 * Accumulates translation-memory analysis statistics by match band. Each segment's rate,
 * repetition flag and fragment flag select one AnalysisInfoEntry band. That band gains one segment
 * plus the segment's word, character, tag and Asian/non-Asian counts, and TMAll gains the same
 * amounts. Step and StepBack share one decision order and one static lock, and an optional slice
 * id forwards the same call into a per-slice AnalysisInfo held in SliceResults. Add merges two
 * results band by band, RecalculatePercent turns a band's words into a share of a total, and the
 * deserialization hooks rebuild the localized percent text and the slice map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;

using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

using RentaZo.Translation;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	#region AnalysisInfo

	#region Serialization

	[Serializable]
	public class AnalysisInfo
	{
		/// <summary>
		/// Mutable struct: Step and StepBack change the instance they are called on, so a band has
		/// to be stepped through its field, as AnalysisInfo does, and not through a local copy.
		/// </summary>
		[Serializable]
		public struct AnalysisInfoEntry
		{
			public int SegmentCount;
			public int SourceCharCount;
			public int SourceWordCount;
			public int SourceTagCount;
			public int SourceNonAsianWordCount;
			public int SourceAsianCharCount;

			public int Percent;
			public string PercentEx;

			/// <summary>
			/// This property contains the PercentEx percent in the current culture how to display it.
			/// </summary>
			[OptionalField]
			public string PercentExLocal;

			/// <summary>
			/// Copies only the six counters; Percent, PercentEx and PercentExLocal come back as 0
			/// and null, so RecalculatePercent fills them in on the copy.
			/// </summary>
			public AnalysisInfoEntry Clone() {
				return new AnalysisInfoEntry() {
					SegmentCount = this.SegmentCount, SourceAsianCharCount = this.SourceAsianCharCount, SourceCharCount = this.SourceCharCount, 
					SourceNonAsianWordCount = this.SourceNonAsianWordCount, SourceWordCount = this.SourceWordCount, SourceTagCount = this.SourceTagCount };
			}

			public void Step( int words, int chars, int tags, int nonAsianWords, int asianChars ) {
				++SegmentCount;
				SourceCharCount += chars;
				SourceWordCount += words;
				SourceTagCount += tags;
				SourceNonAsianWordCount += nonAsianWords;
				SourceAsianCharCount += asianChars;
			}

			public void Step( int segmentCount, int words, int chars, int tags, int nonAsianWords, int asianChars ) {
				SegmentCount += segmentCount;
				SourceCharCount += chars;
				SourceWordCount += words;
				SourceTagCount += tags;
				SourceNonAsianWordCount += nonAsianWords;
				SourceAsianCharCount += asianChars;
			}

			public void StepBack( int words, int chars, int tags, int nonAsianWords, int asianChars ) {
				--SegmentCount;
				SourceCharCount -= chars;
				SourceWordCount -= words;
				SourceTagCount -= tags;
				SourceNonAsianWordCount -= nonAsianWords;
				SourceAsianCharCount -= asianChars;
			}

			/// <summary>
			/// Goes through the five-argument Step, so SegmentCount rises by exactly one whatever
			/// step.SegmentCount holds; the six-argument overload is the one that adds a segment
			/// count.
			/// </summary>
			public void Step( AnalysisInfoEntry step ) {
				Step( step.SourceWordCount, step.SourceCharCount, step.SourceTagCount, step.SourceNonAsianWordCount, step.SourceAsianCharCount );
			}

			#region Operators

			/// <summary>
			/// Sums the six counters field by field; the result's percent fields stay at 0 and
			/// null, so a sum carries no percent until RecalculatePercent is run on it.
			/// </summary>
			public static AnalysisInfoEntry operator +( AnalysisInfoEntry e1, AnalysisInfoEntry e2 ) {
				return new AnalysisInfoEntry() {
					SegmentCount = e1.SegmentCount + e2.SegmentCount, SourceAsianCharCount = e1.SourceAsianCharCount + e2.SourceAsianCharCount,
					 SourceCharCount = e1.SourceCharCount + e2.SourceCharCount, SourceTagCount = e1.SourceTagCount + e2.SourceTagCount, 
					 SourceNonAsianWordCount = e1.SourceNonAsianWordCount + e2.SourceNonAsianWordCount, SourceWordCount = e1.SourceWordCount + e2.SourceWordCount
				};
			}

			#endregion

			#region Deserialization

			[OnDeserialized()]
			public void OnDeserialized( StreamingContext sc ) {
				// No localized data stored yet?
				double percentDouble;
				// When the stored PercentEx parses, PercentExLocal is rebuilt in the current
				// culture with two decimals, replacing any stored value. Otherwise a stored
				// PercentExLocal is kept. Only data with neither falls back to the integer
				// Percent; for example, Percent 42 becomes "42.00" or "42,00" depending on the
				// culture's decimal separator.
				if( PercentEx != null && Double.TryParse( PercentEx, NumberStyles.Any, StatisticsResult.TMAnalysisInfo.AvgCharNumberFormat,
					out percentDouble ) ) {
					PercentExLocal = percentDouble.ToString( "0.00", NumberFormatInfo.CurrentInfo );
				} else {
					if( PercentExLocal == null ) {
						PercentExLocal = Percent.ToString( "0.00", NumberFormatInfo.CurrentInfo );
					}
				}
			}

			#endregion Deserialization

			#region Recalculation

			/// <summary>
			/// Returns a recalculated copy and leaves this entry unchanged. Percent is the floored
			/// share and PercentEx the share rounded to two decimals: 2 of 3 words is 66.666…,
			/// giving Percent 66 and PercentEx "66.67"; 1 of 3 gives 33 and "33.33". An empty band
			/// yields 0 without dividing, so allSourceWordCount may be 0 only when this band is
			/// empty.
			/// </summary>
			public AnalysisInfoEntry RecalculatePercent( IFormatProvider percentExFormat, IFormatProvider localFormat, int allSourceWordCount ) {
				AnalysisInfoEntry entry = this.Clone();

				// The legacy percent numbers rounded downwards.
				entry.Percent = entry.SourceWordCount == 0 ? 0 : (int)System.Math.Floor( (double)entry.SourceWordCount * 100 / (double)allSourceWordCount );

				// The "extended" percent rounded normally, up to 2 decimals.
				double percentEx = entry.SourceWordCount == 0 ? 0 : System.Math.Round( (double)entry.SourceWordCount * 100 / (double)allSourceWordCount, 2 );
				entry.PercentEx = percentEx.ToString( "0.00", percentExFormat );
				entry.PercentExLocal = percentEx.ToString( "0.00", localFormat );

				return entry;
			}

			#endregion Recalculation
		}

		#endregion

		#region Properties

		/// <summary>
		/// Stepped on every Step and StepBack call next to exactly one of the ten bands below, so
		/// while all changes go through those methods it equals the sum of the bands' counters.
		/// </summary>
		public AnalysisInfoEntry TMAll;
		public AnalysisInfoEntry TMNoHits;
		public AnalysisInfoEntry TMHits50_74;
		public AnalysisInfoEntry TMHits75_84;
		public AnalysisInfoEntry TMHits85_94;
		public AnalysisInfoEntry TMHits95_99;
		public AnalysisInfoEntry TMHits100;
		public AnalysisInfoEntry TMHits101;
		public AnalysisInfoEntry TMRepetition;
		public AnalysisInfoEntry XTranslated;

		/// <summary>
		/// OptionalField lets data serialized without this band still load; the band then holds
		/// zeros.
		/// </summary>
		[OptionalField]
		public AnalysisInfoEntry MachineTranslated;

		public Guid TMCorpusGuid;
		public string Name;

		/// <summary>
		/// Not serialized, so after deserialization this field is recreated empty.
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		public AutoValueDictionary<SliceIdentifier, AnalysisInfo> SliceResults = new AutoValueDictionary<SliceIdentifier, AnalysisInfo>();

		/// <summary>
		/// Static, so one lock serializes Step and StepBack across every AnalysisInfo instance. The
		/// nested slice call re-enters the same Monitor on the same thread without blocking.
		/// </summary>
		[NonSerialized]
		static readonly Object syncRoot = new Object();

		#endregion

		// Called by AnalysisInfoByTM.Clone (AnalysisInfoByTM.cs): copies every band (percents reset, as the entries' Clone does).
		public AnalysisInfo Clone()
		{
			AnalysisInfo res = new AnalysisInfo();
			res.TMCorpusGuid = this.TMCorpusGuid;
			res.Name = this.Name;
			res.TMAll = this.TMAll.Clone();
			res.TMNoHits = this.TMNoHits.Clone();
			res.TMHits50_74 = this.TMHits50_74.Clone();
			res.TMHits75_84 = this.TMHits75_84.Clone();
			res.TMHits85_94 = this.TMHits85_94.Clone();
			res.TMHits95_99 = this.TMHits95_99.Clone();
			res.TMHits100 = this.TMHits100.Clone();
			res.TMHits101 = this.TMHits101.Clone();
			res.TMRepetition = this.TMRepetition.Clone();
			res.XTranslated = this.XTranslated.Clone();
			res.MachineTranslated = this.MachineTranslated.Clone();
			return res;
		}

		/// <summary>
		/// Sentinel rate equal to int.MaxValue that routes a segment to MachineTranslated ahead of
		/// every other check.
		/// </summary>
		public const int MachineTranslatedRate = 2147483647;

		/// <summary>
		/// First match wins: MachineTranslatedRate, then 102 for XTranslated, then a repetition
		/// below 101, then a fragment (counted as no hit), then 101, 100, 95–99, 85–94, 75–84 and
		/// 50–74. Everything else, including negatives, 0–49 and other rates above 102, goes to
		/// TMNoHits. Example: rate 100 with repetition lands in TMRepetition, rate 101 with
		/// repetition in TMHits101, and rate 87 as a fragment in TMNoHits. The returned type names
		/// the chosen band.
		/// </summary>
		public AnalysisInfoEntryType Step(int rate, int words, int chars, int tags, int nonAsianWords, int asianChars, bool repetition, bool fragment, SliceIdentifier sliceIdOrNull = null) {
			lock( syncRoot ) {
				AnalysisInfoEntryType entryType = AnalysisInfoEntryType.NoHit;
				if( rate == MachineTranslatedRate ) {
					MachineTranslated.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.MachineTranslated;
				} else if( rate == 102 ) // XTranslated == 102
				  {
					XTranslated.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.XTranslated;
				} else if( repetition && rate < 101 ) {
					TMRepetition.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Repetition;
				} else if( fragment ) {
					TMNoHits.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.NoHit;
				} else if( rate == 101 ) {
					TMHits101.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Hit101;
				} else if( rate == 100 ) {
					TMHits100.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Hit100;
				} else if( rate >= 95 && rate <= 99 ) {
					TMHits95_99.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Hit95_99;
				} else if( rate >= 85 && rate <= 94 ) {
					TMHits85_94.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Hit85_94;
				} else if( rate >= 75 && rate <= 84 ) {
					TMHits75_84.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Hit75_84;
				} else if( rate >= 50 && rate <= 74 ) {
					TMHits50_74.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.Hit50_74;
				} else {
					TMNoHits.Step( words, chars, tags, nonAsianWords, asianChars );
					entryType = AnalysisInfoEntryType.NoHit;
				}
				TMAll.Step( words, chars, tags, nonAsianWords, asianChars );
				// The slice's AnalysisInfo receives the same arguments without a slice id, so
				// forwarding stops after one level.
				if( sliceIdOrNull != null )
					SliceResults[sliceIdOrNull].Step( rate, words, chars, tags, nonAsianWords, asianChars, repetition, fragment );
				return entryType;
			}
		}

		public AnalysisInfoEntryType Step(int rate, WordCounts counts, int tags, bool repetition, bool fragment, SliceIdentifier sliceIdOrNull = null) {
			return this.Step( rate, counts.WordCount, counts.CharCount, tags, counts.NonAsianWordCount, counts.AsianCharCount, repetition, fragment, sliceIdOrNull );
		}

		/// <summary>
		/// Undoes a Step by running the same decision order with decrements. It must get the same
		/// rate, flags, counts and slice id as the original call, or it subtracts from a different
		/// band than the one that was raised; nothing keeps counters from going negative.
		/// </summary>
		public void StepBack( int rate, int words, int chars, int tags, int nonAsianWords, int asianChars, bool repetition, bool fragment, SliceIdentifier sliceIdOrNull = null ) {
			lock( syncRoot ) {
				if( rate == MachineTranslatedRate ) {
					MachineTranslated.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate == 102 ) // XTranslated == 102
				  {
					XTranslated.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( repetition && rate < 101 ) {
					TMRepetition.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( fragment ) {
					TMNoHits.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate == 101 ) {
					TMHits101.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate == 100 ) {
					TMHits100.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate >= 95 && rate <= 99 ) {
					TMHits95_99.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate >= 85 && rate <= 94 ) {
					TMHits85_94.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate >= 75 && rate <= 84 ) {
					TMHits75_84.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else if( rate >= 50 && rate <= 74 ) {
					TMHits50_74.StepBack( words, chars, tags, nonAsianWords, asianChars );
				} else {
					TMNoHits.StepBack( words, chars, tags, nonAsianWords, asianChars );
				}
				TMAll.StepBack( words, chars, tags, nonAsianWords, asianChars );
				if( sliceIdOrNull != null )
					SliceResults[sliceIdOrNull].StepBack(rate, words, chars, tags, nonAsianWords, asianChars, repetition, fragment);
			}
		}

		/// <summary>
		/// Builds a new result and changes neither input; a null argument yields null rather than a
		/// copy of this instance. Name comes from this instance but TMCorpusGuid from a, and every
		/// band's percent fields stay at defaults because + does not carry them.
		/// </summary>
		public AnalysisInfo Add(AnalysisInfo a) {
			if( a == null )
				return null;
			AnalysisInfo result = new AnalysisInfo();
			result.TMCorpusGuid = a.TMCorpusGuid;
			result.Name = Name;
			result.TMAll = a.TMAll + TMAll;
			result.TMHits101 = a.TMHits101 + TMHits101;
			result.TMHits100 = a.TMHits100 + TMHits100;
			result.TMHits50_74 = a.TMHits50_74 + TMHits50_74;
			result.TMHits75_84 = a.TMHits75_84 + TMHits75_84;
			result.TMHits85_94 = a.TMHits85_94 + TMHits85_94;
			result.TMHits95_99 = a.TMHits95_99 + TMHits95_99;
			result.TMNoHits = a.TMNoHits + TMNoHits;
			result.TMRepetition = a.TMRepetition + TMRepetition;
			result.XTranslated = a.XTranslated + XTranslated;
			result.MachineTranslated = a.MachineTranslated + MachineTranslated;
			// Slices are merged key by key: the first loop adds this instance's slices into the
			// result and the second adds a's slices on top, so a slice present in both ends up as
			// the sum of the two.
			foreach( KeyValuePair<SliceIdentifier, AnalysisInfo> p in SliceResults )
				result.SliceResults[p.Key] = result.SliceResults[p.Key].Add( p.Value );
			foreach( KeyValuePair<SliceIdentifier, AnalysisInfo> p in a.SliceResults )
				result.SliceResults[p.Key] = result.SliceResults[p.Key].Add( p.Value );
			return result;
		}

		/// <summary>
		/// Deserialization does not run field initializers, so the NonSerialized SliceResults would
		/// be null here and a Step with a slice id or an Add would fail on it.
		/// </summary>
		[OnDeserialized()]
		private void OnDeserializedSliceResults( StreamingContext sc ) {
			if( SliceResults == null )
				SliceResults = new AutoValueDictionary<SliceIdentifier, AnalysisInfo>();
		}

	}

	/// <summary>
	/// AutoValueDictionary of AnalysisInfo keyed by Guid, adding only Serializable and a
	/// parameterless constructor.
	/// </summary>
	[Serializable]
	public class AnalysisInfoById : AutoValueDictionary<Guid, AnalysisInfo>
	{
		/// <summary>Creates a new analysis result collection.</summary>
		public AnalysisInfoById()
		{
		}
	}

	#endregion
}
