using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	/// <summary>
	/// Same fields and numbering as VeldeViklatableHitDto, but a separate contract; changing one
	/// does not change the other.
	/// </summary>
	[ProtoContract]
	public class NonTranslatableHitDto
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
