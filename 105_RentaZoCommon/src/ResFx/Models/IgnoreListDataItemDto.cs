/*
 * These protobuf contracts carry ignore-list data: a full list of ignored strings, an incremental
 * change set, a server-side flag and a timestamp. Each item holds a string, its own timestamp and
 * a deleted mark.
 */
using RentaZo.Common.Models.Date;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx.Models
{
	[ProtoContract]
	public class IgnoreListDataDto
	{
		[ProtoMember(1)]
		public List<IgnoreListDataItemDto> IgnoredStrings { get; set; }

		[ProtoMember(2)]
		public IncrementalChangeDataDto<IgnoreListDataItemDto> ChangeSet { get; set; }

		[ProtoMember(3)]
		public bool DataIsOnServerSide { get; set; }

		[ProtoMember(4)]
		public DateTimeDto TimeStamp { get; set; }
	}

	[ProtoContract]
	public class IgnoreListDataItemDto
	{
		[ProtoMember(1)]
		public string Data { get; set; }

		/// <summary>
		/// A per-item timestamp and Deleted flag let a single item carry a deletion.
		/// </summary>
		[ProtoMember(2)]
		public DateTimeDto Timestamp { get; set; }

		[ProtoMember(3)]
		public bool Deleted { get; set; }
	}
}
