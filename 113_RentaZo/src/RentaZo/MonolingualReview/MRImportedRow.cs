using RentaZo.CoreStructures;

namespace RentaZo.MonolingualReview
{
	/// <summary>
	/// One segmented row of an MRImportedUnit: the segment, the white space around it and whether the unit's
	/// text went on with a structural tag after it (as 148's paragraph segmentation reports it).
	/// </summary>
	public class MRImportedRow
	{
		public Segment Segment;
		public FormattedString StartingWS;
		public FormattedString EndingWS;
		public bool EndingWithSegmentPart;
	}
}
