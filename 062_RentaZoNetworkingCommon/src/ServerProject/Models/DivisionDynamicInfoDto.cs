/*
 * Protobuf message with a dirty flag and the first and last row indices of a division, as plain
 * ints under tags 1 to 3.
 */
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DivisionDynamicInfoDto
	{
		[ProtoMember(1)]
		public bool Dirty { get; init; }

		[ProtoMember(2)]
		public int FirstRowIndex { get; init; }

		[ProtoMember(3)]
		public int LastRowIndex { get; init; }
	}
}
