/*
 * Adds the source project and document names to a TM QA issue, and the TM report writes them as
 * the project and document fields of each issue.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports.QA
{
	public class TranslationMemorySegmentCheckReportInfo : SegmentCheckReportInfo
	{
		public readonly string Project;
		public readonly string DocumentName;

		public TranslationMemorySegmentCheckReportInfo(Segment sourceSegment, Segment targetSegment, int segmentIndex, SegmentCheckInfo segmentCheckInfo, InfoType type, bool ignored, string project, string documentName) : base(sourceSegment, targetSegment, segmentIndex, segmentCheckInfo, type, ignored)
		{
			this.Project = project;
			this.DocumentName = documentName;
		}
	}
}
