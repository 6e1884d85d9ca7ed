/*
 * Attribute subtype whose Type defaults to SelfContainedTranslatable and whose text travels inline
 * as a string Value.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes
{
	[ProtoContract]
	public class SelfContainedTranslatableAttributeDto : AttributeDto
	{
		[ProtoMember( 1 )]
		public override AttributeTypeDto Type { get; protected set; } = AttributeTypeDto.SelfContainedTranslatable;

		[ProtoMember( 2 )]
		public string Value { get; set; }
	}
}
