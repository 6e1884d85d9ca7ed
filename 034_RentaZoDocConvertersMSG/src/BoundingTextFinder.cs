/*
 * Narrows a SectionText to the span of its real content by trimming from both ends. It drops
 * leading bullet sequences, whitespace and, in one variant, inline tags (ITags) that open, close
 * or wrap nothing but other skippable items. Both public methods step inward one test at a time
 * until no test applies, then return a SectionRange whose end is exclusive. Tag pairs are matched
 * by name with nesting counted, scanning forward from an opening tag or backward from a closing
 * one. The bullet list given at construction is tried in order, and the first full match wins.
 */
namespace RentaZo.DocConverters.MSG
{
	using RentaZo.DocConverterFramework.Sdk;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class BoundingTextFinder
	{
		/// <summary>
		/// Because the first match wins, a bullet that is a prefix of a later, longer one keeps the
		/// longer one from ever matching.
		/// </summary>
		private readonly IReadOnlyCollection<string> bullets;

		public BoundingTextFinder(List<string> bulletSequences)
		{
			this.bullets = bulletSequences.AsReadOnly();
		}

		/// <summary>
		/// Bullets are only stripped at the start. Example with bullet "•" on " • abc ": start 0 is
		/// whitespace, start 1 is the bullet and start 2 is whitespace, so the start reaches 3.
		/// There 'a' stops the start, and the trailing space at 6 moves the end to 5. Then 'c'
		/// stops the loop and the result is (3, 6). An empty section returns (0, 0), and an
		/// all-whitespace one returns a range whose start equals its end.
		/// </summary>
		public BoundingTextFinder.SectionRange GetBoundedTextLimits_WithoutConsideringITags(SectionText section)
		{
			int startIndex = 0;
			int endIndex = section.Chars.Count - 1;
			bool loop = true;

			while (startIndex <= endIndex & loop)
			{
				SectionChar chStart;
				SectionChar chEnd;
				{
					chStart = section.Chars[startIndex];
					chEnd = section.Chars[endIndex];
				}

				{
					var bullet = this.ExtractBulletSequence(section, startIndex);
					if (bullet != null)
					{
						startIndex += bullet.Length;
					}
					else if (this.isWhitespace(chStart))
					{
						startIndex++;
					}
					else if (this.isWhitespace(chEnd))
					{
						endIndex--;
					}
					else
					{
						loop = false;
					}
				}
			}

			return new BoundingTextFinder.SectionRange(startIndex, endIndex + 1);
		}

		/// <summary>
		/// The tests run in a fixed order. First comes a bullet at the start. Next comes an opening
		/// tag at the start whose matching close is exactly at the end, and both are dropped. Then
		/// single leading or trailing items go, and last come whole tag pairs that enclose nothing
		/// substantive. Example: for [open b][' ']['x'][' '][close b] the pair is dropped first and
		/// the spaces next, giving (2, 3).
		/// </summary>
		public BoundingTextFinder.SectionRange GetBoundedTextLimits_ConsideringITags(SectionText section)
		{
			int startIndex = 0;
			int endIndex = section.Chars.Count - 1;
			bool loop = true;

			while (startIndex <= endIndex & loop)
			{
				SectionChar chStart;
				SectionChar chEnd;
				{
					chStart = section.Chars[startIndex];
					chEnd = section.Chars[endIndex];
				}

				{
					var bullet = this.ExtractBulletSequence(section, startIndex);
					if (bullet != null)
					{
						startIndex += bullet.Length;
					}
					else if (this.areMatchingITags(section, startIndex, endIndex))
					{
						startIndex++;
						endIndex--;
					}
					else if (this.isWhitespace(chStart) || isClosingITag(chStart) || isEmptyITag(chStart))
					{
						startIndex++;
					}
					else if (this.isWhitespace(chEnd) || isOpneingITag(chEnd) || isEmptyITag(chEnd))
					{
						endIndex--;
					}
					else if (this.isSkippableOpeningITag(section, startIndex, true, out var skipIndex))
					{
						startIndex = skipIndex;
					}
					else if (this.isSkippableClosingITag(section, endIndex, true, out skipIndex))
					{
						endIndex = skipIndex;
					}
					else
					{
						loop = false;
					}
				}
			}

			return new BoundingTextFinder.SectionRange(startIndex, endIndex + 1);
		}

		/// <summary>
		/// Besides the same name and the open/close types, the opening tag's nesting-matched close
		/// must sit at the end position. So in [open b]x[close b][open b]y[close b] the outer two
		/// tags are not taken as a pair.
		/// </summary>
		private bool areMatchingITags(SectionText section, int startIndex, int endIndex)
		{
			SectionTag startTag = section.Chars[startIndex].ITag;
			SectionTag tag = section.Chars[endIndex].ITag;
			if (startTag == null || tag == null || startTag.Name != tag.Name || startTag.TagType != SectionTag.Types.Open || tag.TagType != SectionTag.Types.Close)
			{
				return false;
			}
			int indexOfClose = BoundingTextFinder.IndexOfClosingITag(section, startIndex);
			return indexOfClose == endIndex;
		}

		private bool isWhitespace(SectionChar ch)
		{
			// Tag positions have no Char and so never count as whitespace.
			return ch.Char != null && char.IsWhiteSpace(ch.Char.Value);
		}

		private bool isEmptyITag(SectionChar ch)
		{
			return ch.ITag != null && ch.ITag.TagType == SectionTag.Types.Empty;
		}

		private bool isOpneingITag(SectionChar ch)
		{
			return ch.ITag != null && ch.ITag.TagType == SectionTag.Types.Open;
		}

		private bool isClosingITag(SectionChar ch)
		{
			return ch.ITag != null && ch.ITag.TagType == SectionTag.Types.Close;
		}

		/// <summary>
		/// Returns true, with skipIndex just past the matching close, when the pair is adjacent or
		/// encloses only bullets, whitespace, empty tags and nested skippable pairs. An unmatched
		/// opening tag is skipped alone only when skippNonMatching is true. Otherwise skipIndex
		/// stays at startIndex.
		/// </summary>
		private bool isSkippableOpeningITag(SectionText section, int startIndex, bool skippNonMatching, out int skipIndex)
		{
			bool result = false;
			skipIndex = startIndex;
			if (section.Chars[startIndex].ITag != null && section.Chars[startIndex].ITag.TagType == SectionTag.Types.Open)
			{
				int indexOfClose = BoundingTextFinder.IndexOfClosingITag(section, startIndex);

				if (indexOfClose == -1)
				{
					if (skippNonMatching)
					{
						skipIndex = startIndex + 1;
						result = true;
					}
				}
				else if (startIndex + 1 == indexOfClose || this.containsMatchingITagsBulletsAndWhitespacesOnly(section, startIndex + 1, indexOfClose - 1))
				{
					result = true;
					skipIndex = indexOfClose + 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Mirrors the opening case but scans backward. On success skipIndex lands just before the
		/// matching opening tag, which is -1 when that tag is the first item.
		/// </summary>
		private bool isSkippableClosingITag(SectionText section, int endIndex, bool skippNonMatching, out int skipIndex)
		{
			bool result = false;
			skipIndex = endIndex;
			if (section.Chars[endIndex].ITag != null && section.Chars[endIndex].ITag.TagType == SectionTag.Types.Close)
			{
				int indexOfOpen = BoundingTextFinder.IndexOfOpeningITag(section, endIndex);

				if (indexOfOpen == -1)
				{
					if (skippNonMatching)
					{
						skipIndex = endIndex - 1;
						result = true;
					}
				}
				else if (indexOfOpen + 1 == endIndex || this.containsMatchingITagsBulletsAndWhitespacesOnly(section, indexOfOpen + 1, endIndex - 1))
				{
					result = true;
					skipIndex = indexOfOpen - 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Only tags with the same name change the nesting level. Example from index 0 in [open
		/// b][open b][close b][close b]: the level goes 1, 2, 1, 0 and index 3 is returned. Returns
		/// -1 when the tag is never closed, and throws for a bad index or a position without an
		/// opening tag.
		/// </summary>
		internal static int IndexOfClosingITag(SectionText section, int openITagIndex)
		{
			if (openITagIndex < 0 || openITagIndex >= section.Chars.Count)
				throw new ArgumentOutOfRangeException("openITagIndex");
			SectionTag openingTag = section.Chars[openITagIndex].ITag;
			if (openingTag == null || openingTag.TagType != SectionTag.Types.Open)
				throw new ArgumentException("openITagIndex does not point to an opening iTag!");
			int nestLevel = 1;
			for (int idx = openITagIndex + 1; idx < section.Chars.Count; idx++)
			{
				SectionTag tag = section.Chars[idx].ITag;
				if (tag != null && tag.Name == openingTag.Name)
				{
					if (tag.TagType == SectionTag.Types.Open)
					{
						nestLevel++;
					}
					else if (tag.TagType == SectionTag.Types.Close)
					{
						nestLevel--;
						if (nestLevel == 0) return idx;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Uses the same nesting count as IndexOfClosingITag but walks toward the start, returning
		/// -1 when no opening tag balances the closing one.
		/// </summary>
		internal static int IndexOfOpeningITag(SectionText section, int closingITagIndex)
		{
			if (closingITagIndex < 0 || closingITagIndex >= section.Chars.Count)
				throw new ArgumentOutOfRangeException("closingITagIndex");
			SectionTag closingTag = section.Chars[closingITagIndex].ITag;
			if (closingTag == null || closingTag.TagType != SectionTag.Types.Close)
				throw new ArgumentException("closingITagIndex does not point to an opening iTag!");
			int nestLevel = 1;
			for (int idx = closingITagIndex - 1; idx >= 0; idx--)
			{
				SectionTag tag = section.Chars[idx].ITag;
				if (tag != null && tag.Name == closingTag.Name)
				{
					if (tag.TagType == SectionTag.Types.Close)
					{
						nestLevel++;
					}
					else if (tag.TagType == SectionTag.Types.Open)
					{
						nestLevel--;
						if (nestLevel == 0) return idx;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// A bullet matches only if it fits within source.Length from startIndex and each of its
		/// characters equals the plain character at the same offset. A tag position ends the match.
		/// Returns null when no bullet matches.
		/// </summary>
		internal string ExtractBulletSequence(SectionText source, int startIndex)
		{
			foreach (string refBullet in this.bullets)
			{
				bool isMatch = startIndex + refBullet.Length <= source.Length;
				int bulletIdx = 0;
				while (isMatch && startIndex + bulletIdx < source.Chars.Count && bulletIdx < refBullet.Length && source.Chars[bulletIdx + startIndex].Char.HasValue && source.Chars[bulletIdx + startIndex].Char.Value == refBullet[bulletIdx])
				{
					bulletIdx++;
				}
				if (isMatch)
				{
					isMatch = bulletIdx == refBullet.Length;
				}
				if (isMatch)
				{
					return refBullet;
				}
			}
			return null;
		}

		/// <summary>
		/// Decides whether a tag pair wraps only ignorable content, recursing through
		/// isSkippableOpeningITag for nested pairs. It never drops a lone closing tag at the start
		/// or an unmatched opening tag. Returns true only when the whole range is consumed,
		/// including when the range is empty.
		/// </summary>
		private bool containsMatchingITagsBulletsAndWhitespacesOnly(SectionText section, int startIndex, int endIndex)
		{
			bool loop = true;
			while (startIndex <= endIndex && loop)
			{
				string refBullet = this.ExtractBulletSequence(section, startIndex);

				if (refBullet != null)
				{
					startIndex += refBullet.Length;
				}
				else if (this.areMatchingITags(section, startIndex, endIndex))
				{
					startIndex++;
					endIndex--;
				}
				else if (this.isWhitespace(section.Chars[startIndex]) || isEmptyITag(section.Chars[startIndex]))
				{
					startIndex++;
				}
				else if (this.isWhitespace(section.Chars[endIndex]) || isEmptyITag(section.Chars[endIndex]))
				{
					endIndex--;
				}
				else if (this.isSkippableOpeningITag(section, startIndex, false, out int skipIndex))
				{
					startIndex = skipIndex;
				}
				else
				{
					loop = false;
				}
			}
			return loop;
		}

		/// <summary>
		/// EndIndex is exclusive, because the finders return one past the last kept position, so
		/// EndIndex minus StartIndex is the kept length.
		/// </summary>
		public class SectionRange
		{
			public readonly int StartIndex;

			public readonly int EndIndex;

			public SectionRange(int startIndex, int endIndex)
			{
				this.StartIndex = startIndex;
				this.EndIndex = endIndex;
			}
		}
	}
}
