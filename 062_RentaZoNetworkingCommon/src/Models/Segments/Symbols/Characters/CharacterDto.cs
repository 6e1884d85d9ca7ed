/*
 * Symbol subtype carrying a single char value; Type has no default and is set only by
 * deserialization or a subclass.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Characters
{
	[ProtoContract]
	public class CharacterDto : SymbolDto
	{
		[ProtoMember( 1 )]
		public override SymbolTypeDto Type { get; protected set; }

		[ProtoMember( 2 )]
		public char Value { get; set; }
	}
}
