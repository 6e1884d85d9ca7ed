/*
 * A generic protobuf contract carries a change set: items to delete, items to add, and a
 * timestamp.
 */
using RentaZo.Common.Models.Date;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx.Models
{
	/// <summary>
	/// The ProtoInclude tag numbers 11 to 14 are part of the wire contract and must stay unique and
	/// unchanged.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(11, typeof(StopwordsDataItemDto))]
	[ProtoInclude(12, typeof(IgnoreListDataItemDto))]
	[ProtoInclude(13, typeof(AutoCorrectDataItemDto))]
	[ProtoInclude(14, typeof(NonTranslatableDataItemDto))]
	public class IncrementalChangeDataDto<T>
	{
		[ProtoMember(1)]
		public List<T> DeleteItems { get; set; }

		[ProtoMember(2)]
		public List<T> NewItems { get; set; }

		[ProtoMember(3)]
		public DateTimeDto Timestamp { get; set; }
	}
}
