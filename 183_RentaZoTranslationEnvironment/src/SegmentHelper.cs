using System;
using System.Linq;

using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment
{
	// Since version 3.4, this is now mainly just a namespace for utility functions. Not that any class defs were
	// turned into functions -- it's only that all these were already using the Segment class anyway, explicitly
	// turning them into class-level operators simplifies code a lot.
	public class SegmentHelper
	{
		/// <summary>
		/// Returns the character position of phrase in the tagged final text of segment, searching
		/// from start, or -1. Tags must match in kind and, for inline tags, in all attributes.
		/// </summary>
		public static int FindInSegment(Segment segment, Segment phrase, int start, bool caseSensitive = true)
		{
			if (Segment.Equals(segment, null) || segment.Equals(Segment.Empty))
				return -1;

			if (Segment.Equals(phrase, null) || phrase.Equals(Segment.Empty))
				return -1;

			// These cheap length and tag-count checks reject phrases that could not fit before any
			// string search is done.
			if (phrase.FinalView.Length > segment.FinalView.Length)
				return -1;

			if (phrase.FinalView.NumberOfInlineTags > segment.FinalView.NumberOfInlineTags)
				return -1;

			if (phrase.FinalView.NumberOfStructuralTags > segment.FinalView.NumberOfStructuralTags)
				return -1;

			int pos = 0;

			pos = segment.FinalTextWithTags().IndexOf(phrase.FinalTextWithTags(), start,
				(caseSensitive) ? (StringComparison.Ordinal) : (StringComparison.OrdinalIgnoreCase));

			while (pos != -1)
			{
				// A phrase without tags needs no tag check, so the text match alone is enough.
				if (phrase.FinalView.NumberOfTags == 0)
					return pos;

				int p = pos; int p1 = 0;

				while (p1 < phrase.FinalView.Length)
				{
					// This assumes character positions in FinalTextWithTags line up one-to-one
					// with FinalView indexes.
					if (!phrase.FinalView[p1].IsMarker)
					{p1++; p++; continue;}

					// these cases just can't be legal matches. the tags may match on the wire but
					// they're not in the same logical places.
					if (phrase.FinalView[p1].IsInlineTag != segment.FinalView[p].IsInlineTag)
						break;

					if (phrase.FinalView[p1].IsStructuralTag != segment.FinalView[p].IsStructuralTag)
						break;

					// I'm going do a simpler comparison for now. if all the text matches, AND
					// the tags match too, then test if the tag params are equal.
					if (phrase.FinalView[p1].IsInlineTag)
					{
						InlineTag a = segment.FinalView.GetInlineTagAtPos(p);
						InlineTag b = phrase.FinalView.GetInlineTagAtPos(p1);

						if (!InlineTag.Equals(a, b, InlineTag.AttributeComparisonLevel.AllAttributes))
							break;
					}
					p1++; p++;
				}

				if (p1 == phrase.FinalView.Length)
					return pos;

				// The next search starts one position past the previous start rather than past
				// pos.
				pos = segment.FinalTextWithTags().IndexOf(phrase.FinalTextWithTags(), ++start,
					(caseSensitive) ? (StringComparison.Ordinal) : (StringComparison.OrdinalIgnoreCase));
			}
			return pos;
		}

		public static int EndOfWordFormattedPos(int startPos, FormattedString text)
		{
			int i;
			for (i = startPos; i < text.Length; i++)
			{
				FormattedChar ch = text[i];
				if (ch.IsMarker || CharType.IsWhitespaceOrPostPunctuation(ch.CharValue) || CharType.IsWordDelimiter(ch.CharValue))
					return i;
			}
			// Returns the index of the first boundary at or after startPos, or text.Length when
			// there is none.
			return i;
		}

		public static int StartOfWordFormattedPos(int startPos, FormattedString text)
		{
			int i;
			for (i = startPos; i >= 0; i--)
			{
				FormattedChar ch = text[i];
				if (ch.IsMarker || CharType.IsWhitespaceOrPrePunctuation(ch.CharValue) || CharType.IsWordDelimiter(ch.CharValue))
					return i + 1;
			}
			// Returns the index just after the boundary, or 0 when the scan reaches the start of
			// the text.
			return i + 1;
		}

		/// <summary>
		/// These are separators that may appear inside a number, such as thousands or decimal marks
		/// and spaces.
		/// </summary>
		static char[] numberchars = new char[] { '.', ',', '\'', ' ' };

		/// <summary>
		/// Returns true when a digit sits next to the range, either directly or across one
		/// separator character.
		/// </summary>
		public static bool HasMoreNumbersAround(FormattedString segment, int start, int end)
		{
			if (FormattedString.Equals(segment, null) || segment.Length == 0)
				return false;
			if (start > segment.Length || start < 0 || end < 0 || end > segment.Length)
				throw new ArgumentException("MatchPatch: The start/end is not within the segment.");

			if (start > 0 && char.IsDigit(segment[start - 1].CharValue) ||
				start > 0 && numberchars.Contains(segment[start - 1].CharValue) &&
				start > 1 && char.IsDigit(segment[start - 2].CharValue))
				return true;

			// This side checks end+1, so end is treated as an inclusive index.
			if (end < segment.Length - 1 && char.IsDigit(segment[end + 1].CharValue) ||
				end < segment.Length - 1 && numberchars.Contains(segment[end + 1].CharValue) &&
				end < segment.Length - 2 && char.IsDigit(segment[end + 2].CharValue))
				return true;
			return false;
		}
	}
}
