/*
 * Turns a segment of formatted characters into an HTML string, or escapes a plain string the same
 * way. Each character's formatting flags are merged with bits for tracked deletions, insertions
 * and an optional highlight. Whenever the merged flags change, all open formatting tags are closed
 * and the new set is opened, so tags never overlap. Inline tags appear as escaped tag text, other
 * markers as numbered {n} placeholders, and ordinary characters go through charecterRender.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
    public class SegmentToHTMLRenderer
    {
        /// <summary>
        /// Applies charecterRender to each character; an empty string gives an empty string.
        /// </summary>
        public static string WebEncodeString(string s)
        {
            StringBuilder retval = new StringBuilder();
            foreach (char c in s)
            {
                retval.Append(charecterRender(c));
            }
            return retval.ToString();
        }

        /// <summary>
        /// Without a highlight the array stays all false, so no highlight span is written. With
        /// one, BuildBoolArrayFromRanges turns the range into per-character flags; it is passed as
        /// a single change-track range with empty text and the minimum timestamp.
        /// </summary>
        public static string WebEncodeSegmentWithHighlight(Segment segment, bool isCollapsableAttributeSpanInserted, CharRange? highlight) //highlight optional
        {
            bool[] highlightArray = new bool[segment.Length];
            if (highlight.HasValue)
            {
                ChangeTrackRange[] ar = new ChangeTrackRange[] { new ChangeTrackRange(highlight.Value.Start, highlight.Value.Length, String.Empty, Bridarix.Utils.TimeStamp.MinValue) };
                highlightArray = ChangeTrackData.BuildBoolArrayFromRanges(segment.Length, ar);
            }
            return webEncodeSegment(segment, isCollapsableAttributeSpanInserted, highlightArray);
        }

        /// <summary>
        /// Passes no highlight array, which webEncodeSegment treats as no highlight.
        /// </summary>
        public static string WebEncodeSegment(Segment segment, bool isCollapsableAttributeSpanInserted)
        {
            return webEncodeSegment(segment, isCollapsableAttributeSpanInserted, null);
        }

        //highlightArray is optional
        private static string webEncodeSegment(Segment segment, bool isCollapsableAttributeSpanInserted, bool[] highlightArray)
        {
            String retval = String.Empty;
            int placeholdersCount = 0;

            // One flag per character, telling whether it lies in a tracked deletion or insertion.
            bool[] deletionArray = ChangeTrackData.BuildBoolArrayFromRanges(segment.Length, segment.Deletions);
            bool[] insertionArray = ChangeTrackData.BuildBoolArrayFromRanges(segment.Length, segment.Insertions);

            // Starts at 0, so a formatted first character opens its tags and a plain one opens
            // none.
            ushort prevSegFlags = 0;
            for (CharIndex ci = CharIndex.Zero; ci.Value < segment.Length; ++ci)
            {
                FormattedChar currentChar = segment[ci];
                ushort flags = currentChar.Flags;
                
                if (deletionArray[ci.Value])
                {
                    flags |= FMT_BIT_DELETION;
                }
                
                if (insertionArray[ci.Value])
                {
                    flags |= FMT_BIT_INSERTION;
                }

                if (highlightArray != null && highlightArray[ci.Value])
                {
                    flags |= FMT_BIT_HIGHLIGHT;
                }

                // Closing the whole previous set and reopening the new one keeps nesting valid.
                // Going from bold to bold plus italic closes the bold tag, then opens both again.
                if (prevSegFlags != flags)
                {
                    retval += renderFormattingTags(false, prevSegFlags);
                    retval += renderFormattingTags(true, flags);
                    prevSegFlags = flags;
                }

                // Markers that are not inline tags are numbered in order of appearance, so the
                // second such marker becomes {2}.
                if (currentChar.IsMarker) //placeholder
                {
                    if (currentChar.IsInlineTag)
                    {
                        retval += insertInlineTag(currentChar, segment.GetInlineTagAtPos(ci), isCollapsableAttributeSpanInserted);
                    }
                    else
                    {
                        retval += "{" + (++placeholdersCount) + "}";
                    }
                }
                else
                {
                    retval += charecterRender(currentChar.CharValue);
                }
            }

            // Closes whatever formatting is still open after the last character; an unformatted
            // segment adds nothing.
            retval += renderFormattingTags(false, prevSegFlags);
            return retval;
        }

        #region Formailze for fuzzy matching
        /// <summary>
        /// These bits are used only here, to carry change tracking and highlighting through the
        /// same open and close logic as character formatting.
        /// </summary>
        const UInt16 FMT_BIT_DELETION = 0x0040;
        const UInt16 FMT_BIT_INSERTION = 0x0080;
        const UInt16 FMT_BIT_HIGHLIGHT = 0x0100;
        /// <summary>
        /// Upper bound of the bit loops in renderFormattingTags, which check bits 1 through 0x100.
        /// </summary>
        const UInt16 FMT_MOST_SIGNIFICANT_BIT = 0x0100;
        #endregion

        /// <summary>
        /// Quote and backslash are backslash-escaped, CR and LF become the two-character sequences
        /// \r and \n, and angle brackets, ampersands and double quotes become entities.
        /// </summary>
        private static string charecterRender(char currentChar)
        {
            string retval = String.Empty;
            switch (currentChar)
            {
                case '\'': 
                    retval = @"\'";
                    break;

                case '\\':
                    retval = @"\\";
                    break;

                case '&':
                    retval = "&amp;";
                    break;

                case '<':
                    retval = "&lt;"; //see XSLT
                    break;

                case '>':
                    retval = "&gt;"; //see XSLT
                    break;

                case '\r':
                    retval = @"\r";
                    break;

                case '\n':
                    retval = @"\n";
                    break;

                case '"':
                    retval = "&quot;"; //see XSLT
                    break;

                default:
                    retval += currentChar;
                    break;

            }

            return retval;
        }

        private const string TAG_MARKER = "tag-attributes";

        /// <summary>
        /// Writes the tag with escaped angle brackets so it shows as text. Open and empty tags may
        /// carry the attribute span; close tags never do. A TagType other than the three handled
        /// gives an empty string.
        /// </summary>
        private static string insertInlineTag(FormattedChar currentChar, InlineTag inlineTag, bool isCollapsableAttributeSpanInserted)
        {
            string retval = String.Empty;
            string attributeStr = getInlineTagAttr(inlineTag.Attributes);
            string toggleSpan; 
            if (isCollapsableAttributeSpanInserted)
            {
                toggleSpan = String.Format("<span class='{0}'> {1}</span>", TAG_MARKER, attributeStr); //see XSLT
            }
            else
            {
                toggleSpan = String.Empty;
            }
            switch (inlineTag.TagType)
            {
                case InlineTagTypes.Open:
                    retval = String.Format("&lt;{0}{1}&gt;", inlineTag.Name, toggleSpan);
                    break;

                case InlineTagTypes.Empty:
                    retval = String.Format("&lt;{0}{1}/&gt;", inlineTag.Name, toggleSpan);
                    break;

                case InlineTagTypes.Close:
                    retval = String.Format("&lt;/{0}&gt;", inlineTag.Name);
                    break;
            }
            return retval;
        }
        /// <summary>
        /// Lists each attribute as name, =, a backslash-escaped quote, the value, another
        /// backslash-escaped quote and a space, skipping attributes marked
        /// IsSeparateRowTranslatable. Values go through charecterRender, so title a&lt;b gives
        /// title=\"a&amp;lt;b\" followed by a space.
        /// </summary>
        private static string getInlineTagAttr(IEnumerable<AttrValPair> attributes)
        {
            string retval = String.Empty;
            foreach (AttrValPair attrValPair in attributes)
            {
                if (attrValPair.IsSeparateRowTranslatable) continue;   // Save space: the inline attrs row will be translated anyway
                StringBuilder valueString = new StringBuilder();
                for (int i = 0; i < attrValPair.ValueString.Length; i++)
                {
                    valueString.Append(charecterRender(attrValPair.ValueString[i]));
                }
                retval += String.Format("{0}=\\\"{1}\\\" ", attrValPair.Name, valueString.ToString()); //Don't change this, extendAttributeString & findMatch in htmlsegment.js heavily depend on this exact format.
            }
            return retval;
        }

        /// <summary>
        /// Opening tags are written from the lowest bit up and closing tags from the highest down,
        /// so closers mirror openers. The strike bit is skipped in both directions.
        /// </summary>
        private static string renderFormattingTags(bool isOpeningTag, UInt16 formattingFlag)
        {
            StringBuilder retval = new StringBuilder();
            
            if (isOpeningTag)
            {
                for (int i = 1; i <= FMT_MOST_SIGNIFICANT_BIT; i <<= 1) //moving the 1 bits through the flags field
                {
                    if ((formattingFlag & i) != 0 && i != Segment.FMT_BIT_STRIKE)
                    {
                        retval.Append(insertCurrentFormattingTags(i, isOpeningTag));
                    }
                }
            }
            else
            {
                for (int i = FMT_MOST_SIGNIFICANT_BIT; i >= 1; i >>= 1) //moving the 1 bits through the flags field
                {
                    if ((formattingFlag & i) != 0 && i != Segment.FMT_BIT_STRIKE)
                    {
                        retval.Append(insertCurrentFormattingTags(i, isOpeningTag));
                    }
                }
            }
            return retval.ToString();
        }

        /// <summary>
        /// Maps one flag bit to its tag. Deletion, insertion and highlight become spans with a
        /// class, and their closers are plain &lt;/span&gt;.
        /// </summary>
        private static string insertCurrentFormattingTags(int i, bool isOpeningTag)
        {
            string retval = (isOpeningTag ? "<" : "</");
            switch (i)
            {
                case Segment.FMT_BIT_BOLD:
                    retval += "b";
                    break;

                case Segment.FMT_BIT_ITALIC:
                    retval += "i";
                    break;

                case Segment.FMT_BIT_UNDERLINE:
                    retval += "u";
                    break;

                case Segment.FMT_BIT_SUPERSCRIPT:
                    retval += "sup";
                    break;

                case Segment.FMT_BIT_SUBSCRIPT:
                    retval += "sub";
                    break;

                case Segment.FMT_BIT_STRIKE:
                case FMT_BIT_DELETION:
                    retval += isOpeningTag ? "span class='deleted'" : "span"; //XSLT special formatting for deleted 
                    break;

                case FMT_BIT_INSERTION:
                    retval += isOpeningTag ? "span class='added'" : "span"; //XSLT special formatting for inserted 
                    break;

                case FMT_BIT_HIGHLIGHT:
                    retval += isOpeningTag ? "span class='highlight'" : "span"; //XSLT special formatting for highlight
                    break;
            }
            retval += ">";
            return retval;
        }
    }
}
