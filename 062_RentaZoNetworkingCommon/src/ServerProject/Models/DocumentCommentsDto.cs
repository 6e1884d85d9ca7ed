/*
 * Protobuf message carrying a document's comment list together with a dirty flag and a server time
 * stamp.
 */
using RentaZo.CoreStructures;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocumentCommentsDto
	{
		/// <summary>
		/// The initializer gives each new instance an empty list, not null.
		/// </summary>
		[ProtoMember(1)]
		public List<CommentDto> Comments { get; init; } = new List<CommentDto>();

		[ProtoMember(2)]
		public bool Dirty { get; init; }

		[ProtoMember(3)]
		public TimeStampDto ServerTimeStamp { get; init; }
	}
}
