/*
 * Neither field is checked for null, so Equals and GetHashCode throw when either one is null on
 * this instance, or when the other instance's element sequence is null. Both compare the elements
 * in order. GetHashCode enumerates the sequence on every call, so a lazily produced sequence is
 * re-evaluated each time and must yield the same elements for the hash to stay stable.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures.DocElements.SegmentExpandedFormat
{
	/// <summary>
	/// TagElement information that we need for conversion between segment and its expanded version.
	/// </summary>
	public class TagInformation
	{
		public readonly string ExpandedFormat;

		public readonly IEnumerable<TagDefinitionElement> TagDefinitionElements;

		public TagInformation(string expandedFormat, IEnumerable<TagDefinitionElement> tagDefinitionElements)
		{
			this.ExpandedFormat = expandedFormat;
			this.TagDefinitionElements = tagDefinitionElements;
		}

		public bool Equals(TagInformation obj)
		{
			if (obj == null)
			{
				return false;
			}
			return this.ExpandedFormat.Equals(obj.ExpandedFormat) && this.TagDefinitionElements.SequenceEqual(obj.TagDefinitionElements);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TagInformation);
		}

		public override int GetHashCode()
		{
			int result = 19;
			foreach (TagDefinitionElement item in this.TagDefinitionElements)
			{
				result = result * 31 + item.GetHashCode();
			}
			return result * 31 + this.ExpandedFormat.GetHashCode();

		}
	}
}
