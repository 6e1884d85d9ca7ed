using System;

namespace RentaZo.Translation
{
	/// <summary>
	/// What a bilingual update did to one document: its outcome, the rows updated and the rows skipped by
	/// reason (written from its callers, the row updaters and AppInitializer's known job results; no part holds it).
	/// </summary>
	[Serializable]
	public class BilingualUpdateReport
	{
		public enum DocResults
		{
			Updated,
			SkippedBadRowCount
		}

		public DocResults DocResult;
		public int UpdatedRowCount;
		public int SkippedSegmentLocked;
		public int SkippedDifferentSource;
		public int SkippedPhoneticGuide;
		public int SkippedDivergentSplitJoin;
		public int WarningTagProblems;
	}
}
