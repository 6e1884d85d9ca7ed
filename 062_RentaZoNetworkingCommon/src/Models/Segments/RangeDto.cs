/*
 * Protobuf contract for a span given by a start position and a length.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments
{
	[ProtoContract]
	public class RangeDto
	{
		[ProtoMember( 1 )]
		public int Start { get; set; }

		[ProtoMember( 2 )]
		public int Length { get; set; }
	}
}
