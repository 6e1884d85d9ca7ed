/*
 * Protobuf contracts for an image and a proxy pairing it with a Guid; the bytes travel inline in
 * ImageData, so a proxy with Image set carries the whole file.
 */
using System;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models
{
	[ProtoContract]
	public class TbImageDto
	{
		[ProtoMember(1)]
		public string Path { get; set; }

		[ProtoMember(2)]
		public string MimeType { get; set; }

		[ProtoMember(3)]
		public byte[] ImageData { get; set; }
	}

	[ProtoContract]
	public class TbImageProxyDto
	{
		[ProtoMember(1)]
		public Guid Id { get; set; }

		[ProtoMember(2)]
		public TbImageDto Image { get; set; }
	}
}
