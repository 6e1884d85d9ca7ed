/*
 * Adds the match rate, inserted-match details, owning document and target language to a project QA
 * issue. The project report generator reads these to mark documents that have issues and to build
 * the match-rate field of each issue.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.Project.Reports.QA
{
	public class ProjectSegmentCheckReportInfo : SegmentCheckReportInfo
	{
		/// <summary>
		/// This value is passed to the generator's matchRate helper, where 0 means no match and 100
		/// to 102 are grouped as 100+.
		/// </summary>
		public readonly int MatchRate;
		public readonly InsertedMatch InsertedMatch;
		public readonly Guid DocumentGuid;
		public readonly string DocumentName;
		public readonly string TargetLang;

		public ProjectSegmentCheckReportInfo(Segment sourceSegment, Segment targetSegment, int segmentIndex, SegmentCheckInfo segmentCheckInfo, InfoType type, bool ignored, int matchRate, InsertedMatch insertedMatch, Guid documentGuid, string documentName, string targetLang) : base(sourceSegment, targetSegment, segmentIndex, segmentCheckInfo, type, ignored)
		{
			MatchRate = matchRate;
			InsertedMatch = insertedMatch;
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			TargetLang = targetLang;
		}
	}
}
