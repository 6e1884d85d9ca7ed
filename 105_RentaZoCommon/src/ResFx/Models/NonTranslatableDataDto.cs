/*
 * These protobuf contracts carry non-translatable data: a full list of items, an incremental
 * change set, a server-side flag and a timestamp. Each item holds a string, its own timestamp and
 * a deleted mark.
 */
using RentaZo.Common.Models.Date;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx.Models
{
	[ProtoContract]
	public class NonTranslatableDataDto
	{
		[ProtoMember(1)]
		public List<NonTranslatableDataItemDto> NonTranslatables { get; set; }

		[ProtoMember(2)]
		public IncrementalChangeDataDto<NonTranslatableDataItemDto> ChangeSet { get; set; }

		[ProtoMember(3)]
		public bool DataIsOnServerSide { get; set; }

		[ProtoMember(4)]
		public DateTimeDto TimeStamp { get; set; }
	}

	[ProtoContract]
	public class NonTranslatableDataItemDto
	{
		/// <summary>
		/// Field numbers 1 to 3 match the layout of IgnoreListDataItemDto.
		/// </summary>
		[ProtoMember(1)]
		public string Data { get; set; }

		[ProtoMember(2)]
		public DateTimeDto Timestamp { get; set; }

		[ProtoMember(3)]
		public bool Deleted { get; set; }
	}
}
