using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models
{

	/// <summary>
	/// DTO of a termbase item with the properties users are interested in.
	/// </summary>
	[ProtoContract]
	public class TbItemDto
	{
		/// <summary>
		/// Null rather than an empty list when no terms were serialized, as protobuf-net writes
		/// nothing for empty lists.
		/// </summary>
		[ProtoMember(1)]
		public List<TbTermDto> Terms { get; set; }

		[ProtoMember(2)]
		public string Definition { get; set; }

		[ProtoMember(3)]
		public int Id { get; set; }

		[ProtoMember(4)]
		public bool NeedsModeration { get; set; }

        [ProtoMember(5)]
        public string Language { get; set; }

        [ProtoMember(6)]
        public TbMetaDataDto CustomMetaData { get; set; }
    }
}
