/*
 * One Muse hit: the generating text and its start and length within the segment, a translation
 * hint, and score and support values.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Muse
{
	[ProtoContract]
	public class MuseHitDto
	{
		[ProtoMember(1)]
		public string GeneratingText { get; init; }

		[ProtoMember(2)]
		public int StartPosInSegment { get; init; }

		[ProtoMember(3)]
		public int LengthInSegment { get; init; }

		[ProtoMember(4)]
		public string TranslationHint { get; init; }

		[ProtoMember(5)]
		public int Score { get; init; }

		[ProtoMember(6)]
		public int Support { get; init; }
	}
}
