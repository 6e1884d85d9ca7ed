/*
 * Holds per-document progress statistics. Each CountInfoEntry band counts segments with their
 * source and target words, characters, tags and Asian/non-Asian splits. CountInfo keeps one band
 * per segment state next to All, together with the document's name, path and ids. Step and
 * StepBack change a band by one segment, while operator +, Clone and Add build new values without
 * changing their inputs. The deserialization hook rebuilds the localized percent text, and
 * Description and FullPath quote the file name and path for display.
 */
using System;
using RentaZo.Common;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;
using System.Globalization;


namespace RentaZo.Project
{
	[Serializable]
	public class CountInfo
	{
		#region Serialization

		/// <summary>
		/// Mutable struct, so Step and StepBack only take effect when called on the band field
		/// itself, not on a copy of it.
		/// </summary>
		[Serializable]
		public struct CountInfoEntry
		{
			public int SegmentCount;
			public int SourceWordCount;
			public int SourceCharCount;
			public int SourceTagCount;
			public int Percent;
			public string PercentEx;

			/// <summary>
			/// This property contains the PercentEx percent in the current culture how to display it.
			/// </summary>
			[OptionalField]
			public string PercentExLocal;

			public int TargetWordCount;
			/// <summary>
			/// XmlSerializer treats this bool as the Specified flag of TargetWordCount, writing
			/// that field only when it is true and setting the flag when the field is read; the
			/// shown Step methods leave it unchanged and + produces false.
			/// </summary>
			[XmlIgnore()]
			public bool TargetWordCountSpecified;

			public int TargetCharCount;
			public int TargetTagCount;
			/// <summary>
			/// Pairs with TargetCharCount by name, not with the TargetTagCount declared just above
			/// it, which has no flag of its own.
			/// </summary>
			[XmlIgnore()]
			public bool TargetCharCountSpecified;

			public int SourceNonAsianWordCount;
			public int SourceAsianCharCount;
			public int TargetNonAsianWordCount;
			public int TargetAsianCharCount;

			/// <summary>
			/// Copies every field, including the percent texts and both Specified flags, whereas
			/// the AnalysisInfoEntry clone copies only counters.
			/// </summary>
			public CountInfoEntry Clone() {
				return new CountInfoEntry() {
					Percent = this.Percent, PercentEx = this.PercentEx, PercentExLocal = this.PercentExLocal, SegmentCount = this.SegmentCount
					, SourceCharCount = this.SourceCharCount, SourceWordCount = this.SourceWordCount,
					SourceTagCount = this.SourceTagCount, TargetCharCount = this.TargetCharCount, TargetCharCountSpecified = this.TargetCharCountSpecified
					, TargetWordCount = this.TargetWordCount, TargetWordCountSpecified = this.TargetWordCountSpecified, TargetTagCount = this.TargetTagCount,
					SourceAsianCharCount = this.SourceAsianCharCount, SourceNonAsianWordCount = this.SourceNonAsianWordCount,
					TargetAsianCharCount = this.TargetAsianCharCount, TargetNonAsianWordCount = this.TargetNonAsianWordCount
				};
			}

			#region Operators

			/// <summary>
			/// Sums all eleven counters; Percent, PercentEx, PercentExLocal and both Specified
			/// flags of the result are left at defaults.
			/// </summary>
			public static CountInfoEntry operator +( CountInfoEntry e1, CountInfoEntry e2 ) {
				return new CountInfoEntry() {
					SegmentCount = e1.SegmentCount + e2.SegmentCount, SourceCharCount = e1.SourceCharCount + e2.SourceCharCount,
					SourceWordCount = e1.SourceWordCount + e2.SourceWordCount, SourceTagCount = e1.SourceTagCount + e2.SourceTagCount,
					TargetCharCount = e1.TargetCharCount + e2.TargetCharCount, TargetWordCount =
					e1.TargetWordCount + e2.TargetWordCount, TargetTagCount = e1.TargetTagCount + e2.TargetTagCount,
					SourceAsianCharCount = e1.SourceAsianCharCount + e2.SourceAsianCharCount,
					SourceNonAsianWordCount = e1.SourceNonAsianWordCount + e2.SourceNonAsianWordCount,
					TargetAsianCharCount = e1.TargetAsianCharCount + e2.TargetAsianCharCount,
					TargetNonAsianWordCount = e1.TargetNonAsianWordCount + e2.TargetNonAsianWordCount
				};
			}

			#endregion

			/// <summary>
			/// Adds one segment with its source and target counts; arguments are not checked, so a
			/// negative value subtracts.
			/// </summary>
			public void Step( int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount,
				int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount ) {
				++this.SegmentCount;
				this.SourceAsianCharCount += sourceAsianCharCount;
				this.SourceCharCount += sourceCharCount;
				this.SourceNonAsianWordCount += sourceNonAsianWordCount;
				this.SourceWordCount += sourceWordCount;
				this.SourceTagCount += sourceTagCount;
				this.TargetAsianCharCount += targetAsianCharCount;
				this.TargetCharCount += targetCharCount;
				this.TargetNonAsianWordCount += targetNonAsianWordCount;
				this.TargetWordCount += targetWordCount;
				this.TargetTagCount += targetTagCount;
			}

			/// <summary>
			/// Same as the ten-argument Step, taking words, characters and the Asian/non-Asian
			/// splits from the two WordCounts values.
			/// </summary>
			public void Step( WordCounts sourceCounts, int sourceTagCount, WordCounts targetCounts, int targetTagCount ) {
				++this.SegmentCount;
				this.SourceAsianCharCount += sourceCounts.AsianCharCount;
				this.SourceCharCount += sourceCounts.CharCount;
				this.SourceNonAsianWordCount += sourceCounts.NonAsianWordCount;
				this.SourceWordCount += sourceCounts.WordCount;
				this.SourceTagCount += sourceTagCount;
				this.TargetAsianCharCount += targetCounts.AsianCharCount;
				this.TargetCharCount += targetCounts.CharCount;
				this.TargetNonAsianWordCount += targetCounts.NonAsianWordCount;
				this.TargetWordCount += targetCounts.WordCount;
				this.TargetTagCount += targetTagCount;
			}

			/// <summary>
			/// Reverses a Step only when given the same ten values; counters are not kept from
			/// going below zero.
			/// </summary>
			public void StepBack( int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount,
				int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount ) {
				--this.SegmentCount;
				this.SourceAsianCharCount -= sourceAsianCharCount;
				this.SourceCharCount -= sourceCharCount;
				this.SourceNonAsianWordCount -= sourceNonAsianWordCount;
				this.SourceWordCount -= sourceWordCount;
				this.SourceTagCount -= sourceTagCount;
				this.TargetAsianCharCount -= targetAsianCharCount;
				this.TargetCharCount -= targetCharCount;
				this.TargetNonAsianWordCount -= targetNonAsianWordCount;
				this.TargetWordCount -= targetWordCount;
				this.TargetTagCount -= targetTagCount;
			}

			/// <summary>
			/// Same recovery as in AnalysisInfoEntry but parsing with
			/// StatisticsResult.CountInfo.AvgCharNumberFormat. A parsable PercentEx wins over a
			/// stored PercentExLocal, a stored PercentExLocal is kept otherwise, and only then is
			/// the integer Percent formatted, such as "42.00", in the current culture.
			/// </summary>
			[OnDeserialized()]
			public void OnDeserialized( StreamingContext sc ) {
				// No localized data stored yet?
				double percentDouble;
				if( PercentEx != null && Double.TryParse( PercentEx, NumberStyles.Any, StatisticsResult.CountInfo.AvgCharNumberFormat,
					out percentDouble ) ) {
					PercentExLocal = percentDouble.ToString( "0.00", NumberFormatInfo.CurrentInfo );
				} else {
					if( PercentExLocal == null ) {
						PercentExLocal = Percent.ToString( "0.00", NumberFormatInfo.CurrentInfo );
					}
				}
			}
		}
		#endregion

		#region Fields

		/// <summary>
		/// Stored without quotes while the FullPath getter adds them. That is why Clone and Add
		/// copy this field directly: passing FullPath back into its setter would wrap the path in a
		/// second pair of quotes.
		/// </summary>
		private string fullPath = string.Empty;
		public string FileName = string.Empty;
		public Guid DocumentGuid = Guid.Empty;

		/// <summary>
		/// Kept out of XML output by XmlIgnore; Clone and Add hand the same DocumentInfo object to
		/// the new instance.
		/// </summary>
		[XmlIgnore()]
		public IDocumentInfo DocumentInfo;
		/// <summary>
		/// Treated like every other band here: nothing in this class steps All together with the
		/// state bands, and Add sums it separately.
		/// </summary>
		public CountInfoEntry All;
		public CountInfoEntry NotStarted;
		public CountInfoEntry Pretranslated;
		public CountInfoEntry FragAssembled;
		public CountInfoEntry Edited;
		public CountInfoEntry Rejected;
		public CountInfoEntry Confirmed;
		public CountInfoEntry Reviewer1Confirmed;
		public CountInfoEntry Proofread;
		public CountInfoEntry Repetition;
		public CountInfoEntry XTranslated;
		public CountInfoEntry Locked;
		public CountInfoEntry MTTranslated;

		#endregion

		#region Properties

		/// <summary>
		/// Compares the raw fullPath with FileName because FullPath is quoted. Example: FileName
		/// a.txt with fullPath docs/a.txt gives "a.txt" ("docs/a.txt"); an empty path, or one equal
		/// to the name, gives just "a.txt".
		/// </summary>
		public string Description {
			get {
				if( string.IsNullOrEmpty( this.FullPath ) || this.fullPath == this.FileName ) {
					return "\"" + this.FileName + "\"";
				} else {
					return "\"" + this.FileName + "\" (" + this.FullPath + ")";
				}
			}
		}

		/// <summary>
		/// Returns an empty string for a null or empty path and the path in double quotes
		/// otherwise; the setter stores the value exactly as given.
		/// </summary>
		public string FullPath {
			get {
				if( string.IsNullOrEmpty( this.fullPath ) ) {
					return "";
				} else {
					return "\"" + this.fullPath + "\"";
				}
			}
			set { this.fullPath = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Copies the identity fields and each band in full, percent texts and Specified flags
		/// included.
		/// </summary>
		public CountInfo Clone() {
			CountInfo c = new CountInfo();
			c.FileName = FileName;
			c.fullPath = fullPath;
			c.DocumentGuid = DocumentGuid;
			c.DocumentInfo = DocumentInfo;
			c.All = All.Clone();
			c.Confirmed = Confirmed.Clone();
			c.Reviewer1Confirmed = Reviewer1Confirmed.Clone();
			c.Proofread = Proofread.Clone();
			c.Edited = Edited.Clone();
			c.Rejected = Rejected.Clone();
			c.NotStarted = NotStarted.Clone();
			c.Pretranslated = Pretranslated.Clone();
			c.FragAssembled = FragAssembled.Clone();
			c.Repetition = Repetition.Clone();
			c.Locked = Locked.Clone();
			c.XTranslated = XTranslated.Clone();
			c.MTTranslated = MTTranslated.Clone();
			return c;
		}

		/// <summary>
		/// Identity fields come from this instance and c only contributes counters. c must not be
		/// null, since its bands are read without a check. Percent texts and Specified flags are
		/// dropped because + leaves them at defaults.
		/// </summary>
		public CountInfo Add( CountInfo c ) {
			CountInfo a = new CountInfo();
			a.FileName = FileName;
			a.fullPath = fullPath;
			a.DocumentGuid = DocumentGuid;
			a.DocumentInfo = this.DocumentInfo;
			a.All = All + c.All;
			a.Confirmed = Confirmed + c.Confirmed;
			a.Reviewer1Confirmed = Reviewer1Confirmed + c.Reviewer1Confirmed;
			a.Proofread = Proofread + c.Proofread;
			a.Edited = Edited + c.Edited;
			a.Rejected = Rejected + c.Rejected;
			a.NotStarted = NotStarted + c.NotStarted;
			a.FragAssembled = FragAssembled + c.FragAssembled;
			a.Pretranslated = Pretranslated + c.Pretranslated;
			a.Repetition = Repetition + c.Repetition;
			a.Locked = Locked + c.Locked;
			a.XTranslated = XTranslated + c.XTranslated;
			a.MTTranslated = MTTranslated + c.MTTranslated;
			return a;
		}

		#endregion
	}
}
