/*
 * Protobuf message for a single comment: its identity, target, text, creator and creation time,
 * plus a category byte and an origin. The IsDeleted flag lets a deleted comment still travel as a
 * record.
 */
using System;
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class CommentDto
	{
		[ProtoMember(1)]
		public Guid CommentID { get; init; }

		[ProtoMember(2)]
		public CommentAppliesToDto AppliesTo { get; init; }

		[ProtoMember(3)]
		public string Text { get; init;}

		[ProtoMember(4)]
		public string CreatorUser { get; init; }

		[ProtoMember(5)]
		public TimeStampDto CreationTime { get; init; }

		[ProtoMember(6)]
		public bool IsDeleted { get; init; }

		/// <summary>
		/// Sent as a raw byte; this type gives the value no meaning of its own.
		/// </summary>
		[ProtoMember(7)]
		public byte Category { get; init; }

		[ProtoMember(8)]
		public CommentOriginDto Origin { get; init; }
	}
}
