/*
 * Muse lookup reply: an array of hit arrays plus ExceptionInfo records, so errors travel as
 * serializable data.
 */
using RentaZo.Networking.Common.Exceptions;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Muse
{
	[ProtoContract]
	public class ServerMuseLookupResultDto
	{
		[ProtoMember(1)]
		public MuseHitArrayDto[] Hits { get; init; }

		[ProtoMember(2)]
		public ExceptionInfo[] ExceptionInfos { get; init; }
	}
}
