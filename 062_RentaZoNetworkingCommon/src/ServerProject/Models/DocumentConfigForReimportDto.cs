/*
 * Protobuf message describing how a document was imported, for use on reimport. Its config type
 * and filter-config resource Guid are nullable, so either may be absent.
 */
using RentaZo.CoreStructures;
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocumentConfigForReimportDto
	{
		[ProtoMember(1)]
		public Guid DocumentGuid { get; init; }

		[ProtoMember(2)]
		public bool HasImportMetadata { get; init; }

		[ProtoMember(3)]
		public string ConfigName { get; init; }

		[ProtoMember(4)]
		public FilterConfigTypeDto? ConfigType { get; init; }

		[ProtoMember(5)]
		public Guid? FilterConfigResouceGuid { get; init; }

		[ProtoMember(6)]
		public string FilterName { get; init; }

		/// <summary>
		/// Carried as opaque bytes; this type does not interpret them.
		/// </summary>
		[ProtoMember(7)]
		public byte[] DocConverterConfig { get; init; }
	}
}
