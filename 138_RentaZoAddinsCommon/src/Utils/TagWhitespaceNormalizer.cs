/*
 * Adjusts the whitespace around inline tags in a target segment according to the source segment
 * and both languages, producing a new Segment with every edit. A CCJK source with a non-CCJK
 * target is returned untouched. When both languages are CCJK or both are not, each source tag is
 * paired with its target occurrence, and the target's whitespace before and after the tag is made
 * to match the source's count. For a non-CCJK source and CCJK target, only the target is walked,
 * removing spaces next to characters with code 256 or above and adding them next to lower ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Languages;

namespace RentaZo.Addins.Common.Utils
{
    public class TagWhitespaceNormalizer
    {
        /// <summary>
        /// Selects the neighbour that InsertSingleWS copies formatting from.
        /// </summary>
        private enum Position
        {
            Before = -1,
            After = 1
        }

        /// <summary>
        /// A tag occurrence with its character index and the whitespace and punctuation found
        /// around it; GetTagExtensionBeforTag and GetTagExtensionAfterTag fill the counts and only
        /// ever set the flags to true.
        /// </summary>
        public class InlineTagExt
        {
            internal static readonly char[] SeparationalPunctuations = new[] { '.', ',', '!', '?', ':', ';' };
            public int Position;
            public InlineTag Tag;
            public int NrOfWsBeforeTag;
            public int NrOfWsAfterTag;
            public bool IsPunctuationAfterTag;
            public bool IsSeparationalPunctuationAfterTag;

            public InlineTagExt(int position, InlineTag tag)
            {
                Position = position;
                Tag = tag;
            }
        }

        public static Segment NormalizeWhitespaceAroundTags(
            Segment source, Segment target, string srcLangCode, string trgLangCode)
        {
			if (LanguageData.IsCCJK(srcLangCode) && !LanguageData.IsCCJK(trgLangCode))
            {
                return target;
            }

			List<Tuple<TagWhitespaceNormalizer.InlineTagExt, TagWhitespaceNormalizer.InlineTagExt>> tagsPairs = BuildTagPairs(source, target);
			if (LanguageData.IsCCJK(srcLangCode) && LanguageData.IsCCJK(trgLangCode) || !LanguageData.IsCCJK(srcLangCode) && !LanguageData.IsCCJK(trgLangCode))
            {
				return NormalizationBetweenMatchingCCJKProps(source, target, tagsPairs);
            }
			return NonCCJKtoCCJKNormalization(target, tagsPairs);
        }

		/// <summary>
		/// Pairs each source tag occurrence, in source order, with the target occurrence of the
		/// same tag that has the same occurrence number, or with null when the target has fewer.
		/// Example: tag A at source positions 2 and 9 and only at target position 5 gives the pairs
		/// (2, 5) and (9, null).
		/// </summary>
		private static List<Tuple<TagWhitespaceNormalizer.InlineTagExt, TagWhitespaceNormalizer.InlineTagExt>> BuildTagPairs(Segment source, Segment target)
		{
			var pairs = new List<Tuple<TagWhitespaceNormalizer.InlineTagExt, TagWhitespaceNormalizer.InlineTagExt>>();
			var sourceLastIdx = new Dictionary<InlineTag, int>();
			Dictionary<InlineTag, List<InlineTagExt>> allTargetInlineTags = GetAllExtInlineTagsFromSegment(target);
			for (int i = 0; i < source.Length; i++)
			{
				if (source.Text[i].IsInlineTag)
				{
					InlineTag inlineTag = source.GetInlineTagAtPos(i);
					if (sourceLastIdx.ContainsKey(inlineTag))
					{
						sourceLastIdx[inlineTag]++;
					}
					else
					{
						sourceLastIdx.Add(inlineTag, 1);
					}
					InlineTagExt trgTagExt = GetTargetPartnerForSourceTag(allTargetInlineTags, inlineTag, sourceLastIdx[inlineTag]);
					pairs.Add(new Tuple<InlineTagExt, InlineTagExt>(new InlineTagExt(i, inlineTag), trgTagExt));
				}
			}
			return pairs;
		}

		private static Segment NormalizationBetweenMatchingCCJKProps(
			Segment source, Segment target, List<Tuple<InlineTagExt, InlineTagExt>> tagsPairs)
		{
			int positionAdjustment = 0;
			// Pairs without a partner are dropped, and the rest are handled in ascending target
			// position, so every edit lies before the next tag. positionAdjustment, the net count
			// of characters inserted minus removed so far, then maps the first-found target
			// positions into the edited segment; if the first tag gains two spaces, a tag found at
			// 10 is handled at 12. The source is never edited, so its positions need no shift.
			tagsPairs = tagsPairs.FindAll(t => t.Item2 != null).OrderBy(t => t.Item2.Position).ToList();
			foreach (Tuple<InlineTagExt, InlineTagExt> tagPair in tagsPairs)
			{
				var sourceTag = tagPair.Item1;
				var targetTag = tagPair.Item2;

				if (sourceTag == null || targetTag == null)
				{
					continue;
				}

				// Shift position by the changes made so far
				targetTag.Position += positionAdjustment;

				// Count whitespaces before/after tag
				sourceTag = GetTagExtensionAfterTag(source, sourceTag.Position, sourceTag);
				sourceTag = GetTagExtensionBeforTag(source, sourceTag.Position, sourceTag);
				targetTag = GetTagExtensionAfterTag(target, targetTag.Position, targetTag);
				targetTag = GetTagExtensionBeforTag(target, targetTag.Position, targetTag);

				// Normalize whitespaces for tags
				target = NormalizeTargetTagSurroundingWhitespaces(
							source, sourceTag, target, targetTag, ref positionAdjustment);
			}
			return target;
		}

		/// <summary>
		/// Runs three steps in order. First, a separational punctuation mark found after the tag's
		/// trailing whitespace is pulled up to directly after the tag: "&lt;t&gt;  ." becomes
		/// "&lt;t&gt;.  ", which keeps the length, so positionMove is untouched. Then the
		/// whitespace before and after the tag is aligned with the source. Last, a space is made to
		/// follow a separational mark.
		/// </summary>
		private static Segment NormalizeTargetTagSurroundingWhitespaces(
			Segment source, InlineTagExt sourceTag, Segment target, InlineTagExt targetTag, ref int positionMove)
		{
			// are there whitespaces between tag and sep punct?
			if (!targetTag.IsPunctuationAfterTag)
			{
				if (targetTag.NrOfWsAfterTag > 0 && targetTag.Position + targetTag.NrOfWsAfterTag + 1 < target.Length)
				{
					char nextChar = target[targetTag.Position + targetTag.NrOfWsAfterTag + 1].CharValue;
					// move sep punct directly after tag
					if (InlineTagExt.SeparationalPunctuations.Contains(nextChar))
					{
						var c = target[targetTag.Position + targetTag.NrOfWsAfterTag + 1];
						target = RemoveCharAtPosFromSegment(target, targetTag.Position + targetTag.NrOfWsAfterTag + 1);
						target = InsertCharactersAtPosToSegment(target, new List<FormattedChar> { c }, targetTag.Position + 1);
						targetTag = GetTagExtensionAfterTag(target, targetTag.Position, targetTag);
					}
				}
			}

			// A tag is at the start when it is the first character, and at the end when it is the
			// last, or the second to last with punctuation after it. Nothing is aligned when one
			// side's tag is at the start and the other's at the end, and each side of the tag is
			// aligned only when neither tag sits on that edge.
			bool sourceHasEmptyStartIndex = sourceTag.Position == 0;
			bool sourceHasEmptyEndIndex = sourceTag.Position == source.Length - 1 ||
				(sourceTag.Position == source.Length - 2 && sourceTag.IsPunctuationAfterTag);
			bool targetHasEmptyStartIndex = targetTag.Position == 0;
			bool targetHasEmptyEndIndex = targetTag.Position == target.Length - 1 ||
				(targetTag.Position == target.Length - 2 && targetTag.IsPunctuationAfterTag);

			// do not normalize if start/end are empty
			if (!(sourceHasEmptyStartIndex && targetHasEmptyEndIndex) && !(targetHasEmptyStartIndex && sourceHasEmptyEndIndex))
			{
				// whitespaces before
				if (!sourceHasEmptyStartIndex && !targetHasEmptyStartIndex)
				{
					target = NormalizeTargetTagStartingWhitespaces(source, sourceTag, target, targetTag, ref positionMove);
				}

				// whitespaces after
				if (!sourceHasEmptyEndIndex && !targetHasEmptyEndIndex)
				{
					target = NormalizeTargetTagEndingWhitespaces(source, sourceTag, target, targetTag, ref positionMove);
				}
			}

			// add ws after sep punct if none follows it
			if (targetTag.IsSeparationalPunctuationAfterTag && !targetHasEmptyEndIndex)
			{
				// The whitespace after the tag is recounted because the steps above may have
				// changed it; the space goes at Position + 2, just past the tag and its
				// punctuation mark.
				targetTag = GetTagExtensionAfterTag(target, targetTag.Position, targetTag);

				if (targetTag.NrOfWsAfterTag == 0)
				{
					target = InsertSingleWS(target, targetTag.Position + 2, Position.After);
					positionMove++;
				}
			}
			return target;
		}

		/// <summary>
		/// Extra source whitespace is inserted directly in front of the target tag, moving the tag
		/// right, and surplus target whitespace is removed from just before it, moving it left.
		/// Both update targetTag.Position so the later steps use the tag's new index. Example: with
		/// 3 source spaces and 1 target space, the last 2 source spaces are copied and a tag at 7
		/// moves to 9.
		/// </summary>
		private static Segment NormalizeTargetTagStartingWhitespaces(
			Segment source, InlineTagExt sourceTag, Segment target, InlineTagExt targetTag, ref int positionMove)
		{
			if (sourceTag.NrOfWsBeforeTag != targetTag.NrOfWsBeforeTag)
			{
				if (sourceTag.NrOfWsBeforeTag > targetTag.NrOfWsBeforeTag)
				{
					// insert additional whitespaces
					List<FormattedChar> whiteSpaces = GetSpacesToBeInserted(source, sourceTag, targetTag, true);
					target = InsertCharactersAtPosToSegment(target, whiteSpaces, targetTag.Position);
					positionMove += whiteSpaces.Count;
					targetTag.Position += whiteSpaces.Count;
				}
				else
				{
					// remove whitespaces
					int removeCount = targetTag.NrOfWsBeforeTag - sourceTag.NrOfWsBeforeTag;
					target = RemoveCharactersAtPosFromSegment(target, removeCount, targetTag.Position - 1);
					positionMove -= removeCount;
					targetTag.Position -= removeCount;
				}
			}
			return target;
		}

		/// <summary>
		/// The tag does not move here, so only positionMove changes, and edits start past the
		/// punctuation mark when one follows the tag. Example: a tag at 4 with no punctuation, 3
		/// target spaces and 1 source space gives removeCount 2, removing indices 6 and 5 next to
		/// the tag.
		/// </summary>
		private static Segment NormalizeTargetTagEndingWhitespaces(
			Segment source, InlineTagExt sourceTag, Segment target, InlineTagExt targetTag, ref int positionMove)
		{
			if (sourceTag.NrOfWsAfterTag != targetTag.NrOfWsAfterTag)
			{
				if (sourceTag.NrOfWsAfterTag > targetTag.NrOfWsAfterTag)
				{
					// insert additional whitespaces
					List<FormattedChar> whiteSpaces = GetSpacesToBeInserted(source, sourceTag, targetTag, false);

					target = InsertCharactersAtPosToSegment(target, whiteSpaces,
						targetTag.IsPunctuationAfterTag ? targetTag.Position + 2 : targetTag.Position + 1);
					positionMove += whiteSpaces.Count;
				}
				else
				{
					// remove whitespaces
					int removeCount = targetTag.NrOfWsAfterTag - sourceTag.NrOfWsAfterTag;
					target = RemoveCharactersAtPosFromSegment(target, removeCount,
						targetTag.IsPunctuationAfterTag ? targetTag.Position + 1 + removeCount : targetTag.Position + removeCount);
					positionMove -= removeCount;
				}
			}
			return target;
		}

		/// <summary>
		/// Copies source characters rather than plain spaces, so the whitespace kind and formatting
		/// carry over. The before-side takes the surplus nearest the source tag; without
		/// getSpacesBeforeTag or a before-side surplus, the first surplus characters past the tag
		/// or its punctuation are taken, and with neither the list is empty.
		/// </summary>
		private static List<FormattedChar> GetSpacesToBeInserted(
			Segment source, InlineTagExt sourceTag, InlineTagExt targetTag, bool getSpacesBeforeTag)
		{
			List<FormattedChar> whiteSpaces = new List<FormattedChar>();

			int start = 0;
			int end = 0;
			if (getSpacesBeforeTag && sourceTag.NrOfWsBeforeTag > targetTag.NrOfWsBeforeTag)
			{
				start = sourceTag.Position - sourceTag.NrOfWsBeforeTag + targetTag.NrOfWsBeforeTag;
				end = sourceTag.Position;
			}
			else if (sourceTag.NrOfWsAfterTag > targetTag.NrOfWsAfterTag)
			{
				start = sourceTag.IsPunctuationAfterTag ? sourceTag.Position + 2 : sourceTag.Position + 1;
				end = start + (sourceTag.NrOfWsAfterTag - targetTag.NrOfWsAfterTag);
			}

			for (int i = start; i < end; i++)
			{
				whiteSpaces.Add(source.Text[i]);
			}
			return whiteSpaces;
		}

        /// <summary>
        /// posStepSize restarts at 1 for each index and the helpers change it by every character
        /// inserted or removed before the tag and every space added after it, so i + posStepSize is
        /// the first index past the tag and any space added after it. Example: a tag at 10 with two
        /// spaces removed before it gives step -1, putting the tag at 8 and the loop at 9.
        /// </summary>
        private static Segment NonCCJKtoCCJKNormalization(Segment target, List<Tuple<InlineTagExt, InlineTagExt>> tagsPairs)
        {
            int posStepSize = 1;
            for (int i = 0; i < target.Length; i += posStepSize)
            {
                posStepSize = 1;

                if (target.Text[i].IsInlineTag)
                {
                    var tag = target.GetInlineTagAtPos(i);

                    target = WsNormalizationBeforTagNonCCJKtoCCJK(target, tag, i, ref posStepSize);
                    target = WsNormalizationAfterTagNonCCJKtoCCJK(target, tag, i, ref posStepSize);
                }
            }
            return target;
        }

        /// <summary>
        /// A tag preceded only by whitespace is left alone. Whitespace between the tag and a
        /// character with code 256 or above is all removed, decrementing the step once per
        /// character; with no whitespace and a preceding character below 256, an Open or Empty tag
        /// gets one space in front.
        /// </summary>
        private static Segment WsNormalizationBeforTagNonCCJKtoCCJK(
            Segment segment, InlineTag tag, int tagPosition, ref int positionStepSize)
        {
            if (tagPosition > 0)
            {
                int firstNonWSCharIdx = tagPosition - 1;
                while (firstNonWSCharIdx >= 0 && char.IsWhiteSpace(segment.Text.StoredText[firstNonWSCharIdx]))
                {
                    firstNonWSCharIdx--;
                }
                if (firstNonWSCharIdx < 0)
                {
                    return segment;
                }

                if (tagPosition - firstNonWSCharIdx > 1)
                {
                    // remove WSs
                    if (firstNonWSCharIdx >= 0 && segment.Text.StoredText[firstNonWSCharIdx] >= 256)
                    {
                        for (int i = 1; i < tagPosition - firstNonWSCharIdx; i++)
                        {
                            segment = RemoveCharAtPosFromSegment(segment, firstNonWSCharIdx + 1);
                            positionStepSize--;
                        }
                    }
                }
                else if (segment.Text.StoredText[tagPosition - 1] < 256)
                {
                    if (tag.TagType == InlineTagTypes.Open || tag.TagType == InlineTagTypes.Empty)
                    {
                        // add WS
                        segment = InsertSingleWS(segment, tagPosition, Position.Before);
                        positionStepSize++;
                    }
                }
            }
            return segment;
        }

        /// <summary>
        /// Mirrors the before-side step from the tag's current index; removals after the tag leave
        /// the step unchanged, while a space added after a Close or Empty tag increments it so the
        /// loop skips that space.
        /// </summary>
        private static Segment WsNormalizationAfterTagNonCCJKtoCCJK(
            Segment segment, InlineTag tag, int tagPosition, ref int positionStepSize)
        {
            int tagIdx = tagPosition + positionStepSize - 1;
            if (tagIdx < segment.Length - 1)
            {
                int firstNonWSCharIdx = tagIdx + 1;
                while (firstNonWSCharIdx < segment.Text.Length &&
                    char.IsWhiteSpace(segment.Text.StoredText[firstNonWSCharIdx]))
                {
                    firstNonWSCharIdx = firstNonWSCharIdx + 1;
                }

                if (firstNonWSCharIdx >= segment.Text.Length)
                {
                    return segment;
                }

                if (firstNonWSCharIdx - tagIdx > 1)
                {
                    // remove WSs
                    if (segment.Text.StoredText[firstNonWSCharIdx] >= 256)
                    {
                        for (int i = 1; i < firstNonWSCharIdx - tagIdx; i++)
                        {
                            segment = RemoveCharAtPosFromSegment(segment, tagIdx + 1);
                        }
                    }
                }
                else if (segment.Text.StoredText[tagIdx + 1] < 256)
                {
                    if (tag.TagType == InlineTagTypes.Close || tag.TagType == InlineTagTypes.Empty)
                    {
                        // add WS
                        segment = InsertSingleWS(segment, tagIdx + 1, Position.After);
                        positionStepSize++;
                    }
                }
            }
            return segment;
        }

        /// <summary>
        /// numberOfRepetitions is 1-based, so the first source occurrence takes element 0 of the
        /// position-ordered target list.
        /// </summary>
        private static InlineTagExt GetTargetPartnerForSourceTag(Dictionary<InlineTag, List<InlineTagExt>> targetTags,
            InlineTag tagtype, int numberOfRepetitions)
        {
            if (targetTags.ContainsKey(tagtype) && targetTags[tagtype].Count >= numberOfRepetitions)
            {
                return targetTags[tagtype].ElementAt(numberOfRepetitions - 1);
            }
            return null;
        }

        private static Dictionary<InlineTag, List<InlineTagExt>> GetAllExtInlineTagsFromSegment(Segment segment)
        {
            var inlineTags = new Dictionary<InlineTag, List<InlineTagExt>>();
            for (int i = 0; i < segment.Length; i++)
            {
                if (segment.Text[i].IsInlineTag)
                {
                    InlineTag tag = segment.GetInlineTagAtPos(i);
                    if (!inlineTags.ContainsKey(tag))
                    {
                        inlineTags.Add(tag, new List<InlineTagExt>());
                    }
                    inlineTags[tag].Add(new InlineTagExt(i, tag));
                }
            }
            return inlineTags;
        }

        private static InlineTagExt GetTagExtensionBeforTag(Segment s, int pos, InlineTagExt inlineTagExt)
        {
            int nrOfWs = 0;
            while (pos > 0 && char.IsWhiteSpace(s.Text.StoredText[pos - 1]))
            {
                pos--;
                nrOfWs++;
            }

            inlineTagExt.NrOfWsBeforeTag = nrOfWs;
            return inlineTagExt;
        }

        /// <summary>
        /// At most one punctuation character directly after the tag is stepped over before
        /// whitespace is counted, so "&lt;t&gt;. x" counts one space after the tag.
        /// </summary>
        private static InlineTagExt GetTagExtensionAfterTag(Segment s, int pos, InlineTagExt inlineTagExt)
        {
            // search for punct
            if (pos < s.Length - 1 && char.IsPunctuation(s.Text.StoredText[pos + 1]))
            {
                inlineTagExt.IsPunctuationAfterTag = true;
                inlineTagExt.IsSeparationalPunctuationAfterTag = InlineTagExt.SeparationalPunctuations.Contains(s.Text.StoredText[pos + 1]);
                pos++;
            }

            int nrOfWs = 0;
            while (pos < s.Length - 1 && char.IsWhiteSpace(s.Text.StoredText[pos + 1]))
            {
                pos++;
                nrOfWs++;
            }

            inlineTagExt.NrOfWsAfterTag = nrOfWs;
            return inlineTagExt;
        }

        /// <summary>
        /// Inserts the characters one at a time at consecutive positions, keeping their order and
        /// each one's own formatting flags.
        /// </summary>
        private static Segment InsertCharactersAtPosToSegment(Segment s, List<FormattedChar> whiteSpaces, int pos)
        {
            int currentCharPosition = 0;
            foreach (FormattedChar c in whiteSpaces)
            {
                s = SegmentBuilder.InsertString(s, c.CharValue.ToString(), pos + currentCharPosition,
                    c.IsFmtBold, c.IsFmtItalic, c.IsFmtUnderline, c.IsFmtSub, c.IsFmtSuper);
                currentCharPosition++;
            }
            return s;
        }

        /// <summary>
        /// For Before, formatting comes from the character before pos; for After, it comes from the
        /// character at pos, which will follow the space. With no such neighbour the space gets no
        /// formatting.
        /// </summary>
        private static Segment InsertSingleWS(Segment target, int pos, Position p)
        {
            bool isFmtBold = false;
            bool isFmtItalic = false;
            bool isFmtUnderline = false;
            bool isFmtSuper = false;
            bool isFmtSub = false;
            int neighbourIdx = p == Position.Before ? pos - 1 : pos;
            if (p == Position.Before && pos > 0 || (p == Position.After && target.Length > pos))
            {
                isFmtBold = target.Text[neighbourIdx].IsFmtBold;
                isFmtItalic = target.Text[neighbourIdx].IsFmtItalic;
                isFmtUnderline = target.Text[neighbourIdx].IsFmtUnderline;
                isFmtSuper = target.Text[neighbourIdx].IsFmtSuper;
                isFmtSub = target.Text[neighbourIdx].IsFmtSub;
            }
            target = SegmentBuilder.InsertString(
                target, " ", pos, isFmtBold, isFmtItalic, isFmtUnderline, isFmtSuper, isFmtSub);
            return target;
        }

        /// <summary>
        /// Removes the characters at pos, pos - 1 and so on downward, so each removal leaves the
        /// lower indices still to be removed unchanged; a count of 0 removes nothing.
        /// </summary>
        private static Segment RemoveCharactersAtPosFromSegment(
            Segment segment, int charCountToBeRemoved, int pos)
        {
            for (int i = pos; i > pos - charCountToBeRemoved; i--)
            {
                segment = RemoveCharAtPosFromSegment(segment, i);
            }
            return segment;
        }

        private static Segment RemoveCharAtPosFromSegment(Segment target, int pos)
        {
            var builder = new SegmentBuilder();
            builder.AppendSegment(target);
            builder.RemoveAt(pos);

            return builder.ToSegment();
        }
    }
}
