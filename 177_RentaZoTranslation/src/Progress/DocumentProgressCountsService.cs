/*
 * Builds DocumentProgressCounts from segment counts in the chosen unit: segments, words or
 * characters. It takes the translator, reviewer 1 and proofread confirmed counts, and uses the
 * total minus locked units as All. The PM variant passes null for a role that is unassigned and
 * has no confirmed units. The plain variant passes every confirmed count as it is. An unknown unit
 * throws NotSupportedException.
 */
using System;

using RentaZo.CoreStructures;

namespace RentaZo.Translation.Progress
{
	/// <summary>
	/// The service to calculate progress counts.
	/// </summary>
	public class DocumentProgressCountsService : IDocumentProgressCountsService
	{
		/// <inheritdoc />
		public DocumentProgressCounts GetProgressCountsForPm(SegmentCounts segmentCounts, bool trAssigned, bool r1Assigned, bool r2Assigned, ProgressCalculationUnit calculationUnit)
		{
			switch (calculationUnit)
			{
				case ProgressCalculationUnit.Segments:
					// The proofread count fills the reviewer 2 slot. Locked units are left out of
					// the total, so 120 segments with 20 locked give All 100.
					return new DocumentProgressCounts(
						GetConfirmedCountForPm(trAssigned, segmentCounts.SegmentsConfirmed),
						GetConfirmedCountForPm(r1Assigned, segmentCounts.SegmentsReviewer1Confirmed),
						GetConfirmedCountForPm(r2Assigned, segmentCounts.SegmentsProofread),
						segmentCounts.SegmentsAll - segmentCounts.SegmentsLocked);
				case ProgressCalculationUnit.Words:
					return new DocumentProgressCounts(
						GetConfirmedCountForPm(trAssigned, segmentCounts.WordsConfirmed),
						GetConfirmedCountForPm(r1Assigned, segmentCounts.WordsReviewer1Confirmed),
						GetConfirmedCountForPm(r2Assigned, segmentCounts.WordsProofread),
						segmentCounts.WordsAll - segmentCounts.WordsLocked);
				case ProgressCalculationUnit.Chars:
					return new DocumentProgressCounts(
						GetConfirmedCountForPm(trAssigned, segmentCounts.CharsConfirmed),
						GetConfirmedCountForPm(r1Assigned, segmentCounts.CharsReviewer1Confirmed),
						GetConfirmedCountForPm(r2Assigned, segmentCounts.CharsProofread),
						segmentCounts.CharsAll - segmentCounts.CharsLocked);
				// An unhandled unit value throws instead of falling back to another unit.
				default:
					throw new NotSupportedException("Not supported calculation mode.");
			}
		}

		/// <inheritdoc />
		public DocumentProgressCounts GetProgressCounts(SegmentCounts segmentCounts, ProgressCalculationUnit calculationMode)
		{
			// Uses the same mapping as the PM variant, but the int counts are passed directly, so
			// no role count is ever null here.
			switch (calculationMode)
			{
				case ProgressCalculationUnit.Segments:
					return new DocumentProgressCounts(
						segmentCounts.SegmentsConfirmed,
						segmentCounts.SegmentsReviewer1Confirmed,
						segmentCounts.SegmentsProofread,
						segmentCounts.SegmentsAll - segmentCounts.SegmentsLocked);
				case ProgressCalculationUnit.Words:
					return new DocumentProgressCounts(
						segmentCounts.WordsConfirmed,
						segmentCounts.WordsReviewer1Confirmed,
						segmentCounts.WordsProofread,
						segmentCounts.WordsAll - segmentCounts.WordsLocked);
				case ProgressCalculationUnit.Chars:
					return new DocumentProgressCounts(
						segmentCounts.CharsConfirmed,
						segmentCounts.CharsReviewer1Confirmed,
						segmentCounts.CharsProofread,
						segmentCounts.CharsAll - segmentCounts.CharsLocked);
				default:
					throw new NotSupportedException("Not supported calculation mode.");
			}
		}
		private static int? GetConfirmedCountForPm(bool isAssigned, int confirmed)
		{
			// Example: an unassigned role with 0 confirmed gives null, while an unassigned role
			// with 5 confirmed still gives 5. An assigned role gives its count even when that
			// count is 0.
			return !isAssigned && confirmed <= 0 ? null : (int?)confirmed;
		}
	}
}
