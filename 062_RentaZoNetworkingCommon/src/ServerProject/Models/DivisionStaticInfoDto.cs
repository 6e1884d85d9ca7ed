/*
 * Protobuf message identifying a division by Guid, with the Guids of its first and last rows under
 * tags 2 and 3.
 */
using System;
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DivisionStaticInfoDto
	{
		[ProtoMember(1)]
		public Guid DivisionGuid { get; init; }

		[ProtoMember(2)]
		public Guid FirstRowGuid { get; init; }

		[ProtoMember(3)]
		public Guid LastRowGuid { get; init; }
	}
}
