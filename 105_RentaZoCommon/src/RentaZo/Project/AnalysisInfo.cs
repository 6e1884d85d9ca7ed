using System;

namespace RentaZo.Project
{
	/// <summary>
	/// Contains information on one translation analysis (= project leveraging) about the leveraging of one file
	/// into one TM.
	/// </summary>
	[Serializable]
	public class AnalysisInfo
	{
		/// <summary>
		/// Name of the TM
		/// </summary>
		public string Name;

		/// <summary>
		/// Guid of the TM.
		/// </summary>
		public Guid TMCorpusGuid;

		/// <summary>
		/// Counter info overall.
		/// </summary>
		public AnalysisInfoEntry TMAll = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for module "No Hits".
		/// </summary>
		public AnalysisInfoEntry TMNoHits = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for TM hits from 50 to 74%
		/// </summary>
		public AnalysisInfoEntry TMHits50_74 = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for TM hits from 75 to 84%
		/// </summary>
		public AnalysisInfoEntry TMHits75_84 = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for TM hits from 85 to 94%
		/// </summary>
		public AnalysisInfoEntry TMHits85_94 = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for TM hits from 95 to 99%
		/// </summary>
		public AnalysisInfoEntry TMHits95_99 = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for TM hits of 100%
		/// </summary>
		public AnalysisInfoEntry TMHits100 = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for hits of 101%
		/// </summary>
		public AnalysisInfoEntry TMHits101 = new AnalysisInfoEntry();

		/// <summary>
		/// Counter info for repetition module info.
		/// </summary>
		public AnalysisInfoEntry TMRepetition = new AnalysisInfoEntry();

		/// <summary>
		/// Returns a deep-copied clone of the object.
		/// </summary>
		/// <returns></returns>
		public AnalysisInfo Clone()
		{
			// Each entry is a struct, so assigning it copies it; the Clone calls copy the same
			// fields, Percent included.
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
			res.TMRepetition = this.TMRepetition.Clone();
			res.TMHits101 = this.TMHits101.Clone ();
			return res;
		}

		/// <summary>
		/// Advances the count in this info based on the TM match percentage and
		/// given counting function.
		/// </summary>
		/// <param name="rate"></param>
		/// <param name="words"></param>
		/// <param name="chars"></param>
		/// <param name="repetition"></param>
		public void Step(int rate, int words, int chars, int nonAsianWords, int asianChars, bool repetition)
		{
			// The repetition flag wins only below 101, so a repeated segment with a 101% hit is
			// counted in TMHits101 and not in TMRepetition.
			if (repetition && rate < 101) 
			{
				TMRepetition.Step(words, chars, nonAsianWords, asianChars);
			} 
			else if (rate == 101) 
			{
				// Ranges are tested from the top down, so each rate lands in exactly one band; for
				// example 96 goes to TMHits95_99 and 74 goes to TMHits50_74.
				TMHits101.Step(words, chars, nonAsianWords, asianChars);
			}
			else if (rate == 100) 
			{
				TMHits100.Step(words, chars, nonAsianWords, asianChars);
			}
			else if (rate >= 95 && rate <= 99) 
			{
				TMHits95_99.Step(words, chars, nonAsianWords, asianChars);
			}
			else if (rate >= 85 && rate <= 94) 
			{
				TMHits85_94.Step(words, chars, nonAsianWords, asianChars);
			}
			else if (rate >= 75 && rate <= 84) 
			{
				TMHits75_84.Step(words, chars, nonAsianWords, asianChars);
			}
			else if (rate >= 50 && rate <= 74) 
			{
				// Rates from 50 to 74 end up here; anything below 50, a negative rate or a rate
				// above 101 falls through to TMNoHits.
				TMHits50_74.Step(words, chars, nonAsianWords, asianChars);
			}
			else
			{
				// Rates below 50 go to "no hits".
				TMNoHits.Step(words, chars, nonAsianWords, asianChars);
			}

			// advance count for analysis info of given TM
			TMAll.Step(words, chars, nonAsianWords, asianChars);
		}

		/// <summary>
		/// Creates a cumulative info (sum) of this and the given entry.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public AnalysisInfo Add(AnalysisInfo a)
		{
			// A null argument gives null, not a copy of this, so callers that sum in a loop have
			// to check the result.
			if (a == null)
			{
				return null;
			}
			AnalysisInfo res = new AnalysisInfo();
			// The Guid comes from the argument while the Name comes from this, so the sum carries
			// the identity of both operands when they differ.
			res.TMCorpusGuid = a.TMCorpusGuid;
			res.Name = this.Name;
			// The plus operator builds a new struct, and Percent is not summed, so it is always
			// zero in the sum.
			res.TMAll = a.TMAll + this.TMAll;
			res.TMHits101 = a.TMHits101 + this.TMHits101;
			res.TMHits100 = a.TMHits100 + this.TMHits100;
			res.TMHits50_74 = a.TMHits50_74 + this.TMHits50_74;
			res.TMHits75_84 = a.TMHits75_84 + this.TMHits75_84;
			res.TMHits85_94 = a.TMHits85_94 + this.TMHits85_94;
			res.TMHits95_99 = a.TMHits95_99 + this.TMHits95_99;
			res.TMNoHits = a.TMNoHits + this.TMNoHits;
			res.TMRepetition = a.TMRepetition + this.TMRepetition;
			return res;
		}

		/// <summary>
		/// Manages a count entry. 
		/// </summary>
		[Serializable]
		public struct AnalysisInfoEntry
		{
			/// <summary>
			/// Number of segments.
			/// </summary>
			public int SegmentCount;

			/// <summary>
			/// Number of characters of the source text that are in (already translated) hits.
			/// </summary>
			public int SourceCharCount;

			/// <summary>
			/// Number of words of the source text that are in (already translated) hits.
			/// </summary>
			public int SourceWordCount;

			/// <summary>
			/// Number of words of the source text that are in (already translated) hits consisting of scripts without ideographs (such as Latin script).
			/// </summary>
			public int SourceNonAsianWordCount;

			/// <summary>
			/// Number of characters of the source text that are in (already translated) hits consisting of scripts containing ideographs (such as Chinese).
			/// </summary>
			public int SourceAsianCharCount;

			/// <summary>
			/// Percentage of TM matches.
			/// </summary>
			public int Percent;

			/// <summary>
			/// Returns a copy of the entry.
			/// </summary>
			/// <returns></returns>
			public AnalysisInfoEntry Clone()
			{
				AnalysisInfoEntry res = new AnalysisInfoEntry();
				res.SegmentCount = this.SegmentCount;
				res.SourceAsianCharCount = this.SourceAsianCharCount;
				res.SourceCharCount = this.SourceCharCount;
				res.SourceNonAsianWordCount = this.SourceNonAsianWordCount;
				res.SourceWordCount = this.SourceWordCount;
				res.Percent = this.Percent;
				return res;
			}

			/// <summary>
			/// Advances the count.
			/// </summary>
			/// <param name="words"></param>
			/// <param name="chars"></param>
			public void Step(int words, int chars, int nonAsianWords, int asianChars)
			{
				// Each call counts as one segment, whatever the counts passed in; zero words and
				// zero characters still add a segment.
				this.SegmentCount ++;
				// The sums are unchecked int additions, so very large totals wrap around without
				// an error.
				this.SourceCharCount += chars;
				this.SourceWordCount += words;
				this.SourceNonAsianWordCount += nonAsianWords;
				this.SourceAsianCharCount += asianChars;
			}

			/// <summary>
			/// Member-wise addition.
			/// </summary>
			/// <param name="e1"></param>
			/// <param name="e2"></param>
			/// <returns></returns>
			public static AnalysisInfoEntry operator + (AnalysisInfoEntry e1, AnalysisInfoEntry e2)
			{
				AnalysisInfoEntry res = new AnalysisInfoEntry();
				res.SegmentCount = e1.SegmentCount + e2.SegmentCount;
				res.SourceAsianCharCount = e1.SourceAsianCharCount + e2.SourceAsianCharCount;
				res.SourceCharCount = e1.SourceCharCount + e2.SourceCharCount;
				res.SourceNonAsianWordCount = e1.SourceNonAsianWordCount + e2.SourceNonAsianWordCount;
				res.SourceWordCount = e1.SourceWordCount + e2.SourceWordCount;
				return res;
			}
		}
	}

	/// <summary>
	/// Contains the leveraging information of a translation analysis.
	/// It contains the content of a single "sheet" of the translation analysis.
	/// </summary>
	[Serializable]
	public class AnalysisInfoByTM
	{

		public AnalysisInfo[] analysisInfos;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AnalysisInfoByTM(int num, System.Collections.ArrayList guidList, System.Collections.ArrayList nameList)
		{
			// The lists are stored by reference and are shared with every clone, not copied.
			this.guidList = guidList;
			this.nameList = nameList;

			// guidList and nameList must hold at least num items; item i has to be a boxed Guid,
			// or the cast throws an InvalidCastException.
			analysisInfos = new AnalysisInfo[num];
			for (int i = 0; i < analysisInfos.Length; i++) {
				analysisInfos[i] = new AnalysisInfo();
				analysisInfos[i].TMCorpusGuid = (Guid)guidList[i];
				analysisInfos[i].Name = nameList[i].ToString();
			}
		}

		/// <summary>
		/// Clones and returns a deep copy of itself.
		/// </summary>
		/// <returns></returns>
		public AnalysisInfoByTM Clone()
		{
			// The constructor fills the array with fresh entries, and the loop then replaces each
			// one with a copy of the matching entry in this.
			AnalysisInfoByTM res = new AnalysisInfoByTM(this.analysisInfos.Length, this.guidList, this.nameList);
			for (int i = 0; i < analysisInfos.Length; i++) {
				res.analysisInfos[i] = this.analysisInfos[i].Clone();
			}
			return res;
		}

		private System.Collections.ArrayList guidList;
		private System.Collections.ArrayList nameList;

	}


	/// <summary>
	/// Contains the leveraging information of a translation analysis.
	/// This object corresponds to the whole "Excel sheet" containing TMs as columns and analysis types as rows.
	/// </summary>
	[Serializable]
	public class AnalysisInfoByTMByFile
	{

		public AnalysisInfoByTM[] analysisInfoByTMs;

		/// <summary>
		/// Constructor
		/// </summary>
		public AnalysisInfoByTMByFile(int fileNum, int tmNum, System.Collections.ArrayList guidList, System.Collections.ArrayList nameList)
		{
			fileNum_ = fileNum;
			tmNum_ = tmNum;
			this.guidList = guidList;
			this.nameList = nameList;

			analysisInfoByTMs = new AnalysisInfoByTM[fileNum];
			// All files share the same guid and name lists, so every file gets the same set of TMs
			// in the same order.
			for (int i = 0; i < fileNum; i++) {
				analysisInfoByTMs[i] = new AnalysisInfoByTM(tmNum, this.guidList, this.nameList);
			}
		}

		private int tmNum_;
		private int fileNum_;
		private System.Collections.ArrayList guidList;
		private System.Collections.ArrayList nameList;
	}
}
