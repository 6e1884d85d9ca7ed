/*
 * Protobuf form of a VeldeViklatableHit; ToVeldeViklatableHit passes all five fields to the hit's
 * constructor.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class VeldeViklatableHitDto
	{
		[ProtoMember(1)]
		public string S1;
		[ProtoMember(2)]
		public string S2;
		[ProtoMember(3)]
		public int StartPosInSegment;
		[ProtoMember(4)]
		public int LengthInSegment;
		[ProtoMember(5)]
		public Guid? ResourceId;
	}
}
