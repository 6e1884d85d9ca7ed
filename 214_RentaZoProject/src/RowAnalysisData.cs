/*
 * Holds one row's lookup result, word counts and slice, plus a flag set naming the analyses that
 * should use it; RowAnalysisDictionary collects these under int keys.
 */
using System;

using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using System.Runtime.Serialization;

namespace RentaZo.Project {
	[Serializable]
	public class RowAnalysisData {
		/// <summary>
		/// Unknown is 1, not 0, so the initial Target is a set bit that AddTarget never clears.
		/// HasTarget is true only when every bit of its argument is set, so PreTranslate |
		/// Statistics needs both flags.
		/// </summary>
		[Flags]
		public enum AnalysisTargets { Unknown = 1, PreTranslate = 2, Statistics = 4 }

		public BatchLookupBestItem LookupData;
		public WordCounts RowCounts;
		public SliceIdentifier DocSlice;
		[OptionalField]
		public bool IsRunningOnSlice;
		/// <summary>
		/// This property means what targets should be calculated with this analysis data set.
		/// </summary>
		public AnalysisTargets Target = AnalysisTargets.Unknown;

		public void AddTarget( AnalysisTargets target ) {
			this.Target |= target;
		}
		public Boolean HasTarget( AnalysisTargets target ) {
			if( (this.Target & target) == target ) return true;
			return false;
		}
	}

	[Serializable]
	public class RowAnalysisDictionary : AutoValueDictionary<int, RowAnalysisData> {
		public RowAnalysisDictionary( int capacity )
			: base( capacity ) {
		}
	}
}
