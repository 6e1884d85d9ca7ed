/*
 * Abstract root of segment symbols with a shared formatting list; includes 3 and 4 select
 * CharacterDto or TagDto, numbered above the member tags 1 and 2 because protobuf-net rejects
 * clashes.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.Models.Segments.Symbols.Characters;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags;
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols
{
	[ProtoContract]
	[ProtoInclude( 3, typeof( CharacterDto ) )]
	[ProtoInclude( 4, typeof( TagDto ) )]
	public abstract class SymbolDto
	{
		[ProtoMember( 1 )]
		public List<FormatTypeDto> Format { get; set; }

		[ProtoMember( 2 )]
		public abstract SymbolTypeDto Type { get; protected set; }
	}
}
