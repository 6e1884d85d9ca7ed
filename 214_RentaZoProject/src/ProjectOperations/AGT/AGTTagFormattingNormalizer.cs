/*
 * Makes tags take on the formatting of the text around them. A segment without tags, formatting
 * and text all present is returned unchanged. Otherwise it is rebuilt character by character, with
 * tags appended unformatted and then formatted afterwards. A tag right after formatted text takes
 * that text's flags at once. When text resumes after a run of tags, the whole run gets the bitwise
 * OR of the flags before and after it. For example, bold "a", a tag and italic "b" give a
 * bold-italic tag.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.Project.ProjectOperations.AGT
{
    internal static class AGTTagFormattingNormalizer
    {
        public static Segment Normalize(Segment data)
        {
            if (data is null)
                return null;

            // True whenever any of tags, formatting or text is missing.
            bool hasOnlyTextAndInlineTags = !IsTagsAndFormattingAndTextPresent(data);

            if (hasOnlyTextAndInlineTags)
                return data;

            int first = -1;
            int last = -1;

            FormattedChar format = null;
            var builder = new SegmentBuilder();
            for (int i = 0; i < data.FinalView.Length; i++)
            {
                FormattedChar formattedChar = data.FinalView[i];
                int prevLength = builder.Length;

                if (!formattedChar.IsMarker)
                {
                    builder.AppendChar(
                        formattedChar.CharValue,
                        formattedChar.IsFmtBold,
                        formattedChar.IsFmtItalic,
                        formattedChar.IsFmtUnderline,
                        formattedChar.IsFmtSuper,
                        formattedChar.IsFmtSub);
                }
                else if (formattedChar.IsStructuralTag)
                {
                    // Tags are appended with zero formatting; formatting is applied below.
                    builder.AppendStructuralTag(0);
                }
                else if (formattedChar.IsInlineTag)
                {
                    InlineTag tag = data.FinalView.GetInlineTagAtPos(i);
                    builder.AppendInlineTag(tag, 0);
                }

                // Markers that append nothing do not change first, last or format.
                if (prevLength != builder.Length)
                {
                    if (formattedChar.IsMarker) // if tag
                    {
                        // first marks where the current run of tags starts, and last the position
                        // of its latest tag.
                        if (first == -1) // first tag
                        {
                            first = prevLength;
                        }

                        last = prevLength;

                        // set current format
                        if (format != null && format.IsFormatted)
                        {
                            SetFormatting(builder, prevLength, 1, format);
                        }
                    }
                    else // if text
                    {
                        // This is true only for text that directly follows a tag run. The i != 0
                        // guard stops a leading text character, where last is -1 and prevLength is
                        // 0, from matching.
                        if (prevLength == (last + 1) && i != 0)
                        {
                            // set new format for old chars
                            int length = last - first + 1;
                            // With no text before the run, format is null and the run simply takes
                            // this character's flags.
                            SetFormatting(builder, first, length, formattedChar, format ?? formattedChar);

                            first = last = -1;
                        }

                        format = formattedChar;
                    }
                }
            }

            return builder.ToSegment();
        }

        private static void SetFormatting(SegmentBuilder builder, int start, int length,
            FormattedChar afterTagChar, FormattedChar beforeTagChar)
        {
            byte format = (byte)(afterTagChar.Flags | beforeTagChar.Flags);
            builder.SetFormatting(start, length, format, true);
        }

        private static void SetFormatting(SegmentBuilder builder, int start, int length, FormattedChar formattedChar)
        {
            builder.SetFormatting(start, length, formattedChar.Flags, true);

        }

        private static bool IsTagsAndFormattingAndTextPresent(Segment data)
        {
            bool hasTags = false;
            bool hasFormatting = false;
            bool hasText = false;
            // Returns as soon as all three kinds have been seen; otherwise the whole segment is
            // scanned.
            foreach (var v in data.FinalView.GetEnumerator())
            {
                FormattedChar ch = v.Value;
                if (ch.IsMarker)
                {
                    hasTags = true;
                }
                else
                {
                    hasText = true;
                }

                if (ch.IsFmtBold || ch.IsFmtItalic || ch.IsFmtUnderline || ch.IsFmtSuper || ch.IsFmtSub)
                {
                    hasFormatting = true;
                }

                if (hasTags && hasFormatting && hasText)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
