/*
 * Inline tag contract carrying its tag and inline-tag type codes, a name and a list of attributes,
 * each written through AttributeDto's include tags.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes;
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags
{
	[ProtoContract]
	public class InlineTagDto : TagDto
	{
		/// <summary>
		/// No default value, so TagType is whatever deserialization or a subclass assigns.
		/// </summary>
		[ProtoMember( 1 )]
		public override TagTypeDto TagType { get; protected set; }

		[ProtoMember( 2 )]
		public InlineTagTypeDto InlineTagType { get; set; }

		[ProtoMember( 3 )]
		public string Name { get; set; }

		[ProtoMember( 4 )]
		public List<AttributeDto> Attributes { get; set; }
	}
}
