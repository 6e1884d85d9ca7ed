/*
 * Protobuf message grouping weighted counts with two separate AnalysisVectorsDto sets,
 * AnalysisVectors and PTAVectors, under tags 1 to 3.
 */
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocumentAnalyzedSizeDto
	{
		[ProtoMember(1)]
		public WeightedCountsDto WeightedCounts { get; init; }

		[ProtoMember(2)]
		public AnalysisVectorsDto AnalysisVectors { get; init; }

		[ProtoMember(3)]
		public AnalysisVectorsDto PTAVectors { get; init; }
	}
}
