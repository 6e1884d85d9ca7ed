/*
 * Protobuf message linking a user Guid to a bidding status, under field tags 1 and 2.
 */
using System;
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class BiddingUserDto
	{
		[ProtoMember(1)]
		public Guid UserGuid { get; init; }

		[ProtoMember(2)]
		public BiddingUserStatusDto Status { get; init; }
	}
}
