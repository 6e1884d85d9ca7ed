/*
 * Protobuf form of one fragment inside a FragmentAssemblerHitDto.
 */
using RentaZo.TranslationEnvironment.Common;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class UnitedHitDto
	{
		[ProtoMember(1)]
		public UnitedHit.HitType OriginalHitType;
		[ProtoMember(2)]
		public string S1;
		[ProtoMember(3)]
		public string S2;
		/// <summary>
		/// This field, TbRank and MatchRate are read back only when OriginalHitType is TBHit or
		/// TBInConcordance.
		/// </summary>
		[ProtoMember(4)]
		public int IndexInTermEntry;
		[ProtoMember(5)]
		public int TbRank;
		[ProtoMember(6)]
		public int MatchRate;
		[ProtoMember(7)]
		public int StartPosInSourceSegment;
		[ProtoMember(8)]
		public int LengthInSourceSegment;
		/// <summary>
		/// Positions in the assembled segment, kept apart from the source segment positions in
		/// members 7 and 8.
		/// </summary>
		[ProtoMember(9)]
		public int StartPosInAssembledSegment;
		[ProtoMember(10)]
		public int LengthInAssembledSegment;
		[ProtoMember(11)]
		public int MetaValue;
	}
}
