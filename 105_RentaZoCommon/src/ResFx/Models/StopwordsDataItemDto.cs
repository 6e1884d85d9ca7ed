/*
 * These protobuf contracts carry stopword data: a full list of items, an incremental change set, a
 * server-side flag and a timestamp. Each item holds a word, three boolean blocking options, its
 * own timestamp and a deleted mark.
 */
using RentaZo.Common.Models.Date;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx.Models
{
	[ProtoContract]
	public class StopwordsDataDto
	{
		[ProtoMember(1)]
		public List<StopwordsDataItemDto> DataItems { get; set; }

		[ProtoMember(2)]
		public IncrementalChangeDataDto<StopwordsDataItemDto> ChangeSet { get; set; }

		[ProtoMember(3)]
		public bool DataIsOnServerSide { get; set; }

		[ProtoMember(4)]
		public DateTimeDto TimeStamp { get; set; }
	}

	[ProtoContract]
	public class StopwordsDataItemDto
	{
		[ProtoMember(1)]
		public string Word { get; set; }

		[ProtoMember(2)]
		public bool BlocksInside { get; set; }

		[ProtoMember(3)]
		public bool BlocksAsFirst { get; set; }

		[ProtoMember(4)]
		public bool BlocksAsLast { get; set; }

		/// <summary>
		/// Timestamp and Deleted are numbered 5 and 6 here, not 2 and 3 as in the other item
		/// contracts.
		/// </summary>
		[ProtoMember(5)]
		public DateTimeDto Timestamp { get; set; }

		[ProtoMember(6)]
		public bool Deleted { get; set; }
	}
}
