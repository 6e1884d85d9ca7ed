using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// Inline tag equality for conflict resolution. Start tags that have a definition but no id attribute are compared by reference.
	/// </summary>
	internal sealed class InlineTagEqualityComparer : IEqualityComparer<InlineTag>
	{
		public InlineTagEqualityComparer()
		{ }

		public static InlineTagEqualityComparer Instance { get; } = new InlineTagEqualityComparer();

		/// <summary>
		/// Equals and GetHashCode must agree: both use reference identity for start tags that have
		/// a definition but no id attribute.
		/// </summary>
		public bool Equals(InlineTag it1, InlineTag it2)
		{
			if (it1 is null)
			{
				return it2 is null;
			}

			if (it2 is null)
			{
				return false;
			}

			// Only it1 is checked first; if it lacks a definition, the tag's own Equals decides
			// without looking at it2.
			TagDefinition.TagTextNoDef(it1, InlineTagShowState.PlaceholderText, out var noTagDef1);
			// A tag without a definition is compared with its own equality
			if (noTagDef1)
			{
				return it1.Equals(it2);
			}

			TagDefinition.TagTextNoDef(it2, InlineTagShowState.PlaceholderText, out var noTagDef2);
			// Reference comparison applies only when both tags lack an id attribute and both have
			// a definition.
			if (it1.TagType == InlineTagTypes.Start && !noTagDef2)
			{
				if (!it1.Attributes.Any(a => a.Name == "id"))
				{
					if (!it2.Attributes.Any(a => a.Name == "id"))
					{
						return ReferenceEquals(it1, it2);
					}
				}
			}

			return it1.Equals(it2);
		}

		public int GetHashCode(InlineTag value)
		{
			TagDefinition.TagTextNoDef(value, InlineTagShowState.PlaceholderText, out var noTagDef);
			if (value.TagType == InlineTagTypes.Start && !noTagDef && !value.Attributes.Any(a => a.Name == "id"))
			{
				return RuntimeHelpers.GetHashCode(value);
			}

			return value.GetHashCode();
		}
	}
}
