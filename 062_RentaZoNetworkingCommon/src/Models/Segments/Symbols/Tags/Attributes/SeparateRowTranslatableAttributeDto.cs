/*
 * Attribute subtype whose Type defaults to SeparateRowTranslatable and which carries a Guid in
 * ValueRowId instead of a text value.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes
{
	[ProtoContract]
	public class SeparateRowTranslatableAttributeDto : AttributeDto
	{
		[ProtoMember( 1 )]
		public override AttributeTypeDto Type { get; protected set; } = AttributeTypeDto.SeparateRowTranslatable;

		[ProtoMember( 2 )]
		public Guid ValueRowId { get; set; }
	}
}
