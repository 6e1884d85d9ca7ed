using System;

namespace RentaZo.Common
{
	/// <summary>
	/// The segment kinds that "go to next" stops at (and that the document's status filter shows): the locked-segment
	/// choice and the status/match/mark kinds, one flag each. With no flag set there is no filtering.
	/// (In no part of the first commit: written from the status filter controls, SegmentStatusFilterSettingsControl and
	/// FilterBySegmentStatusSettingControl, which read and write it.)
	/// </summary>
	[Serializable]
	public class GoToNextSettings
	{
		public bool OnlyLockedSegments;
		public bool SkipLockedSegments;
		public bool NotStarted;
		public bool Edited;
		public bool FuzzyOrFragments;
		public bool Match100;
		public bool SingleMatch101;
		public bool Multiple100_101Matches;
		public bool Confirmed;
		public bool Proofread;
		public bool AutoSplitJoin;
		public bool Error;
		public bool UnsuppressedWarning;
		public bool Repetition;
		public bool NotRepetition;
		public bool Commented;
		public bool Propagated;
		public bool MarkedByFindReplace;

		/// <summary>True when no flag is set.</summary>
		public bool NoFiltering
		{
			get
			{
				return !(OnlyLockedSegments || SkipLockedSegments || NotStarted || Edited || FuzzyOrFragments || Match100
					|| SingleMatch101 || Multiple100_101Matches || Confirmed || Proofread || AutoSplitJoin || Error
					|| UnsuppressedWarning || Repetition || NotRepetition || Commented || Propagated || MarkedByFindReplace);
			}
		}

		public static GoToNextSettings CreateNoFiltering()
		{
			return new GoToNextSettings();
		}
	}
}
