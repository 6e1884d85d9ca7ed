/*
 * Abstract layer between SymbolDto and the concrete tags; it fixes Type to Tag and leaves TagType
 * to InlineTagDto or StructuralTagDto.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags
{
	[ProtoContract]
	[ProtoInclude( 3, typeof( InlineTagDto ) )]
	[ProtoInclude( 4, typeof( StructuralTagDto ) )]
	public abstract class TagDto : SymbolDto
	{
		[ProtoMember( 1 )]
		public override SymbolTypeDto Type { get; protected set; } = SymbolTypeDto.Tag;

		[ProtoMember( 2 )]
		public abstract TagTypeDto TagType { get; protected set; }
	}
}
