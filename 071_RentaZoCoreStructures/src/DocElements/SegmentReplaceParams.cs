/*
 * Carries the inputs of one replace operation in a segment: the segment, the range to replace as a
 * CharRange and, for expanded format, as an IntRange, the case and formatting options, the
 * replacement text, the author and the tag data. The constructor only copies its arguments, after
 * rejecting an invalid expanded range when expandedTags is set.
 */
using System.Collections.ObjectModel;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using Bridarix.Utils;

namespace RentaZo.CoreStructures.DocElements
{
	public class SegmentReplaceParams
	{
		public readonly Segment Segment;
		public readonly CharRange ReplaceRange;
		public readonly IntRange ExpandedReplaceRange;
		public readonly bool MatchCase; 
		public readonly bool DontSpoilFormatting; 
		/// <summary>
		/// Replacement, Author and IsTrackingChanges are the only fields that are not readonly, so
		/// they can be changed after construction; all others stay fixed.
		/// </summary>
		public string Replacement; 
		public string Author;
		public bool IsTrackingChanges;
		public readonly bool ExpandedTags;
		public readonly ISegmentExpandedFormatConverter ExpandedFormatConverter;
		public readonly ReadOnlyCollection<TagDefinitionElement> TagList;
		public readonly bool IsSource;

		public SegmentReplaceParams(
			Segment segment, string replacement, CharRange replaceRange, IntRange expandedReplaceRange,
			bool matchCase, bool dontSpoilFormatting, string author, bool isTrackingChanges, bool expandedTags,
			ISegmentExpandedFormatConverter expandedFormatConverter,
			ReadOnlyCollection<TagDefinitionElement> tagList,
			bool isSource)
		{
			// When expandedTags is false the expanded range is not checked, so it may be invalid.
			if (expandedTags && expandedReplaceRange.IsInvalid)
			{
				throw new System.ArgumentException(
					"Expanded replace range cannot be invalid when searching in expanded format", "expandedReplaceRange");
			}

			this.Segment = segment;
			this.ReplaceRange = replaceRange;
			this.ExpandedReplaceRange = expandedReplaceRange;
			this.MatchCase = matchCase;
			this.DontSpoilFormatting = dontSpoilFormatting;
			this.Replacement = replacement;
			this.Author = author;
			this.IsTrackingChanges = isTrackingChanges;
			this.ExpandedTags = expandedTags;
			this.ExpandedFormatConverter = expandedFormatConverter;
			this.TagList = tagList;
			this.IsSource = isSource;
		}
	}
}
