/*
 * Tag subtype whose TagType defaults to Structural and which adds no data of its own.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags
{
	[ProtoContract]
	public class StructuralTagDto : TagDto
	{
		[ProtoMember( 1 )]
		public override TagTypeDto TagType { get; protected set; } = TagTypeDto.Structural;
	}
}
