/*
 * Abstract base for tag attributes holding the attribute name; includes 3 to 5 pick the concrete
 * attribute kind and are kept clear of member tags 1 and 2.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes
{
	[ProtoContract]
	[ProtoInclude( 3, typeof( SimpleAttributeDto ) )]
	[ProtoInclude( 4, typeof( SeparateRowTranslatableAttributeDto ) )]
	[ProtoInclude( 5, typeof( SelfContainedTranslatableAttributeDto ) )]
	public abstract class AttributeDto
	{
		[ProtoMember( 1 )]
		public string Name { get; set; }

		[ProtoMember( 2 )]
		public abstract AttributeTypeDto Type { get; protected set; }
	}
}
