/*
 * Protobuf pair of start and length describing a range.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Models
{
	[ProtoContract]
	public class RangeInfoDto
	{
		#region Variables
		[ProtoMember(1)]
		public int Start;

		[ProtoMember(2)]
		public int Length;
		#endregion
	}
}
