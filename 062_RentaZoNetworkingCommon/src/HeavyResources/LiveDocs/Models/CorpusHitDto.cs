/*
 * Protobuf wire form of one corpus lookup hit: its match rate and threshold flag, flags as an int,
 * fragment position and ranges, the corpus name and Guid, and the matched row.
 */
using RentaZo.Networking.Common.HeavyResources.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
	[ProtoContract]
	public class CorpusHitDto
	{
		#region Delayed Property (10)

		/// <summary>
		/// Tags 1 to 10 fix the wire layout; changing a number breaks compatibility with peers.
		/// </summary>
		[ProtoMember(1)]
		public int MatchRate { get; init; }

		[ProtoMember(2)]
		public bool BelowFuzzyThreshold { get; init; }

		[ProtoMember(3)]
		public int FreckleFlags { get; init; }

		[ProtoMember(4)]
		public bool FragmentHit { get; init; }

		[ProtoMember(5)]
		public RangeInfoDto[] FragmentRanges { get; init; }

		[ProtoMember(6)]
		public int FragmentStart { get; init; }

		[ProtoMember(7)]
		public int FragmentLength { get; init; }

		[ProtoMember(8)]
		public string CorpusName { get; init; }

		[ProtoMember(9)]
		public System.Guid CorpusGuid { get; init; }

		[ProtoMember(10)]
		public CorpusResultRowDto CorpusRow { get; init; }
        #endregion Delayed Property
	}
}
