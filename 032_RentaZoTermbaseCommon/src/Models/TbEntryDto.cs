/*
 * Protobuf contract carrying one termbase entry: identifiers, owner strings, creation and
 * modification stamps, a note, an image proxy, per-language data and custom metadata. Member
 * numbers 1 to 15 are fixed on the wire, and Image, LangData and CustomMetaData nest further
 * contract types that are omitted when null.
 */
using System;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models
{
	[ProtoContract]
	public class TbEntryDto
	{
		[ProtoMember(1)]
		public int Id { get; set; }

		[ProtoMember(2)]
		public bool NeedsModeration { get; set; }

		[ProtoMember(3)]
		public string ClientId { get; set; }

		[ProtoMember(4)]
		public string ProjectId { get; set; }

		[ProtoMember(5)]
		public string Domain { get; set; }

		[ProtoMember(6)]
		public string Subject { get; set; }

		[ProtoMember(7)]
		public string Creator { get; set; }

		[ProtoMember(8)]
		public DateTime Created { get; set; }

		[ProtoMember(9)]
		public string Modifier { get; set; }

		[ProtoMember(10)]
		public DateTime LastModified { get; set; }

		[ProtoMember(11)]
		public string Note { get; set; }

		[ProtoMember(12)]
		public string ImageCaption { get; set; }

		[ProtoMember(13)]
		public TbImageProxyDto Image { get; set; }

		[ProtoMember(14)]
		public TbLanguageDataDto LangData { get; set; }

		[ProtoMember(15)]
		public TbMetaDataDto CustomMetaData { get; set; }
	}
}
