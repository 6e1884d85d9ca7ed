/*
 * Carries an LQA statistics overview report: project-level counts of files, passed, reviewed and
 * failed files and LQA models, plus per-document details. ProjectOverviewDto is a record with
 * init-only members, so it compares by value and stays fixed once built.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.LqaStatisticsOverview
{
	[ProtoContract()]
	public class LqaStatisticsOverviewReportDto : ReportObjectDto
	{
		[ProtoMember(1)]
		public ProjectOverviewDto ProjectOverview { get; init; }

		[ProtoMember(2)]
		public DocumentDetailsDto[] DocumentDetails { get; init; }
	}

	[ProtoContract()]
	public record ProjectOverviewDto
	{
		[ProtoMember(1)]
		public string ProjectName { get; init; }

		[ProtoMember(2)]
		public int NumberOfFiles { get; init; }

		[ProtoMember(3)]
		public int NumberOfPassedFiles { get; init; }

		[ProtoMember(4)]
		public int NumberOfReviewedFiles { get; init; }

		[ProtoMember(5)]
		public int NumberOfFailedFiles { get; init; }

		[ProtoMember(6)]
		public int NumberOfLqaModels { get; init; }
	}
}
