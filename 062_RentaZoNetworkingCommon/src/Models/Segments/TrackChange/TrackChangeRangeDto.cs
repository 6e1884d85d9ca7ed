/*
 * Records one tracked change in a segment: its author, the affected range, a timestamp and the
 * change type.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.TrackChange
{
	[ProtoContract]
	public class TrackChangeRangeDto 
	{
		[ProtoMember( 1 )]
		public string Author { get; set; }

		[ProtoMember( 2 )]
		public RangeDto Range { get; set; }

		[ProtoMember( 3 )]
		public DateTime Timestamp { get; set; }

		[ProtoMember( 4 )]
		public TrackChangeTypeDto Type { get; set; }
	}
}
