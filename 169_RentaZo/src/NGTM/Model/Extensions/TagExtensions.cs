/*
 * Turns inline tags into NGTM tag text made of the tag name followed by space-separated
 * name='value' pairs, with backslashes and apostrophes escaped. When converting back to an inline
 * tag it parses that text into a name and an attribute list. Start and End map to each other, and
 * Virtual maps to Placeholder. Unknown types, and structural tags that have no inline form, are
 * logged and mapped to Placeholder or Virtual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using NGTM.Model;

namespace NGTM.Model.Extensions
{
    public static class TagExtensions
    {
        /// <summary>
        /// Backslashes are doubled before apostrophes are escaped. The other order would double the
        /// backslash added before each apostrophe. Example: it's\x is written as it\'s\\x. A
        /// separate-row translatable value is written as an empty '' with no log. Any other
        /// combination of flags also gets '' and is logged as a warning.
        /// </summary>
        public static System.Text.StringBuilder AppendAsNGTMString(this System.Text.StringBuilder sb, AttrValPair avp)
        {
            sb.Append(avp.Name).Append("='");
            if (avp.IsSelfContainedTranslatable || avp.IsTranslatable == false)
            {
                // A null value is written as an empty string.
                sb.Append((avp.ValueString?.Replace("\\", "\\\\").Replace("'", "\\'") ?? ""));
            }
            else if (!avp.IsSeparateRowTranslatable)
            {
                var msg = "Unknown AttrValPair encountered: " + avp.Name + "='" + avp.ValueString + "', "
                    + $"IsSelfContainedTranslatable={avp.IsSelfContainedTranslatable}, "
                    + $"IsTranslatable={avp.IsTranslatable}, "
                    + $"IsSeparateRowTranslatable={avp.IsSeparateRowTranslatable}";
                Log.WriteWarning(msg);
            }

            sb.Append('\'');

            return sb;
        }

        public static Tag ToNGTMTag(this InlineTag inlineTag)
        {
            var sb = new System.Text.StringBuilder(inlineTag.Name.Length);
            sb.Append(inlineTag.Name);
            if (inlineTag.Attributes != null)
            {
                // Aggregate only appends to the same builder, and the returned builder is
                // discarded.
                _ = inlineTag.Attributes.Aggregate(sb,
                    (builder, avp) => builder.Append(' ').AppendAsNGTMString(avp));
            }
            Tag.TagType type;
            switch (inlineTag.TagType)
            {
                case InlineTagTypes.Start:
                    type = Tag.TagType.Start;
                    break;
                case InlineTagTypes.End:
                    type = Tag.TagType.End;
                    break;
                case InlineTagTypes.Virtual:
                    type = Tag.TagType.Placeholder;
                    break;
                default:
                    type = Tag.TagType.Placeholder;
                    // An unknown inline tag type is logged and still converted as a placeholder
                    // tag.
                    Log.WriteError($"Unknown inline tag type encountered: {inlineTag}, TagType={inlineTag.TagType}");
                    break;
            }
            return new Tag(sb.ToString(), type);
        }

        /// <summary>
        /// Gets the name and attribute-value pairs of an NGTM tag, in rentaZo format.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>The name and attribute-value pairs of an NGTM tag, in rentaZo format.</returns>
        public static (string, List<AttrValPair>) ToRentaZoInlineTagNameAndAttrValPairs(this Tag tag)
        {
            // A null tag, or text with only whitespace, gives an empty name and no attributes;
            // surrounding whitespace is trimmed first.
            string tagText = tag?.Text.Trim() ?? "";
            int pos = 0;
            int tagNameEnd = tagText.IndexOf(' ', pos);
            if (tagNameEnd == -1)
            {
                tagNameEnd = tagText.Length;
            }
            string tagName = tagText.Substring(pos, tagNameEnd - pos);
            var atts = new List<AttrValPair>();

            // Each pass expects a space, then name=, then a quoted value. After a value, pos is
            // left on the closing apostrophe and the loop's increment moves it to the next space.
            // Example: "b x='1'" gives name b with the pair x and 1. On any format error the error
            // is logged and the loop stops, keeping the attributes already parsed.
            for (pos = tagNameEnd; pos < tagText.Length; pos++)
            {
                if (tagText[pos] != ' ')
                {
                    Log.WriteError($"Space character expected before tag attribute name, at position {pos}. Tag text is: \"{tagText}\".");
                    break;
                }
                pos++;
                if (pos >= tagText.Length)
                {
                    break;
                }
                int eqPos = tagText.IndexOf('=', pos);
                if (eqPos == -1)
                {
                    Log.WriteError($"Equal sign character expected after tag attribute name, after position {pos}. Tag text is: \"{tagText}\".");
                    break;
                }
                string attName = tagText.Substring(pos, eqPos - pos);

                pos = eqPos + 1;
                if (pos >= tagText.Length || tagText[pos] != '\'')
                {
                    Log.WriteError($"Single apostrophe character expected before tag attribute value beginning, at position {pos}. Tag text is: \"{tagText}\".");
                    break;
                }
                pos++;
                if (pos >= tagText.Length)
                {
                    Log.WriteError($"Single apostrophe character expected after tag attribute value end, at position {tagText.Length}. Tag text is: \"{tagText}\".");
                    break;
                }
                int valueStart = pos;
                int valueEnd;
                bool isEscaped;
                do
                {
                    valueEnd = tagText.IndexOf('\'', pos);
                    // A value with no closing apostrophe runs to the end of the text and is still
                    // added.
                    if (valueEnd == -1)
                    {
                        valueEnd = tagText.Length;
                        Log.WriteError($"Single apostrophe character expected after tag attribute value end, after position {valueStart}. Tag text is: \"{tagText}\".");
                        break;
                    }
                    // Reading backwards, how many \ escape characters?
                    isEscaped = false;
                    // An odd run of backslashes right before the apostrophe means it is escaped
                    // and the search goes on. For example \' continues, while \\' closes the
                    // value. Only backslashes at or after the current search start are counted.
                    for (int escPos = valueEnd - 1; escPos >= pos && tagText[escPos] == '\\'; escPos--)
                    {
                        isEscaped = !isEscaped;
                    }
                    pos = valueEnd + 1;
                } while (isEscaped && pos < tagText.Length);
                pos = valueEnd;
                string attValue = tagText.Substring(valueStart, valueEnd-valueStart);
                // Unescaping reverses the writer's order: backslash pairs first, then escaped
                // apostrophes.
                attValue = attValue.Replace("\\\\", "\\").Replace("\\'", "'");
                atts.Add(new AttrValPair(attName, attValue, false));
            }

            return (tagName, atts);
    }

        /// <summary>
        /// Transforms an NGTM tag to a rentaZo inline tag.
        /// </summary>
        /// <param name="tag">The source tag, as an NGTM tag.</param>
        /// <returns>The target tag, as a rentaZo inline tag.</returns>
        public static InlineTag ToRentaZoInlineTag(this Tag tag)
        {
            (var tagName, var avps) = tag.ToRentaZoInlineTagNameAndAttrValPairs();
            // Structural tags have no inline form: they are logged as errors and become Virtual,
            // the same as placeholders and unknown types.
            InlineTagTypes tagType;
            switch (tag.Type)
            {
                case Tag.TagType.Structural:
                    tagType = InlineTagTypes.Virtual;
                    Log.WriteError($"Cannot convert an NGTM structural tag to a RentaZo InlineTag: {tag}, TagType={tag.Type}");
                    break;
                case Tag.TagType.Start:
                    tagType = InlineTagTypes.Start;
                    break;
                case Tag.TagType.End:
                    tagType = InlineTagTypes.End;
                    break;
                case Tag.TagType.Placeholder:
                    tagType = InlineTagTypes.Virtual;
                    break;
                default:
                    tagType = InlineTagTypes.Virtual;
                    Log.WriteError($"Unknown inline tag type encountered: {tag}, TagType={tag.Type}");
                    break;
            }
            return new InlineTag(tagType, tagName, avps.ToArray());
        }
    }
}
