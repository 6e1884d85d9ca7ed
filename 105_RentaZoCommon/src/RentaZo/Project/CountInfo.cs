/*
 * Holds the analysis counts for one document, kept per segment status (not started, pretranslated,
 * fragment-assembled, edited, confirmed, proofread, repetition and locked) plus an All entry. Each
 * CountInfoEntry struct adds one segment's source and target word and character counts per Step
 * call. Add combines two CountInfo objects by adding each entry with the entry's + operator, and
 * Clone copies them field by field. Description builds the display label from FileName and
 * FullPath. The classes are marked Serializable, and CountInfoEntry carries XmlSerializer
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Project
{
	/// <summary>
	/// Contains translation analysis (= project leveraging) about one document.
	/// </summary>
	[Serializable]
	public class CountInfo
	{
		public string FileName = string.Empty;
		public string FullPath = string.Empty;

		/// <summary>
		/// All is not computed from the status entries anywhere here; Step updates only the entry
		/// it is called on, so callers must step All themselves, and Add sums All like any other
		/// entry.
		/// </summary>
		public CountInfoEntry All = new CountInfoEntry();
		public CountInfoEntry NotStarted = new CountInfoEntry();
		public CountInfoEntry Pretranslated = new CountInfoEntry();
		public CountInfoEntry FragAssembled = new CountInfoEntry();
		public CountInfoEntry Edited = new CountInfoEntry();
		public CountInfoEntry Confirmed = new CountInfoEntry();
		public CountInfoEntry Proofread = new CountInfoEntry();
		public CountInfoEntry Repetition = new CountInfoEntry();
		public CountInfoEntry Locked = new CountInfoEntry();
	
		/// <summary>
		/// Short, displayed description of this info.
		/// </summary>
		public string Description
		{
			get
			{
				// The == comparison on strings handles null, so the order of the three tests does
				// not matter. For example, FileName "a.doc" with FullPath "dir/a.doc" gives "a.doc
				// (dir/a.doc)", while an empty FullPath, a null FullPath or a FullPath of "a.doc"
				// gives just "a.doc".
				if (this.FullPath == string.Empty || this.FullPath == null || this.FullPath == this.FileName)
				{
					return this.FileName;
				}
				else
				{
					return this.FileName + " (" + this.FullPath + ")";
				}
			}
		}

		/// <summary>
		/// Returns a deep copy of this.
		/// </summary>
		/// <returns></returns>
		public CountInfo Clone()
		{
            // The entries are structs, so plain assignment would already copy them; Clone gives
            // the same result and also carries Percent and both Specified flags.
            CountInfo res = new CountInfo();
            res.FileName = this.FileName;
            res.FullPath = this.FullPath;
            res.All = this.All.Clone();
            res.Confirmed = this.Confirmed.Clone();
            res.Proofread = this.Proofread.Clone();
            res.Edited = this.Edited.Clone();
            res.NotStarted = this.NotStarted.Clone();
            res.Pretranslated = this.Pretranslated.Clone();
            res.FragAssembled = this.FragAssembled.Clone();
            res.Repetition = this.Repetition.Clone();
            res.Locked = this.Locked.Clone();
            return res;
		}

		/// <summary>
		/// Creates a cumulative info (sum) of this and the given info.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public CountInfo Add(CountInfo c)
		{
            // The result keeps this object's FileName and FullPath and drops those of c. A null c
            // throws NullReferenceException at the first c.All access.
            CountInfo res = new CountInfo();
            res.FileName = this.FileName;
            res.FullPath = this.FullPath;
            res.All = this.All + c.All;
            res.Confirmed = this.Confirmed + c.Confirmed;
            res.Proofread = this.Proofread + c.Proofread;
            res.Edited = this.Edited + c.Edited;
            res.NotStarted = this.NotStarted + c.NotStarted;
            res.FragAssembled = this.FragAssembled + c.FragAssembled;
            res.Pretranslated = this.Pretranslated + c.Pretranslated;
            res.Repetition = this.Repetition + c.Repetition;
            res.Locked = this.Locked + c.Locked;
            return res;
		}

		/// <summary>
		/// Manages a count entry. 
		/// </summary>
		[Serializable]
		public struct CountInfoEntry
		{
			public int SegmentCount;
			public int SourceWordCount;
			public int SourceCharCount;
			public int Percent;

			/// <summary>
			/// XmlSerializer treats a bool field named after a member plus "Specified" as a switch
			/// for that member: when it is false, TargetWordCount or TargetCharCount is left out of
			/// the XML. XmlIgnore keeps the flag itself from being written as an element.
			/// </summary>
			public int TargetWordCount;
			[XmlIgnore]
			public bool TargetWordCountSpecified;
			public int TargetCharCount;
			[XmlIgnore]
			public bool TargetCharCountSpecified;
			
			public int SourceNonAsianWordCount;
			public int SourceAsianCharCount;
			public int TargetNonAsianWordCount;
			public int TargetAsianCharCount;

			/// <summary>
			/// Returns a copy of the entry.
			/// </summary>
			/// <returns></returns>
			public CountInfoEntry Clone()
			{
                // Unlike the + operator, this copies Percent and both Specified flags along with
                // every count.
                CountInfoEntry res = new CountInfoEntry();
                res.Percent = this.Percent;
                res.SegmentCount = this.SegmentCount;
                res.SourceCharCount = this.SourceCharCount;
                res.SourceWordCount = this.SourceWordCount;
                res.TargetCharCount = this.TargetCharCount;
                res.TargetCharCountSpecified = this.TargetCharCountSpecified;
                res.TargetWordCount = this.TargetWordCount;
                res.TargetWordCountSpecified = this.TargetWordCountSpecified;

                res.SourceAsianCharCount = this.SourceAsianCharCount;
                res.SourceNonAsianWordCount = this.SourceNonAsianWordCount;
                res.TargetAsianCharCount = this.TargetAsianCharCount;
                res.TargetNonAsianWordCount = this.TargetNonAsianWordCount;
                return res;
			}
		
			/// <summary>
			/// Member-wise addition.
			/// </summary>
			/// <param name="e1"></param>
			/// <param name="e2"></param>
			/// <returns></returns>
			public static CountInfoEntry operator + (CountInfoEntry e1, CountInfoEntry e2)
			{ 
                // Only the counts are summed. Percent stays 0 and both Specified flags stay false,
                // so a summed entry is written to XML without its target word and character counts
                // until the flags are set again.
                CountInfoEntry res = new CountInfoEntry();
                res.SegmentCount = e1.SegmentCount + e2.SegmentCount;
                res.SourceCharCount = e1.SourceCharCount + e2.SourceCharCount;
                res.SourceWordCount = e1.SourceWordCount + e2.SourceWordCount;
                res.TargetCharCount = e1.TargetCharCount + e2.TargetCharCount;
                res.TargetWordCount = e1.TargetWordCount + e2.TargetWordCount;

                res.SourceAsianCharCount = e1.SourceAsianCharCount + e2.SourceAsianCharCount;
                res.SourceNonAsianWordCount = e1.SourceNonAsianWordCount + e2.SourceNonAsianWordCount;
                res.TargetAsianCharCount = e1.TargetAsianCharCount + e2.TargetAsianCharCount;
                res.TargetNonAsianWordCount = e1.TargetNonAsianWordCount + e2.TargetNonAsianWordCount;
                return res;
			}

			/// <summary>
			/// Advances the count.
			/// </summary>
			/// <param name="sourceWordCount"></param>
			/// <param name="sourceCharCount"></param>
			/// <param name="targetWordCount"></param>
			/// <param name="targetCharCount"></param>
			public void Step(int sourceWordCount, int sourceCharCount, int sourceNonAsianWordCount, int sourceAsianCharCount,
				int targetWordCount, int targetCharCount, int targetNonAsianWordCount, int targetAsianCharCount)
			{
                // Each call counts exactly one segment. Percent and the Specified flags are not
                // changed.
                SegmentCount++;
                this.SourceAsianCharCount += sourceAsianCharCount;
                this.SourceCharCount += sourceCharCount;
                this.SourceNonAsianWordCount += sourceNonAsianWordCount;
                this.SourceWordCount += sourceWordCount;
                this.TargetAsianCharCount += targetAsianCharCount;
                this.TargetCharCount += targetCharCount;
                this.TargetNonAsianWordCount += targetNonAsianWordCount;
                this.TargetWordCount += targetWordCount;
			}
		}
	}
}
