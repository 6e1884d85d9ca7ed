/*
 * Serialized segment content: an ordered list of symbols, each a character or a tag, plus the
 * track-change ranges recorded alongside them.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.Models.Segments.Symbols;
using RentaZo.Networking.Common.Models.Segments.TrackChange;
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments
{
	[ProtoContract]
	public class SegmentDto
	{
		[ProtoMember( 1 )]
		public List<SymbolDto> Symbols { get; set; }

		[ProtoMember( 2 )]
		public List<TrackChangeRangeDto> TrackChangeRange { get; set; }
	}
}
