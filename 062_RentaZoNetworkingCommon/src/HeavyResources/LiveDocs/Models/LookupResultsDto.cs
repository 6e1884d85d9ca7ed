/*
 * Lookup reply holding result entries plus ExceptionInfo records, so errors cross the wire as
 * data.
 */
using RentaZo.Networking.Common.Exceptions;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
	[ProtoContract]
	public class LookupResultsDto
	{
		[ProtoMember(1)]
		public CorpusSegmentLookupResultDto[] Results { get; init; }

		[ProtoMember(2)]
		public ExceptionInfo[] ExceptionInfos { get; init; }
	}
}
