/*
 * Protobuf message bundling what is sent for one division. Each part is a nested message under
 * tags 1 to 5: static identity, dynamic row range, segment counts, workflow info and analyzed
 * size.
 */
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocDivisionInfoDto
	{
		[ProtoMember(1)]
		public DivisionStaticInfoDto StaticInfo { get; init; }

		[ProtoMember(2)]
		public DivisionDynamicInfoDto DynamicInfo { get; init; }

		[ProtoMember(3)]
		public SegmentCountsDto SegmentStatistics { get; init; }

		[ProtoMember(4)]
		public DocumentWorkflowInfoDto WorkflowInfo { get; init; }

		[ProtoMember(5)]
		public DocumentAnalyzedSizeDto AnalyzedSize { get; init; }
	}
}
