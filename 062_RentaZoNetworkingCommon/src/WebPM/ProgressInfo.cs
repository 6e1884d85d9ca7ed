using System;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// Segment, word and character counts of a project by state, as the web project-management
	/// view shows its progress (the members the protobuf registration names).
	/// </summary>
	[Serializable]
	public class ProgressInfo
	{
		public int SegmentsAll, WordsAll, CharsAll;
		public int SegmentsTranslatorConfirmed, WordsTranslatorConfirmed, CharsTranslatorConfirmed;
		public int SegmentsReviewer1Confirmed, WordsReviewer1Confirmed, CharsReviewer1Confirmed;
		public int SegmentsReviewer2Confirmed, WordsReviewer2Confirmed, CharsReviewer2Confirmed;
		public int SegmentsLocked, WordsLocked, CharsLocked;
		public int SegmentsNotStarted, WordsNotStarted, CharsNotStarted;
		public int SegmentsNeedsAttention, WordsNeedsAttention, CharsNeedsAttention;
		public int SegmentsInProgress, WordsInProgress, CharsInProgress;
		public int SegmentsFinished, WordsFinished, CharsFinished;
	}
}
