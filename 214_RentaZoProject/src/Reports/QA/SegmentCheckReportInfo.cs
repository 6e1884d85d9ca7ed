/*
 * Holds one QA check result for a segment pair: both segments, the row index, the check details,
 * its severity and whether it was ignored. Report generators read these to count issues and render
 * them.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports.QA
{
	public abstract class SegmentCheckReportInfo
	{
		public enum InfoType { Error, Warning }

		public readonly Segment SourceSegment;
		public readonly Segment TargetSegment;
		public readonly int SegmentIndex;
		public readonly SegmentCheckInfo SegmentCheckInfo;
		/// <summary>
		/// The error and warning totals count an entry only when its category id is zero or
		/// greater.
		/// </summary>
		public readonly InfoType Type;
		public readonly bool Ignored;

		public SegmentCheckReportInfo(Segment sourceSegment, Segment targetSegment, int segmenIndex, SegmentCheckInfo segmentCheckInfo, InfoType type, bool ignored)
		{
			this.SourceSegment = sourceSegment;
			this.TargetSegment = targetSegment;
			this.SegmentIndex = segmenIndex;
			this.SegmentCheckInfo = segmentCheckInfo;
			this.Type = type;
			this.Ignored = ignored;
		}
	}
}
