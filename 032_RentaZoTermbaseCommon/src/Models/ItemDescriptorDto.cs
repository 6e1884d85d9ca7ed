/*
 * Protobuf contracts for a termbase entry with its moderation state and two lists of single-change
 * records, plus a wrapper that carries many such descriptors keyed by integer. Each ProtoMember
 * number is the field's identity on the wire, so renumbering or reusing one breaks reading data
 * written earlier, and new fields need new numbers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models
{
	[ProtoContract]
	public class TbItemDescriptorListDto
	{
		/// <summary>
		/// Stored as an array of pairs rather than a dictionary, so duplicate keys and their order
		/// pass through serialization unchanged.
		/// </summary>
		[ProtoMember(1)]
		public KeyValuePair<int, ItemDescriptorDto>[] ItemDescriptors { get; set; }
	}

	[ProtoContract]
	public class ItemDescriptorDto
	{
		[ProtoMember(1)]
		public TbEntryDto Entry { get; set; }

		[ProtoMember(2)]
        public bool NeedsModeration { get; set; }

		[ProtoMember(3)]
		public bool PartialModerationAvailable { get; set; }

		[ProtoMember(4)]
		public TbEntryAtomicModificationExDto[] ChangeLog { get; set; }

		[ProtoMember(5)]
		public TbEntryAtomicModificationExDto[] History { get; set; }
	}

	[ProtoContract]
	public class TbEntryAtomicModificationExDto
	{
		[ProtoMember(1)]
		public string Modifier { get; set; }

		[ProtoMember(2)]
		public DateTime ModifTime { get; set; }

		[ProtoMember(3)]
		public TbModifTargetDto Target { get; set; }

		[ProtoMember(4)]
		public TbModifActionDto Action { get; set; }

		[ProtoMember(5)]
		public bool Conflict { get; set; }

		[ProtoMember(6)]
		public int LanguageID { get; set; }

		[ProtoMember(7)]
		public string Language { get; set; }

		[ProtoMember(8)]
		public int TermID { get; set; }

		[ProtoMember(9)]
		public string Term { get; set; }

		[ProtoMember(10)]
		public string Meta { get; set; }

		[ProtoMember(11)]
		public TbPolymorphicValues.TbPolymorphicValueDto NewValue { get; set; }

		[ProtoMember(12)]
		public TbPolymorphicValues.TbPolymorphicValueDto OldValue { get; set; }
	}
}
