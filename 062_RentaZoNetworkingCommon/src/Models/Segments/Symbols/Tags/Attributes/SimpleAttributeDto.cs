/*
 * Attribute subtype with a plain string value; unlike its siblings it sets no default Type.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes
{
	[ProtoContract]
	public class SimpleAttributeDto : AttributeDto
	{
		[ProtoMember( 1 )]
		public override AttributeTypeDto Type { get; protected set; }

		[ProtoMember( 2 )]
		public string Value { get; set; }
	}
}
