/*
 * Defines the protobuf-net messages for machine translation lookups. MtLookupResultsDto holds an
 * array of hits, and each hit pairs a source and a translated segment with a confidence score, its
 * provider, the plugin that produced it and any exceptions raised.
 */
using ProtoBuf;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Networking.Common.Models.Segments;

namespace RentaZo.Networking.Common.Model.MT
{
	[ProtoContract()]
	public class MtHitRemoteDto
	{
		[ProtoMember(1)]
		public double Confidence { get; init; }

		[ProtoMember(2)]
		public string ConfidenceProviderName { get; init; }

		[ProtoMember(3)]
		public string Info { get; init; }

		[ProtoMember(4)]
		public string PluginName { get; init; }

		[ProtoMember(5)]
		public string PluginID { get; init; }

		[ProtoMember(6)]
		public SegmentDto SourceSegment { get; init; }

		[ProtoMember(7)]
		public SegmentDto TranslatedSegment { get; init; }

		[ProtoMember(8)]
		public ExceptionInfo[] ExceptionInfos { get; init; }
	}

	[ProtoContract()]
	public class MtLookupResultsDto
	{
		[ProtoMember(1)]
		public MtHitRemoteDto[] Hits { get; init; }
	}
}
