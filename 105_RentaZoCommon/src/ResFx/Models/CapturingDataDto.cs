/*
 * These protobuf contracts carry auto-correct data: a full list of rules, an incremental change
 * set, a flag for data kept on the server side, and a timestamp. Each rule holds two strings, its
 * own timestamp and a deleted mark.
 */
using RentaZo.Common.Models.Date;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx.Models
{
	[ProtoContract]
	public class AutoCorrectDataDto
	{
		/// <summary>
		/// ProtoMember numbers are the wire field numbers; changing them breaks reading of data
		/// already serialized.
		/// </summary>
		[ProtoMember(1)]
		public List<AutoCorrectDataItemDto> AutoCorrectRules { get; set; }

		[ProtoMember(2)]
		public IncrementalChangeDataDto<AutoCorrectDataItemDto> ChangeSet { get; set; }

		[ProtoMember(3)]
		public bool DataIsOnServerSide { get; set; }

		[ProtoMember(4)]
		public DateTimeDto TimeStamp { get; set; }
	}

	[ProtoContract]
	public class AutoCorrectDataItemDto
	{
		[ProtoMember(1)]
		public string String1 { get; set; }

		[ProtoMember(2)]
		public string String2 { get; set; }

		[ProtoMember(3)]
		public DateTimeDto Timestamp { get; set; }

		[ProtoMember(4)]
		public bool Deleted { get; set; }
	}
}
