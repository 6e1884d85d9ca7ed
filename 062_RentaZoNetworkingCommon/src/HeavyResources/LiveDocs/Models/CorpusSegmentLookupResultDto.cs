/*
 * Lookup result for one segment, with corpus hits and LSC hits in separate arrays.
 */
using RentaZo.Networking.Common.HeavyResources.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
	[ProtoContract]
	public class CorpusSegmentLookupResultDto
	{
		[ProtoMember(1)]
		public CorpusHitDto[] CorpusHits { get; init; }

		[ProtoMember(2)]
		public LscHitDto[] LSCHits { get; init; }
	}
}
