/*
 * Protobuf form of a fragment-assembler hit: the assembled segment, its coverage, and one
 * UnitedHitDto per fragment, mapped by LookupDtoConverterExtensions.
 */
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.TranslationEnvironment.Common;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class FragmentAssemblerHitDto
	{
		[ProtoMember(1)]
		public SegmentDto AssembledSegment;
		[ProtoMember(2)]
		public double Coverage;
		[ProtoMember(3)]
		public UnitedHitDto[] FragmentInfos;
		[ProtoMember(4)]
		public string S1;
		[ProtoMember(5)]
		public string S2;
	}
}
