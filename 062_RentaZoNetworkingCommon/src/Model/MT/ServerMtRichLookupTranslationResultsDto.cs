/*
 * Holds the results of a rich MT lookup returned by the server as protobuf-net messages. The outer
 * type wraps an array of entries, and each entry has a translated segment, a confidence value, its
 * provider, free-form info and a single ExceptionInfo.
 */
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Networking.Common.Models.Segments;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.MT
{
	[ProtoContract()]
	public class ServerMtRichLookupTranslationResultDto
	{
		[ProtoMember(1)]
		public SegmentDto Translation { get; init; }

		[ProtoMember(2)]
		public double Confidence { get; init; }

		[ProtoMember(3)]
		public string ConfidenceProviderName { get; init; }

		[ProtoMember(4)]
		public string Info { get; init; }

		[ProtoMember(5)]
		public ExceptionInfo ExceptionInfo { get; init; }
	}

	[ProtoContract()]
	public class ServerMtRichLookupTranslationResultsDto
	{
		[ProtoMember(1)]
		public ServerMtRichLookupTranslationResultDto[] Results { get; init; }
	}
}
