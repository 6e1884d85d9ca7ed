using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.CoreStructures
{
	public static class SegmentExtensions
	{
		#region Segment Members
		/// <summary>
		///   Searches the segment for an ITag, and if it finds it
		///   gives back its position within the segment.
		/// </summary>
		public static CharIndex GetInlineTagPosition(this Segment segment, InlineTag tag)
		{
			for (CharIndex i = CharIndex.Zero; i < segment.Text.Length; ++i)
			{
				if (segment.Text[i].IsInlineTag &&
					object.ReferenceEquals(segment.GetInlineTagAtPos(i), tag))
				{
					return i;
				}
			}

			return CharIndex.Invalid;
		}

		/// <summary>
		///   Searches the formatted segment for an ITag, and if it finds it
		///   gives back its position within the segment.
		/// </summary>
		public static int GetInlineTagPosition(this SegmentFinalView segment, InlineTag tag)
		{
			for (int i = 0; i < segment.Text.Length; ++i)
			{
				if (segment.Text[i].IsInlineTag &&
					object.ReferenceEquals(segment.GetInlineTagAtPos(i), tag))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the final segment -- if the current segment is null, returns null.
		/// </summary>
		/// <param name="seg">The seg.</param>
		public static Segment GetFinalSegmentMarkupOrNull(this Segment seg)
		{
			if (seg == null) return null;
			return seg.GetFinalSegmentMarkup();
		}

		public static Segment StripUnsupportedFormatting(this Segment s, bool supportsBUI, bool supportsSuperSub)
		{
			byte supportedMask = 32;
			if (supportsBUI)
				supportedMask |= 7;

			if (supportsSuperSub)
				supportedMask |= 24;

			// Every flag not in supportedMask counts as unsupported, so with both options off only
			// the 32 flag is kept; 32 is always kept, whatever the options say.
			byte unsupportedFormatting = (byte)(255 - supportedMask);
			// A segment without any unsupported flag is returned as the same instance, so callers
			// must not assume they get a copy.
			if (FormattedString.HasAnyCharFormatsOfType(s.ChangeTrackedText, unsupportedFormatting))
			{
				SegmentBuilder sb = new SegmentBuilder();
				sb.AppendSegment(s);
				sb.KeepOnlyCharFormatsOfType(supportedMask);
				return sb.ToSegment();
			}
			else
			{
				return s;
			}
		}

		#region Subsegment methods
		/// <summary>
		///		Creates a copy of a simple final segment (without changetrack markup) using the begin and length parameters.
		/// </summary>
		public static Segment Subsegment(this Segment segment, int start, int length = -1)
		{
			return segment.FinalView.Subsegment(start, length);
		}

		/// <summary>
		///		Creates a copy of a simple final segment (without changetrack markup) using the range
		///		of plain text using the begin and length parameters.
		/// </summary>
		public static Segment Subsegment(this SegmentFinalView segment, int start, int length = -1)
		{
			if (length == -1)
			{
				length = segment.Length - start;
			}
			return SegmentBuilder.Subsegment(segment, start, length);
		}

		/// <summary>
		/// Finds a part of the segment that contains (in any order, and not
		/// necessarily in the same starting order as the segment) only those
		/// elements of the segment that start after the begin parameter,
		/// but before the end of the segment. Changetrack markup is
		/// preserved.
		/// If the section specified is not part of a
		/// word, the complete word that overlaps this section is included
		/// as well.
		///
		/// Section-related information (sections, tables) is not copied to the new
		/// segment. Any comment header that is originally at the first char is
		/// not moved to the new segment: in such cases it will stay with the text,
		/// but not with the section info. If this matters (if you e.g. divide
		/// the segment between files, this may mean e.g. missing instructions),
		/// use the PermutatedSubsegment for whole sections.
		///
		/// Comments, however, are fully kept in the subsegment if the complete comment
		/// range is preserved.
		/// </summary>
		public static Segment ChangeTrackedSubsegment(this Segment segment, CharIndex start, int length = -1)
		{
			if (length == -1)
			{
				length = segment.Text.Length - start.Value;
			}
			return SegmentBuilder.Subsegment(segment, start, length);
		}

		/// <summary>
		/// Finds a part of the segment that contains (in any order, and not
		/// necessarily in the same starting order as the segment) only those
		/// elements of the segment that start after the begin parameter,
		/// but before the end of the segment. Changetrack markup is
		/// preserved.
		/// If the section specified is not part of a
		/// word, the complete word that overlaps this section is included
		/// as well.
		///
		/// Section-related information (sections, tables) is not copied to the new
		/// segment. Any comment header that is originally at the first char is
		/// not moved to the new segment: in such cases it will stay with the text,
		/// but not with the section info. If this matters (if you e.g. divide
		/// the segment between files, this may mean e.g. missing instructions),
		/// use the PermutatedSubsegment for whole sections.
		///
		/// Comments, however, are fully kept in the subsegment if the complete comment
		/// range is preserved.
		/// </summary>
		public static Segment ChangeTrackedSubsegment(this Segment segment, CharRange range) =>
			segment.ChangeTrackedSubsegment(range.Start, range.Length);

		/// <summary>
		/// Finds a part of the segment that contains (in any order, and not
		/// necessarily in the same starting order as the segment) only those
		/// elements of the segment that start after the begin parameter,
		/// but before the end of the segment. Changetrack data are preserved.
		/// If the section specified is not part of a
		/// word, the complete word that overlaps this section is included
		/// as well.
		///
		/// Section-related information (sections, tables) is not copied to the new
		/// segment. Any comment header that is originally at the first char is
		/// not moved to the new segment: in such cases it will stay with the text,
		/// but not with the section info. If this matters (if you e.g. divide
		/// the segment between files, this may mean e.g. missing instructions),
		/// use the PermutatedSubsegment for whole sections.
		///
		/// Comments, however, are fully kept in the subsegment if the complete comment
		/// range is preserved.
		/// </summary>
		public static Segment Subsegment(this Segment chtSeg, CharIndex start, int length)
		{
			return SegmentBuilder.Subsegment(chtSeg, start, length);
		}

		/// <summary>
		/// Finds a part of the segment that contains (in any order, and not
		/// necessarily in the same starting order as the segment) only those
		/// elements of the segment that start after the begin parameter,
		/// but before the end of the segment. Changetrack data are preserved.
		/// If the section specified is not part of a
		/// word, the complete word that overlaps this section is included
		/// as well.
		///
		/// Section-related information (sections, tables) is not copied to the new
		/// segment. Any comment header that is originally at the first char is
		/// not moved to the new segment: in such cases it will stay with the text,
		/// but not with the section info. If this matters (if you e.g. divide
		/// the segment between files, this may mean e.g. missing instructions),
		/// use the PermutatedSubsegment for whole sections.
		///
		/// Comments, however, are fully kept in the subsegment if the complete comment
		/// range is preserved.
		/// </summary>
		public static Segment Subsegment(this Segment chtSeg, CharRange range) =>
			chtSeg.Subsegment(range.Start, range.Length);
		#endregion

		#region Pos/range translation methods
		/// <summary>
		/// Converts a range of the non-formatted plain text of the segment's
		/// final segment markup to a range that covers the same elemenets in the
		/// segment's formatted markup.
		/// </summary>
		/// <exception cref="System.ArgumentException">If the range's start is negative
		/// or the range start or range end is beyond the length of the final plain text,
		/// or if the range's length is 0.</exception>
		public static IntRange FinalPlainTextRange2FinalRange(this Segment seg, int start, int length)
		{
			return seg.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(start, length));
		}

		/// <summary>
		/// Converts a range of the non-formatted plain text of the segment's
		/// final segment markup to a range that covers the same elemenets in the
		/// segment's formatted markup.
		/// </summary>
		/// <exception cref="System.ArgumentException">If the range's start is negative
		/// or the range start or range end is beyond the length of the final plain text,
		/// or if the range's length is 0.</exception>
		public static IntRange FinalPlainTextRange2FinalRange(this Segment seg, IntRange range)
		{
			return seg.getFormattedRangeFromPlain(range);
		}

		/// <summary>
		/// Converts a range of the non-formatted plain text of the segment's
		/// final segment markup to a range that covers the same elemenets in the
		/// segment's change-tracked markup.
		/// </summary>
		/// <exception cref="System.ArgumentException">If the range's start is negative
		/// or the range start or range end is beyond the length of the final plain text,
		/// or if the range's length is 0.</exception>
		public static CharRange FinalPlainTextRange2ChangeTrackedRange(this Segment seg, IntRange range)
		{
			IntRange formattedRange = seg.FinalPlainTextRange2FinalRange(range);
			return seg.FinalRange2ChangeTrackedRange(formattedRange);
		}

		/// <summary>
		/// Converts a range of the non-formatted plain text of the segment's
		/// original segment markup to a range that covers the same elemenets in the
		/// segment's change-tracked markup.
		/// </summary>
		/// <exception cref="System.ArgumentException">If the range's start is negative
		/// or the range start or range end is beyond the length of the original plain text,
		/// or if the range's length is 0.</exception>
		public static CharRange OriginalPlainTextRange2ChangeTrackedRange(this Segment seg, IntRange range)
		{
			return seg.GetOriginalSegmentMarkup().FinalPlainTextRange2ChangeTrackedRange(range);
		}

		/// <summary>
		/// Converts a range of the non-formatted plain text of the segment's
		/// final segment markup to a range that covers the same elemenets in the
		/// segment's formatted markup.
		/// </summary>
		public static IntRange FinalPlainTextRange2FormattedRange(this SegmentFinalView seg, int start, int length)
		{
			int plainStart = 0;				// Start of range in plain text
			int formattedStart = 0;			// Start of range in formatted text
			IntRange plainRange = IntRange.CreateFromStartLength(start, length);

			int i;
			for (i = 0; i < seg.Text.Length; ++i)
			{
				// Both checks run before the marker check. A range starting right after a run of
				// markers therefore begins at the first marker of that run. The loop breaks at the
				// first element after the range's last plain character, so trailing markers are
				// left out.
				if (plainStart == plainRange.Start)
					formattedStart = i;
				// If the range reaches the end of the plain text, the loop runs out instead of
				// breaking, and i equals Text.Length. Trailing markers are then included.
				if (plainStart == plainRange.End)
					break;
				if (!seg.Text[i].IsMarker)
					++plainStart;
			}

			return IntRange.CreateFromStartEnd(formattedStart, i);
		}

		private static IntRange getFormattedRangeFromPlain(this Segment ctSeg, IntRange range)
		{
			string mainPlainText = ctSeg.FinalPlainText;
			// Start must lie inside the plain text, so an empty plain text always throws. End may
			// equal the length.
			if (range.Start < 0 || range.Start >= mainPlainText.Length)
				throw new ArgumentException("Value must be non-negative and < the length of the segment's plain text", "range");
			if (range.End > mainPlainText.Length)
				throw new ArgumentException("Range's end must not be beyond plain text's end", "range");
			if (range.Length == 0)
				throw new ArgumentException("Range's length cannot be 0", "range");

			int plainStart = 0;				// Start of range in plain text
			int formattedStart = 0;			// Start of range in formatted text

			int i;
			// This is the same walk as FinalPlainTextRange2FormattedRange, done on FinalText. For
			// example, in "a<b>c" with the tag as a marker, plain range [1,2) maps to the
			// formatted range [1,3), because the tag is counted with the following 'c'.
			for (i = 0; i < ctSeg.FinalText.Length; ++i)
			{
				if (plainStart == range.Start)
					formattedStart = i;
				if (plainStart == range.End)
					break;
				if (!ctSeg.FinalText[i].IsMarker)
					++plainStart;
			}

			return IntRange.CreateFromStartEnd(formattedStart, i);
		}

		/// <summary>
		/// Converts a range of the segment's change-tracked text to a range that
		/// covers the same elemenets in the segment's final plain text.
		/// </summary>
		public static IntRange ChangeTrackedRange2FinalPlainTextRange(this Segment segment, CharRange range)
		{
			int start = segment.ChangeTrackedPos2FinalPlainTextPos(range.Start);
			int end = segment.ChangeTrackedPos2FinalPlainTextPos(range.End);

			return IntRange.CreateFromStartEnd(start, end);
		}

		/// <summary>
		/// Converts a range of the segment's final formatted text to a range that
		/// covers the same elemenets in the segment's final plain text.
		/// </summary>
		public static IntRange FinalRange2FinalPlainTextRange(this Segment segment, IntRange finalRange)
		{
			int start = segment.FinalPos2FinalPlainTextPos(finalRange.Start);
			int end = segment.FinalPos2FinalPlainTextPos(finalRange.End);

			return IntRange.CreateFromStartEnd(start, end);
		}

		/// <summary>
		/// Converts a range of the formatted text of the segment's
		/// final plain text to a range that covers the same elemenets in the segment's
		/// final plain text.
		/// </summary>
		public static IntRange FormattedRange2FinalPlainTextRange(this Segment segment, IntRange range)
		{
			return segment.FinalRange2FinalPlainTextRange(range);
		}
		#endregion

		public static string TextWithTags(this SegmentFinalView seg)
		{
			StringBuilder sb = new StringBuilder();
			for (int pos = 0; pos < seg.Text.Length; ++pos)
			{
				char replacementChar;
				if (seg[pos].IsInlineTag)
				{
					replacementChar = getInlineTagReplacementChar(seg.GetInlineTagAtPos(pos).TagType);
				}
				else
				{
					replacementChar = getNonInlineTagReplacementChar(seg[pos]);
				}
				sb.Append(replacementChar);
			}

			return sb.ToString();
		}

		public static string FinalTextWithTags(this Segment ctSeg)
		{
			StringBuilder sb = new StringBuilder();
			// Deleted change-tracked elements are skipped, so the result has the same length and
			// order as the final text.
			bool[] charIsDeleted = ChangeTrackData.BuildBoolArrayFromRanges(ctSeg.Text.Length, ctSeg.Deletions);
			for (int pos = 0; pos < ctSeg.Text.Length; ++pos)
			{
				if (charIsDeleted[pos])
					continue;
				CharIndex ctPos = (CharIndex)pos;
				char replacementChar;
				if (ctSeg[ctPos].IsInlineTag)
				{
					replacementChar = getInlineTagReplacementChar(ctSeg.GetInlineTagAtPos(ctPos).TagType);
				}
				else
				{
					replacementChar = getNonInlineTagReplacementChar(ctSeg[ctPos]);
				}
				sb.Append(replacementChar);
			}

			return sb.ToString();
		}

		private static char getInlineTagReplacementChar(InlineTagTypes it)
		{
			switch (it)
			{
				case InlineTagTypes.Open:
					return '▸'; // 0x25b8;
				case InlineTagTypes.Close:
					return '◂'; // 0x25c2;
				case InlineTagTypes.Empty:
					return '◆'; // '\u25c6';
				default:
					// Any other tag type is unexpected here and throws rather than producing a
					// symbol.
					throw new ApplicationException("Invalid ITag type.");
			}
		}


		private static char getNonInlineTagReplacementChar(FormattedChar ch)
		{
			if (ch.IsStructuralTag)
			{
				return '◉';// '\x25c9';
			}
			return ch.CharValue;
		}

		public static void TrimSegment(this Segment segmentToTrim, out FormattedString startingWs, out Segment trimmedContent, out FormattedString endingWs)
		{
			int start;
			for (start = 0; start < segmentToTrim.FinalText.Length; ++start)
			{
				// Markers stop the trim even if they are formatted whitespace. Leading
				// bidirectional directive characters and whitespace are trimmed together.
				if (segmentToTrim.FinalView[start].IsMarker ||
					(!CharType.IsBidirectionalDirectiveChar(segmentToTrim.FinalView[start].CharValue) &&
					!CharType.IsWhiteSpace(segmentToTrim.FinalView[start].CharValue)))
				{
					break;
				}
			}

			int reverseEnd;
			// The backward scan never goes past start. An all-whitespace segment therefore trims
			// to leading whitespace plus a one-element content part, with the last element left
			// over.
			for (reverseEnd = 0; segmentToTrim.FinalText.Length - 1 - reverseEnd > start; ++reverseEnd)
			{
				if (segmentToTrim.FinalView[segmentToTrim.FinalText.Length - 1 - reverseEnd].IsMarker ||
					(!CharType.IsBidirectionalDirectiveChar(segmentToTrim.FinalView[segmentToTrim.FinalText.Length - 1 - reverseEnd].CharValue) &&
					!CharType.IsWhiteSpace(segmentToTrim.FinalView[segmentToTrim.FinalText.Length - 1 - reverseEnd].CharValue)))
				{
					break;
				}
			}

			SegmentBuilder sb = new SegmentBuilder();
			sb.AppendSegment(segmentToTrim);
			// The three parts are cut from one builder copy, so together they cover the whole
			// final text: start + content + reverseEnd = Length.
			startingWs = sb.ToSegment(0, start).FinalText;
			endingWs = sb.ToSegment(sb.Length - reverseEnd, reverseEnd).FinalText;

			trimmedContent = sb.ToSegment(start, sb.Length - start - reverseEnd);
		}

		public static Segment CloneReplaceTranslatableAttributeRowIds(this Segment s, Dictionary<Guid, Guid> rowIdMapping)
		{
			// No tags in the final text means no row ids to replace, so the same instance comes
			// back.
			if (s.FinalITags.Length == 0)
				return s;

			List<int> changed = new List<int>();
			List<InlineTag> newTags = new List<InlineTag>();

			for (int i = 0; i < s.FinalText.Length; ++i)
			{
				if (s.FinalView[i].IsInlineTag)
				{
					if (s.FinalView.GetInlineTagAtPos(i).Attributes.Any(a => a.IsSeparateRowTranslatable))
					{
						changed.Add(i);
						InlineTag oldTag = s.FinalView.GetInlineTagAtPos(i);
						newTags.Add(new InlineTag(
							oldTag.TagType,
							oldTag.Name,
							oldTag.Attributes.Select(a => a.IsSeparateRowTranslatable ? new AttrValPair(a.Name, rowIdMapping[a.ValueRowGuid]) : a).ToArray()));
					}
				}
			}

			if (changed.Count == 0)
				return s;

			return SegmentBuilder.ReplaceInlineTags(s, changed, newTags);
		}

		#region Searching method

		/// <summary>
		/// Finds the indexes of positions where the text parameter text is found either
		/// within the plain text of the segment or the segment's final segment markup.
		/// Upon finding a match, a matching text is not searched within the
		/// text that starts on the index of the matching text.
		/// </summary>
		public static int[] Find(this Segment in_segment, string text, bool matchCase,
			bool onlyWholeWords, bool inPlainText = true)
		{
			string toFind = text;
			string toSearchIn;
			Segment segment;
			if (inPlainText)
			{
				// In plain-text mode the words are built from a new segment that holds only the
				// plain text. Returned positions are then plain-text positions, not positions in
				// the segment markup.
				toSearchIn = in_segment.FinalView.PlainText;
				SegmentBuilder sb = new SegmentBuilder();
				sb.AppendString(toSearchIn, null);
				segment = sb.ToSegment();
			}
			else
			{
				toSearchIn = in_segment.Text.ToString();
				segment = in_segment;
			}
			if (!matchCase)
			{
				// ToLower depends on the current culture, while IndexOf compares ordinally. If
				// lowering changes a string's length, positions would no longer line up with the
				// segment.
				toFind = toFind.ToLower();
				toSearchIn = toSearchIn.ToLower();
			}

			List<int> ret = new List<int>();
			if (!onlyWholeWords)
			{
				for (int i = 0; i <= toSearchIn.Length - toFind.Length; ++i)
				{
					int pos = toSearchIn.IndexOf(toFind, i, StringComparison.Ordinal);
					if (pos == -1)
					{
						break;
					}
					ret.Add(pos);
					// This skips past the whole match, so results never overlap. Math.Max keeps an
					// empty search text from looping at the same index; with it, every index from
					// 0 to the text length is returned.
					i = pos + Math.Max(toFind.Length, 1) - 1;
				}
				return ret.ToArray();
			}

			// Whole word search
			AnalyzedSegment seg = AnalyzedSegment.BuildWords(segment); // original order words
			List<AnalyzedSegment.Word> words = new List<AnalyzedSegment.Word>(seg.Words); // orig order words
			// Word starts come from the analyzed segment, where a tag does not take a character
			// position, but toSearchIn keeps a character for each tag. Each tag at or before a
			// word start therefore shifts that word one place right. The words stay in their
			// original order, and the loop over them below relies on that.
			foreach (AnalyzedSegment.Tag tag in seg.Tags)
			{
				for (int i = 0; i < words.Count; ++i)
				{
					if (words[i].Start >= tag.Pos)
					{
						AnalyzedSegment.Word w = words[i];
						w.Start++;
						words[i] = w;
					}
				}
			}

			string ltrimmed = toFind.TrimStart();
			int leadingWsInFindLength = toFind.Length - ltrimmed.Length;
			// An empty search text also takes this branch, because TrimStart leaves zero
			// characters and both lengths are zero.
			if (leadingWsInFindLength == toFind.Length)
			{
				// The search text is all whitespace here, so word boundaries are not checked. The
				// start index skips past each match plus one more character, so overlapping runs
				// of whitespace are reported only once.
				for (int i = 0; i <= toSearchIn.Length - toFind.Length; i += toFind.Length, ++i)
				{
					int pos = toSearchIn.IndexOf(toFind, i, StringComparison.Ordinal);
					if (pos == -1)
					{
						break;
					}
					ret.Add(pos);
					i = pos;
				}
				return ret.ToArray();
			}

			string rtrimmed = toFind.TrimEnd();
			int trailingWsInFindLength = toFind.Length - rtrimmed.Length;

			for (int i = 0; i <= toSearchIn.Length - toFind.Length; ++i)
			{
				int pos = toSearchIn.IndexOf(toFind, i, StringComparison.Ordinal);
				if (pos == -1)
				{
					break;
				}

				bool isFirstWordBreak = false, isLastWordBreak = false;
				foreach (AnalyzedSegment.Word w in words) // is leaded, ended by break or tag?
				{
					// A match counts only if some word starts exactly where the non-whitespace
					// part of the match starts, and some word ends exactly where it ends. Words
					// that end before the match are skipped, and the loop stops at the first word
					// that reaches the match end.
					if (w.Start >= pos + leadingWsInFindLength)
					{
						if (w.Start == pos + leadingWsInFindLength)
						{
							isFirstWordBreak = true;
						}

						if (w.Start + w.Length == pos + toFind.Length - trailingWsInFindLength)
						{
							isLastWordBreak = true;
						}

						if (w.Start + w.Length >= pos + toFind.Length - trailingWsInFindLength)
						{
							break;
						}
					}
				}

				if (isFirstWordBreak && isLastWordBreak)
				{
					ret.Add(pos);
				}

				// The next search starts one character after this match, so whole-word matches may
				// overlap. The substring search above, by contrast, skips the whole match length.
				i = pos;
			}

			return ret.ToArray();
		}

		#endregion

		public static int GetHashForMonolingualReview(this Segment s, TagDefinition tagDef)
		{
			// The hash combines the final text with each final tag's own monolingual hash in
			// order, using the common multiply-by-31 scheme. Reordering the tags changes the hash.
			int hash = StringHasher.GetHash(s.FinalText.StoredText);
			if (s.FinalITags != null)
			{
				foreach (InlineTag tag in s.FinalITags)
					hash = (hash * 31) + tag.GetHashCodeForMonolingualReview(tagDef);
			}
			return hash;
		}

		public static Segment CloneAndRemoveAllCharFormatsFromMarkers(this Segment seg)
		{
			SegmentBuilder sb = new SegmentBuilder();
			sb.AppendSegment(seg);
			sb.RemoveAllCharFormatsFromMarkers();
			return sb.ToSegment();
		}

		public static SegmentBuilder.ChangeTrackInfo GetChangeTrackInfoForCharAtIndex(this Segment segment, CharIndex index)
		{
			// SingleOrDefault throws if more than one insertion, or more than one deletion, covers
			// the same character.
			ChangeTrackRange insertion = segment.Insertions.SingleOrDefault(x =>
				x.Range.Intersect(CharRange.CreateFromStartWithOneLength(index)));
			ChangeTrackRange deletion = segment.Deletions.SingleOrDefault(x =>
				x.Range.Intersect(CharRange.CreateFromStartWithOneLength(index)));
			if (insertion == null && deletion == null)
				return null;

			SegmentBuilder.ChangeTrackInfo inserted = null;
			SegmentBuilder.ChangeTrackInfo deleted = null;
			if (insertion != null)
				inserted = new SegmentBuilder.ChangeTrackInfo(insertion.Author, insertion.TimeStamp, false);
			if (deletion != null)
				deleted = new SegmentBuilder.ChangeTrackInfo(deletion.Author, deletion.TimeStamp, true);

			// A character that is only inserted or only deleted gets that single info. One that is
			// both gets a combined info that holds both.
			if (inserted == null)
				return deleted;
			else if (deleted == null)
				return inserted;
			else
				return new SegmentBuilder.ChangeTrackInfo(inserted, deleted);
		}

		public static List<string> GetInsertionAuthors(this Segment segment)
		{
			return getAuthorsForChangeTrackRange(segment.Insertions);
		}

		public static List<string> GetDeletionAuthors(this Segment segment)
		{
			return getAuthorsForChangeTrackRange(segment.Deletions);
		}

		private static List<string> getAuthorsForChangeTrackRange(ChangeTrackRange[] changes)
		{
			// The HashSet drops duplicate authors. A null or empty array gives an empty list.
			HashSet<string> authors = new HashSet<string>();
			if (changes != null)
			{
				foreach (ChangeTrackRange range in changes)
					authors.Add(range.Author);
			}

			return authors.ToList();
		}

		public static Segment CopyTranslatableAttributeLocations(this Segment segmentToAdjust, Segment segmentToCopyReferencesFrom)
		{
			if (null == segmentToAdjust.ITags ||
				!segmentToAdjust.ITags.Any(itag => itag.Attributes.Any(att => att.IsSeparateRowTranslatable)))
			{
				return segmentToAdjust;
			}

			// Map the non-adjustable segment into the adjustable one
			Dictionary<string, List<AttrValPair>> usableAttValPairs = new Dictionary<string, List<AttrValPair>>();
			for (CharIndex i = CharIndex.Zero; i < segmentToCopyReferencesFrom.Text.Length; ++i)
			{
				if (!segmentToCopyReferencesFrom[i].IsInlineTag)
					continue;

				InlineTag itag = segmentToCopyReferencesFrom.GetInlineTagAtPos(i);
				foreach (AttrValPair ref_p in itag.Attributes)
				{
					if (!ref_p.IsSeparateRowTranslatable)
						continue;

					// Source references are queued per tag name plus attribute name. Each match in
					// the adjusted segment takes the oldest one, so values are paired in document
					// order.
					string key = itag.Name + ":" + ref_p.Name;
					if (!usableAttValPairs.ContainsKey(key))
						usableAttValPairs.Add(key, new List<AttrValPair>());
					usableAttValPairs[key].Add(ref_p);
				}
			}

			List<InlineTag> newTags = new List<InlineTag>();
			List<CharIndex> posToReplace = new List<CharIndex>();

			for (CharIndex i = CharIndex.Zero; i < segmentToAdjust.Text.Length; ++i)
			{
				if (!segmentToAdjust[i].IsInlineTag)
					continue;

				InlineTag itag = segmentToAdjust.GetInlineTagAtPos(i);
				if (!itag.Attributes.Any(a => a.IsSeparateRowTranslatable))
					continue;

				List<AttrValPair> pairsForNew = new List<AttrValPair>();
				foreach (AttrValPair p in itag.Attributes)
				{
					if (!p.IsSeparateRowTranslatable)
					{
						pairsForNew.Add(p);
						continue;
					}

					string key = itag.Name + ":" + p.Name;
					// A translatable attribute with no reference left is dropped from the new tag,
					// not kept with its old value.
					if (usableAttValPairs.ContainsKey(key))
					{
						pairsForNew.Add(usableAttValPairs[key][0]);
						usableAttValPairs[key].RemoveAt(0);
						if (usableAttValPairs[key].Count == 0)
							usableAttValPairs.Remove(key);
					}
				}

				newTags.Add(new InlineTag(itag.TagType, itag.Name, pairsForNew.ToArray()));
				posToReplace.Add(i);
			}

			return SegmentBuilder.ReplaceInlineTags(segmentToAdjust, posToReplace, newTags);
		}

		public static Segment AdjustNumberOfFinalStructuralTags(this Segment s, int requiredNumOfFinalStructuralTags)
		{
			SegmentBuilder sb = new SegmentBuilder();
			sb.AppendSegment(s);

			// Add segparts before checking for existing ones -- there may be deleted parts at the end
			int partsToAddCount = requiredNumOfFinalStructuralTags - s.FinalView.NumberOfStructuralTags;
			for (int i = 0; i < partsToAddCount; ++i)
				sb.AppendStructuralTag(null);

			// Remove extra segparts, skipping deleted segparts at the end
			int partsToDelete = Math.Max(s.FinalView.NumberOfStructuralTags - requiredNumOfFinalStructuralTags, 0);

			bool[] deleted = ChangeTrackData.BuildBoolArrayFromRanges(s.Text.Length, s.Deletions);
			// Removal walks from the end and skips structural tags inside deletions, so the
			// trailing live tags go first. Index 0 is never removed. The deleted array is built
			// from the original length; that is enough here, because elements are only appended
			// when nothing is to be removed.
			for (int i = sb.Length - 1; i > 0 && partsToDelete > 0; i--)
			{
				if (sb.GetElementAt(i).IsStructuralTag && !deleted[i])
				{
					sb.RemoveAt(i);
					--partsToDelete;
				}
			}

			// This throws if there are not enough non-deleted structural tags after index 0 to
			// remove.
			if (partsToDelete != 0)
				throw new Exception("Setting the correct number of segmentparts failed.");

			return sb.ToSegment();
		}
		#endregion

		#region TranslationRow extensions
		public static TranslationRowImpl GetJoinedRows(this ReadOnlyRowCollection rows, int start, int len)
		{
			// A + B + C => A B C

			int[] rowStartInJoinedSrcSeg = new int[len], rowStartInJoinedTrgSeg = new int[len];

			SegmentBuilder joinedSrcSB = new SegmentBuilder(),
						   joinedTrgSB = new SegmentBuilder();

			// If every target in the group is empty and has no tags, the target side is not joined
			// and the joined target stays empty, so whitespace is not added to it either.
			bool emptyTargetSide = Enumerable.Range(start, len)
										   .All(ix => rows[ix].Target.FinalView.IsEmptyText &&
													  rows[ix].Target.FinalITags.Length == 0);

			for (int ix = start; ix < start + len; ix++)
			{
				rowStartInJoinedSrcSeg[ix - start] = joinedSrcSB.Length;
				rowStartInJoinedTrgSeg[ix - start] = joinedTrgSB.Length;

				// The first row's leading whitespace and the last row's trailing whitespace are
				// not in the joined text. They live in the new RowMeta instead, while inner row
				// boundaries get their whitespace back in the text.
				FormattedString spaces1 = (ix == start ? FormattedString.Empty : rows[ix].Meta.StartingWhitespaces);
				bool lastInGroup = (ix == start + len - 1);
				FormattedString spaces2 = (lastInGroup ? FormattedString.Empty : rows[ix].Meta.EndingWhitespaces);

				// An extra structural division is allowed only when the label numbering goes up
				// between neighbouring rows.
				bool allowExtraDiv = (lastInGroup ? false : rows[ix].Meta.LastStructuralTagLabel < rows[ix + 1].Meta.FirstStructuralTagLabel);

				joinedSrcSB.Append(spaces1, rows[ix].Source, spaces2, allowExtraDiv);
				if (!emptyTargetSide)
				{
					joinedTrgSB.Append(spaces1, rows[ix].Target, spaces2, allowExtraDiv);
				}
			}

			Segment joinedSrcSegment = joinedSrcSB.ToSegment(),
					joinedTrgSegment = joinedTrgSB.ToSegment();

			// Adding metadata:

			bool otherRowsNotHavingPosition = Enumerable.Range(start + 1, len - 1).All(otherRow => rows[otherRow].Meta.StructuralPosition == rows[start].Meta.StructuralPosition);

			RowMeta m = new RowMeta(Guid.NewGuid(), rows[start].Meta.ContextId, otherRowsNotHavingPosition ? rows[start].Meta.StructuralPosition : null, rows[start].Meta.StartingWhitespaces, rows[start + len - 1].Meta.EndingWhitespaces, rows[start].Meta.FirstStructuralTagLabel, rows[start + len - 1].Meta.LastStructuralTagLabel);
			// Decoration of the joined row:

			RowDecorationImpl d = new RowDecorationImpl();
			d.Locked = rows[start].Decoration.Locked;
			d.MaxLengthChars = rows[start].Decoration.MaxLengthChars;

			// Only the outer edges keep their join restrictions: the first row's JoinPrevious
			// reasons and the last row's JoinNext reasons.
			foreach (NoSplitJoinReason njr in rows[start].Decoration.NoSplitJoinReasons.Where(nsj => nsj.Type == NoSplitJoinReason.Kind.JoinPrevious))
			{
				d.AddNoSplitJoinReason(njr);
			}

			foreach (NoSplitJoinReason njr in rows[start + len - 1].Decoration.NoSplitJoinReasons.Where(nsj => nsj.Type == NoSplitJoinReason.Kind.JoinNext))
			{
				d.AddNoSplitJoinReason(njr);
			}

			// The joined row takes the least advanced state of its rows. Two rows at 2000 and 0
			// give 0.
			d.TranslationState = Enumerable.Range(start, len).Select(ix => rows[ix].Decoration.TranslationState).Min(); // confirmation rules

			d.Dirty = true;

			// Compute SourceWordCount and SourceCharCount
			int sourceWordCount;
			int sourceCharCount;
			// The word counts are recounted on the joined source, not added up, because the words
			// at the row boundaries may merge.
			WordCounter.CountSegmentWordsAndCharsForDocumentSize(joinedSrcSegment, out sourceWordCount, out sourceCharCount);
			d.SourceWordCount = sourceWordCount;
			d.SourceCharCount = sourceCharCount;

			// recompute comment positions, etc.
			HashSet<Guid> handled = new HashSet<Guid>(); // handle comments and ins/delrow in order of rows; but one of them can occur in two sect rows -> skip
			// Each comment's ranges are shifted by where its row starts in the joined segments. A
			// comment found in several rows is handled only the first time it appears.
			for (int ix = 0; ix < len; ix++)
			{
				RowDecoration otherD = rows[start + ix].Decoration;
				foreach (Comment c in otherD.Comments)
				{
					if (handled.Contains(c.CommentID))
					{
						continue;
					}

					getRepositionedRanges(joinedSrcSegment, rowStartInJoinedSrcSeg[ix], d, otherD, c, true);
					getRepositionedRanges(joinedTrgSegment, rowStartInJoinedTrgSeg[ix], d, otherD, c, false);

					handled.Add(c.CommentID);

					d.AddComment(c);
				}
			}

			// User commit info:

			foreach (var g in
				Enumerable.Range(start, len)
						  .SelectMany(i => rows[i].Decoration.CommitInfo)
						  .GroupBy(ci => ci.Role))
			{
				// Editing times are added up per role. Author and timestamp are dropped, so the
				// joined row keeps only the total time per role.
				int editingTime = g.Sum(ci => ci.EditingTime);
				d.SetUserCommitInfo(new UserConfirmInfo(g.First().Role, null, null, 0, editingTime));
			}

			// copy version info.
			((IRowDecorationVersionEdit)d)
				.CopyVersionInfoFromPreviousRowDecoration((rows[start].Decoration as RowDecorationImpl));

			// create resulting row:
			TranslationRowImpl match = new TranslationRowImpl(joinedSrcSegment, joinedTrgSegment, m, d);
			return match;
		}

		private static void getRepositionedRanges(Segment seg, int offset, RowDecorationImpl decor, RowDecoration oldRowDecor, Comment c, bool isSrcSide)
		{
			List<RentaZo.CoreStructures.RowDecorations.SegmentRange> shifted =
						oldRowDecor.GetSegmentRangesForObject(isSrcSide, c.CommentID);

			List<RentaZo.CoreStructures.RowDecorations.SegmentRange> res = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>();
			foreach (RentaZo.CoreStructures.RowDecorations.SegmentRange r in shifted)
			{
				// The range length is kept and only the start is moved, so ranges are assumed to
				// stay inside their own row's part of the joined segment.
				var newR = new RentaZo.CoreStructures.RowDecorations.SegmentRange(c.CommentID, CharRange.CreateFromStartLength(r.Range.Start + offset, r.Range.Length), seg);
				res.Add(newR);
			}

			if (res.Count > 0)
			{
				decor.AddOrReplaceSegmentRangeOfOneOwner(isSrcSide, res);
			}
		}

		/// <summary>
		/// Converts the final position to a change-tracked position, and moves it to the right
		/// past any structural tags it is on.
		/// </summary>
		public static int CorrectSplitPosition(this Segment seg, int splitPos)
		{
			CharIndex ctSplitPos = seg.FinalPos2ChangeTrackedPos(splitPos, PositionSelectionPolicy.Smallest);
			return seg.CorrectSplitPosition(ctSplitPos).Value;
		}

		/// <summary>
		/// Returns the position if it isn't on a structural tag. If it is, moves it to the right
		/// until there is no structural tag.
		/// </summary>
		public static CharIndex CorrectSplitPosition(this Segment seg, CharIndex splitPos)
		{
			SegmentText ctSegText = seg.ChangeTrackedText;
			int pos;
			// At or past the text end the loop does not run, and the position comes back as given.
			for (pos = splitPos.Value; pos < ctSegText.Length; pos++)
			{
				CharIndex posIndex = (CharIndex)pos;
				if (!ctSegText[posIndex].IsStructuralTag)
				{
					break;
				}
			}

			return (CharIndex)pos;
		}

		/// <summary>
		/// Splits the segment at a given split position of the final text.
		/// The position is converted to a change-tracked position; empty
		/// parts are not allowed. If the position is invalid, null is returned.
		/// </summary>
		public static SegmentSplitResult SplitSegment(this Segment seg, int splitPos, bool allowEmptySourceSegments = false)
		{
			CharIndex ctSplitPos = seg.FinalPos2ChangeTrackedPos(splitPos, PositionSelectionPolicy.Smallest);
			// allowEmptySourceSegments is ignored here: empty parts are always refused.
			return SplitSegment(seg, ctSplitPos, false);
		}

		/// <summary>
		/// Splits the segment at a given change-tracked split position.
		/// The split position must be between 0 and the length of the segment;
		/// unless empty parts are allowed, it must not be 0 or the length either.
		/// Otherwise, null is returned.
		///
		/// Whitespaces around the split position are separated from the two parts.
		/// </summary>
		public static SegmentSplitResult SplitSegment(this Segment seg, CharIndex ctSplitPos, bool allowEmptySegments = false)
		{
			int splitPos = ctSplitPos.Value;
			// seg.Length is used for the bounds here, while the copy loops below use
			// seg.Text.Length.
			if (splitPos < 0 || splitPos > seg.Length ||
				(!allowEmptySegments && (splitPos == 0 || splitPos == seg.Length)))
			{
				return null;
			}

			bool leftLastAdditionalTagRemoved = false;

			SegmentBuilder sb1 = new SegmentBuilder();
			SegmentBuilder sb2 = new SegmentBuilder();

			var changeTrackInfo = SegmentBuilder.CreateTrackInfoArrayForSegment(seg, CharIndex.Zero, seg.Length);
			int leftNumOfSegParts = 0;

			SegmentBuilder wsHead = new SegmentBuilder();
			SegmentBuilder wsTail = new SegmentBuilder();
			// Whitespace and bidirectional directive characters just left of the split are
			// collected into wsHead, keeping their change-tracking, and left out of part 1.
			for (int i = splitPos - 1; i >= 0; i--)
			{
				FormattedChar c = seg[(CharIndex)i];
				SegmentBuilder.ChangeTrackInfo ctInfo = changeTrackInfo[i];
				if (CharType.IsBidirectionalDirectiveChar(c.CharValue) ||
					CharType.IsWhiteSpace(c.CharValue))
				{
					wsHead.InsertFormattedChar(0, c, ctInfo);
				}
				else
				{
					break;
				}
			}

			for (int i = 0; i < splitPos - wsHead.Length; ++i)
			{
				CharIndex ctPos = (CharIndex)i;
				FormattedChar c = seg[ctPos];
				SegmentBuilder.ChangeTrackInfo ctInfo = changeTrackInfo[i];
				if (c.IsInlineTag)
				{
					sb1.AppendInlineTag(seg.GetInlineTagAtPos(ctPos), c.Flags, ctInfo);
				}
				else
				{
					sb1.AppendFormattedChar(c, ctInfo);
				}

				if (c.IsStructuralTag)
				{
					++leftNumOfSegParts;
				}
			}

			// A structural tag at the end of part 1 is dropped and counted by the flag. The
			// whitespace before it moves to wsTail, so part 2's leading whitespace takes it over.
			// When part 1 is empty, there is no trailing element to check.
			if (sb1.Length > 0 && sb1.GetElementAt(sb1.Length - 1).IsStructuralTag)
			{
				sb1.RemoveAt(sb1.Length - 1);
				leftLastAdditionalTagRemoved = true;
				wsTail.AppendFormattedString(wsHead.ToSegment().FinalText);
				wsHead = new SegmentBuilder();
			}

			bool movedAllWhiteSpaces = true;
			for (int i = splitPos; i < seg.Text.Length; ++i)
			{
				CharIndex ctPos = (CharIndex)i;
				FormattedChar c = seg[ctPos];
				SegmentBuilder.ChangeTrackInfo ctInfo = changeTrackInfo[i];
				// Only the whitespace right after the split goes to wsTail. Once a non-whitespace
				// element appears, all later whitespace stays in part 2.
				if (movedAllWhiteSpaces && (CharType.IsBidirectionalDirectiveChar(c.CharValue) ||
					CharType.IsWhiteSpace(c.CharValue)))
				{
					wsTail.AppendFormattedChar(c, ctInfo);
					continue;
				}

				movedAllWhiteSpaces = false;

				if (c.IsInlineTag)
				{
					sb2.AppendInlineTag(seg.GetInlineTagAtPos(ctPos), c.Flags, ctInfo);
				}
				else
				{
					sb2.AppendFormattedChar(c, ctInfo);
				}
			}

			// This checks that every element ended up in exactly one of the pieces or was the one
			// dropped structural tag.
			if (wsHead.Length + wsTail.Length + sb1.Length + sb2.Length + (leftLastAdditionalTagRemoved ? 1 : 0) != seg.Text.Length)
			{
				throw new Exception("Data was lost during split.");
			}

			var ret = new SegmentSplitResult(leftNumOfSegParts, leftLastAdditionalTagRemoved, wsHead.ToSegment().Text, wsTail.ToSegment().Text, sb1.ToSegment(), sb2.ToSegment());

			return ret;
		}

		/// <summary>
		/// Splits the segments and the associated decoration information at given
		/// split positions. The split positions must be between 0 exclusive and
		/// the length of the segments. Otherwise, an ArgumentOutOfRangeException
		/// is thrown.
		///
		/// Decorations are not copied to the split part; their array in the returned
		/// split parts is empty.
		///
		/// Section/table/comment ranges etc. are fixed according to the split.
		/// Comment headers that are actually at the split position are moved to
		/// the beginning of the second part of the splitting.
		/// </summary>
		public static TranslationRowImpl[] GetSplitRows(this TranslationRowImpl row, CharIndex sourceSplitPos, CharIndex targetSplitPos, bool allowEmptySourceSegments = false)
		{
			Segment targetSegment = row.Target;

			if (!row.Decoration.SplitAllowed)
			{
				throw new InvalidOperationException("Splitting segment is not allowed.");
			}

			if (sourceSplitPos.Value < 0 || sourceSplitPos.Value > row.Source.Text.Length ||
				(!allowEmptySourceSegments && (sourceSplitPos.Value == 0 || sourceSplitPos.Value == row.Source.Text.Length)))
			{
				throw new ArgumentOutOfRangeException("sourceSplitPos");
			}

			if (targetSplitPos.Value < 0 || targetSplitPos.Value > targetSegment.Text.Length)
			{
				throw new ArgumentOutOfRangeException("targetSplitPos");
			}

			SegmentSplitResult sourceSplitRes = SplitSegment(row.Source, sourceSplitPos, allowEmptySourceSegments);


			// Meta

			int rowLastStructTag = row.Meta.FirstStructuralTagLabel + sourceSplitRes.NumOfStructuralTags1;
			// A dropped trailing structural tag is counted in part 1's tag count. Its label
			// therefore goes to the second row's first label, not the first row's last.
			int newRow1LastStructTag = rowLastStructTag;
			if (sourceSplitRes.LastCharIsStructTag)
			{
				--newRow1LastStructTag; // so segparts will not be copied to the right locked half
			}

			RowMeta newRow1Meta = new RowMeta(Guid.NewGuid(),
											  row.Meta.ContextId,
											  row.Meta.StructuralPosition,
											  row.Meta.StartingWhitespaces,
											  sourceSplitRes.EndingWS1,
											  row.Meta.FirstStructuralTagLabel,
											  newRow1LastStructTag);

			RowMeta newRow2Meta = new RowMeta(Guid.NewGuid(),
											  row.Meta.ContextId,
											  row.Meta.StructuralPosition,
											  sourceSplitRes.StartingWS2,
											  row.Meta.EndingWhitespaces,
											  rowLastStructTag,
											  row.Meta.LastStructuralTagLabel);

			RowDecorationImpl row1Decorations = new RowDecorationImpl();

			row1Decorations.Locked = row.Decoration.Locked;
			row1Decorations.MaxLengthChars = row.Decoration.MaxLengthChars;

			foreach (NoSplitJoinReason njr in row.Decoration.NoSplitJoinReasons.Where(nsj => nsj.Type == NoSplitJoinReason.Kind.JoinPrevious))
			{
				row1Decorations.AddNoSplitJoinReason(njr);
			}

			// The first half keeps state 0 only if the target was empty and the row was at state
			// 0; otherwise it gets 2000. The second half always starts at 0.
			row1Decorations.TranslationState = targetSegment.IsEmpty && (row.Decoration.TranslationState == 0) ? (ushort)0 : (ushort)2000;

			row1Decorations.Dirty = true;

			int row1wc, row1cc;
			WordCounter.CountSegmentWordsAndCharsForDocumentSize(sourceSplitRes.Part1, out row1wc, out row1cc);
			row1Decorations.SourceWordCount = row1wc;
			row1Decorations.SourceCharCount = row1cc;

			((IRowDecorationVersionEdit)row1Decorations)
				.CopyVersionInfoFromPreviousRowDecoration(row.Decoration as RowDecorationImpl);


			RowDecorationImpl row2Decorations = new RowDecorationImpl();

			row2Decorations.Locked = row.Decoration.Locked;
			row2Decorations.MaxLengthChars = row.Decoration.MaxLengthChars;

			foreach (NoSplitJoinReason njr in row.Decoration.NoSplitJoinReasons.Where(nsj => nsj.Type == NoSplitJoinReason.Kind.JoinNext))
			{
				row2Decorations.AddNoSplitJoinReason(njr);
			}

			row2Decorations.TranslationState = 0;
			row2Decorations.Dirty = true;

			int row2wc, row2cc;
			WordCounter.CountSegmentWordsAndCharsForDocumentSize(sourceSplitRes.Part2, out row2wc, out row2cc);
			row2Decorations.SourceWordCount = row2wc;
			row2Decorations.SourceCharCount = row2cc;

			// Both halves get the full editing time of each role, so the total is counted twice
			// and not divided.
			foreach (UserConfirmInfo ci in row.Decoration.CommitInfo.Where(ci => ci.EditingTime > 0))
			{
				row1Decorations.SetUserCommitInfo(new UserConfirmInfo(ci.Role, null, null, 0, ci.EditingTime));
				row2Decorations.SetUserCommitInfo(new UserConfirmInfo(ci.Role, null, null, 0, ci.EditingTime));
			}

			Segment targetSegment1, targetSegment2;

			if (targetSplitPos.Value == targetSegment.Text.Length)
			{
				// When the target is split at its end and the source part 1 lost a trailing
				// structural tag, the target drops its matching last structural tag. This keeps
				// the tag counts of both halves equal.
				if (sourceSplitRes.LastCharIsStructTag && row.Target.FinalText.Length > 0 && row.Target.FinalText[row.Target.FinalText.Length - 1].IsStructuralTag)
				{
					SegmentBuilder temp = new SegmentBuilder();
					temp.AppendSegment(row.Target);
					targetSegment1 = temp.ToSegment(0, targetSegment.Text.Length - 1);
				}
				else
				{
					targetSegment1 = targetSegment;
				}

				targetSegment2 = Segment.Empty;
			}
			else if (targetSplitPos.Value == 0)
			{
				targetSegment1 = Segment.Empty;
				targetSegment2 = targetSegment;
			}
			else
			{
				// The target split never allows empty parts; 0 and the full length are handled
				// above.
				SegmentSplitResult targetSplitRes = SplitSegment(targetSegment, targetSplitPos, false);
				targetSegment1 = targetSplitRes.Part1;
				targetSegment2 = targetSplitRes.Part2;
			}


			// Comments

			Segment sourceSegment1 = sourceSplitRes.Part1;
			Segment sourceSegment2 = sourceSplitRes.Part2;

			handleCommentSplitting(row,
				sourceSplitPos, sourceSegment1, sourceSegment2, row1Decorations,
				targetSplitPos, targetSegment1, targetSegment2, row2Decorations);

			// Result

			var row1 = new TranslationRowImpl(sourceSegment1, targetSegment1, newRow1Meta, row1Decorations);
			var row2 = new TranslationRowImpl(sourceSegment2, targetSegment2, newRow2Meta, row2Decorations);

			return new[] { row1, row2 };
		}

		private static void handleCommentSplitting(TranslationRowImpl row,
			CharIndex sourceSplitPos, Segment src1, Segment src2, RowDecorationImpl d1,
			CharIndex targetSplitPos, Segment trg1, Segment trg2, RowDecorationImpl d2)
		{
			foreach (Comment c in row.Decoration.Comments)
			{
				// We assume charranges are either on src or trg
				bool handled = handleCommentsOnOneSide(row.Decoration, sourceSplitPos, d1, d2, src1, src2, c, true);
				if (!handled)
				{
					handled = handleCommentsOnOneSide(row.Decoration, targetSplitPos, d1, d2, trg1, trg2, c, false);
				}

				// A comment with no ranges on either side is copied to both rows.
				if (!handled)
				{
					d1.AddComment(c);
					d2.AddComment(c);
				}
			}
		}

		private static bool handleCommentsOnOneSide(RowDecoration origDecor, CharIndex splitPos,
			RowDecorationImpl resultDecor1, RowDecorationImpl resultDecor2, Segment resultSeg1, Segment resultSeg2,Comment c,
			bool isSourceSide)
		{
			List<RentaZo.CoreStructures.RowDecorations.SegmentRange> rRngs =
				origDecor.GetSegmentRangesForObject(isSourceSide, c.CommentID);

			if (rRngs == null || rRngs.Count == 0)
			{
				return false;
			}

			var rngs1 = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>();
			var rngs2 = new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>();

			foreach (RentaZo.CoreStructures.RowDecorations.SegmentRange r in rRngs)
			{
				// Part 1 uses offset 0 and part 2 uses the split position. The split whitespace is
				// not subtracted, so a range may sit a few characters off in part 2.
				RentaZo.CoreStructures.RowDecorations.SegmentRange part1 = getPartOfRangeInResultPart(r, CharIndex.Zero, resultSeg1, c);
				if (part1 != null)
				{
					rngs1.Add(part1);
				}

				RentaZo.CoreStructures.RowDecorations.SegmentRange part2 = getPartOfRangeInResultPart(r, splitPos, resultSeg2, c);
				if (part2 != null)
				{
					rngs2.Add(part2);
				}
			}

			if (rngs1.Count > 0)
			{
				resultDecor1.AddOrReplaceSegmentRangeOfOneOwner(isSourceSide, rngs1);
				resultDecor1.AddComment(c);
			}

			if (rngs2.Count > 0)
			{
				resultDecor2.AddOrReplaceSegmentRangeOfOneOwner(isSourceSide, rngs2);
				resultDecor2.AddComment(c);
			}

			return true;
		}

		private static RentaZo.CoreStructures.RowDecorations.SegmentRange getPartOfRangeInResultPart(RentaZo.CoreStructures.RowDecorations.SegmentRange r, CharIndex offset, Segment resultPart, Comment c)
		{
			if (r.Range.End <= offset)
			{
				return null;
			}

			// A range starting exactly at part 1's end still goes on, and gets a zero length
			// below, so it is dropped.
			if (r.Range.Start.Value > resultPart.FinalText.Length + offset.Value)
			{
				return null;
			}

			int partInRStart = Math.Max(r.Range.Start.Value - offset.Value, 0);
			int inRStart = Math.Max(offset.Value - r.Range.Start.Value, 0);

			// The portion is clipped to the part's own length. For example, a range [3,8) split at
			// 5 gives [3,5) in part 1 and [0,3) in part 2.
			int portionLen = Math.Min(r.Range.Length - inRStart, resultPart.Length - partInRStart);
			if (portionLen == 0)
			{
				return null;
			}

			return new RentaZo.CoreStructures.RowDecorations.SegmentRange(c.CommentID,
																 CharRange.CreateFromStartLength(
																	  new CharIndex(partInRStart),
																	  portionLen),
																	  resultPart);
		}
		#endregion
	}
}
