/*
 * Builds the exported text of a cell from a SectionText, along with related helpers.
 * AppendSectionText writes characters, inline-tag replacement text and segment part breakers into
 * a StringBuilder, and counts what it appends in pos. That count lets it record inline rpr tag
 * ranges and bold, italic, underline and vertical-alignment runs as offsets into the text this
 * call wrote. Breakers come from a list keyed by PrecedingLabel and are chosen by a counter that
 * the caller passes by reference and the method advances. The other helpers cover breaker
 * sequences, rpr catalog loading, color and duplicate checks, and XML encodings.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System.Drawing;

namespace RentaZo.DocConverters.MuLiDelimited
{
    public static class StaticMethods
    {
        /// <summary>
        /// Offsets in the recorded ranges count from the first character this call appends, the
        /// leading breaker included. sectionPartCnt rises once per structural tag and once at the
        /// end. With 1 on entry, the breakers used are those labelled 0, then 1 at a structural
        /// tag, then 2 at the end, leaving 3 for the next call.
        /// </summary>
        internal static void AppendSectionText(this StringBuilder builder,
            SectionText secText,
            List<SegmentPartBreaker> segmentPartBreakers,
            ExtraCellData extraCellData, ref int sectionPartCnt,
            int rowIdx, int columnIdx,
            bool structuralTagAllowed = false,
            bool validateCharacter = false)
        {

            int pos = 0;
            var i = builder.tryAppendSegmentPartBreaker(segmentPartBreakers, sectionPartCnt - 1);
            pos += i;

            SectionTag currentTag = null;
            int currentTagPos = 0;
            bool currentTagEnded = false;
            FormattingFlags currentFormattingFlags = null;
            int currentFormattingFlagsPos = 0;
            ExtraCellInfo extraCellInfo = new ExtraCellInfo(-1, null, rowIdx, columnIdx);
            for (int j = 0; j < secText.Chars.Count; j++)
            {
                SectionChar ch = secText.Chars[j];
                if (ch.Char != null)
                {
                    bool isSurrogatePair = false;
                    // nextChar is null for the last character and is what InvalidCharacter
                    // receives when it reports isSurrogatePair.
                    char? nextChar = (j < secText.Chars.Count - 1) ? secText.Chars[j + 1].Char : null;
                    // A rejected character is dropped without advancing pos, so later offsets
                    // still match the appended text; without validateCharacter, isSurrogatePair
                    // stays false and the halves of a pair go out on separate iterations.
                    if (validateCharacter && XmlEscapeHelper.InvalidCharacter(ch.Char.Value, nextChar, out isSurrogatePair))
                    {
                        continue;
                    }
                    builder.Append(ch.Char);
                    currentFormattingFlagsPos = addFormattingFlags(extraCellInfo, ref currentFormattingFlags, currentFormattingFlagsPos, pos, ch, isSurrogatePair);

                    // j skips the low half and pos grows by two for the whole pair.
                    if (isSurrogatePair)
                    {
                        builder.Append(nextChar.Value);
                        j++;
                        pos++;
                    }
                    pos++;
                }
                else if (ch.IsStructuralTag)
                {
                    // A structural tag appends the breaker labelled with the current count and
                    // then advances it; when such tags are not allowed the text is rejected with
                    // an exception.
                    if (structuralTagAllowed)
                    {
                        i = builder.tryAppendSegmentPartBreaker(segmentPartBreakers, sectionPartCnt);
                        sectionPartCnt++;
                        pos += i;
                    }
                    else
                    {
                        //Should not be here
                        throw new Exception("No structural tags expected here");
                    }
                }
                else if (ch.ITag != null)
                {
                    // An mq:ch tag is replaced by its val attribute text, escaped as by
                    // escapeUnEscapedChars, and pos advances by the escaped length; an mq:ch
                    // without a leading val attribute, like any tag other than mq:ch or rpr,
                    // reaches the exception below.
                    if (ch.ITag.Name == "mq:ch" && ch.ITag.Attributes.Count > 0 && ch.ITag.Attributes[0].Name == "val")
                    {
                        var val = escapeUnEscapedChars(ch.ITag.Attributes[0].Value);
                        builder.Append(val);
                        pos += val.Length;
                    }
                    else if (ch.ITag.Name == "rpr")
                    {
                        // An rpr whose first attribute is id opens a range. A range still open at
                        // a nonzero pos is recorded up to here first, so back-to-back openings
                        // give adjacent ranges, while one open at pos 0 is replaced unrecorded.
                        // Each range keeps the tag name and its first attribute's value.
                        if (ch.ITag.Attributes.Count > 0 && ch.ITag.Attributes[0].Name == "id")
                        {
                            if (!currentTagEnded && pos > 0 && currentTag != null)
                            {
                                extraCellInfo.FormattingInlineTags.Add(new FormattingInlineTagRange(IntRange.CreateFromStartEnd(currentTagPos, pos), currentTag.Name, currentTag.Attributes[0].Value));
                            }
                            currentTagEnded = false;
                            currentTag = ch.ITag;
                            currentTagPos = pos;
                        }
                        else if (ch.ITag.TagType == SectionTag.Types.Close)
                        {
                            if (currentTag != null)
                            {
                                extraCellInfo.FormattingInlineTags.Add(new FormattingInlineTagRange(IntRange.CreateFromStartEnd(currentTagPos, pos), currentTag.Name, currentTag.Attributes[0].Value));
                                currentTagEnded = true;
                                currentTag = null;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(string.Format("Unsupported or corrupted inline tag: {0}", ch.ITag.Name));
                    }
                }
            }
            // A range still open at the end runs to the final pos.
            if (currentTag != null)
            {
                extraCellInfo.FormattingInlineTags.Add(new FormattingInlineTagRange(IntRange.CreateFromStartEnd(currentTagPos, pos), currentTag.Name, currentTag.Attributes[0].Value));
            }
            // The last formatting run is kept only when its flags are not the default and it
            // covers at least one character.
            if (currentFormattingFlags != null && !currentFormattingFlags.IsDefault && currentFormattingFlagsPos < pos)
            {
                extraCellInfo.FormattingFlagsTags.Add(new FormattingFlagsRange(IntRange.CreateFromStartEnd(currentFormattingFlagsPos, pos), currentFormattingFlags));
            }
            if (extraCellData != null)
            {
                extraCellData.ExtraCellInfos.Add(extraCellInfo);
            }

            // This breaker is appended after the ExtraCellInfo is stored, so its length lies
            // outside the recorded offsets.
            builder.tryAppendSegmentPartBreaker(segmentPartBreakers, sectionPartCnt);
            sectionPartCnt++;
        }

        private static Regex escapePattern = new Regex("\\r\\r\\n");
        /// <summary>
        /// Replaces the first CR of every CR CR LF run with _x000D_ and keeps the CR LF pair, so
        /// each run grows from 3 to 9 characters; in CR CR CR LF the match starts at the second CR,
        /// so only that one is replaced.
        /// </summary>
        private static string escapeUnEscapedChars(string value)
        {
            StringBuilder sb = new StringBuilder();
            while (escapePattern.IsMatch(value))
            {
                Match match = escapePattern.Match(value);
                sb.Append(value.Substring(0, match.Index));
                sb.Append("_x000D_");
                sb.Append(match.Value.Substring(1));
                value = value.Remove(0, match.Index + match.Length);
            }
            sb.Append(value);

            return sb.ToString();
        }

        /// <summary>
        /// Closes the previous flag run at pos when this char's flags differ and returns where the
        /// current run starts. A surrogate pair is passed once, so its run starts at the high half.
        /// </summary>
        private static int addFormattingFlags(ExtraCellInfo extraCellInfo, ref FormattingFlags previousFormattingFlags, int previousPos, int pos, SectionChar ch, bool isSurrogatePair = false)
        {
            // Example: bold a and b followed by plain c; at c pos is 2, so [0,2) is recorded as
            // bold and 2 is returned as the new run start.
            FormattingFlags newFormattingFlags = GetFormattingFlagsFromChar(ch);
            //Warning, if two consecutive char have the same formatting flags bot another previous or later char's flag is diferent, this func will return erroneus results
            if (!newFormattingFlags.Equals(previousFormattingFlags))
            {
                if (previousPos != pos && previousFormattingFlags != null)
                {
                    extraCellInfo.FormattingFlagsTags.Add(new FormattingFlagsRange(IntRange.CreateFromStartEnd(previousPos, pos), previousFormattingFlags));
                }
                previousFormattingFlags = newFormattingFlags;
                return pos;
            }
            return previousPos;
        }

        internal static FormattingFlags GetFormattingFlagsFromChar(SectionChar ch)
        {
            // Subscript wins when both subscript and superscript are set.
            FormattingFlags.VertAlignType vertAlignType = ch.FmtSub ? FormattingFlags.VertAlignType.Subscript : (ch.FmtSuper ? FormattingFlags.VertAlignType.Superscript : FormattingFlags.VertAlignType.BaseLine);
            return new FormattingFlags(ch.FmtBold, ch.FmtItalic, ch.FmtUnderline, vertAlignType);
        }

        /// <summary>
        /// Returns the length of the breaker text as escaped by escapeUnEscapedChars, which is the
        /// length that was appended.
        /// </summary>
        private static int tryAppendSegmentPartBreaker(this StringBuilder builder, List<SegmentPartBreaker> segmentPartBreakers, int sectionPartCnt)
        {
            // With no list, or no breaker labelled with this count, nothing is appended and 0 is
            // returned; if several share the label, the first one is used.
            if (segmentPartBreakers != null)
            {
                var segmentPartBreaker = segmentPartBreakers.FirstOrDefault(p => p.PrecedingLabel == sectionPartCnt);
                if (segmentPartBreaker != null)
                {
                    var escapedText = escapeUnEscapedChars(segmentPartBreaker.Text);
                    builder.Append(escapedText);
                    return escapedText.Length;
                }
            }
            return 0;
        }

        /// <summary>
        /// The catalog is cleared first, so it stays empty when the file is missing; it is wrapped
        /// in a one-item list because LoadCatalogs is called with a list.
        /// </summary>
        public static void LoadRprCatalog(string catalogPath, StructureCatalog rprCatalog)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            rprCatalog.Clear();

            if (!fileSystem.File.Exists(catalogPath))
                return;  //no rpr tags for this project, so no conversion required


            var rprCatalogs = new List<StructureCatalog> { rprCatalog };

            using (var file = fileSystem.File.OpenRead(catalogPath))
            using (var xr = new XmlTextReader(file))
            {
                StructureCatalog.LoadCatalogs(rprCatalogs, xr);
            }
        }


        /// <summary>
        /// Index i must be valid. A tab or LF is returned alone, and a CR starts a run of CRs that
        /// ends with the first LF included: CR CR LF x gives CR CR LF, while CR CR x gives CR CR.
        /// Any other character gives null.
        /// </summary>
        public static string GetSegmentPartBreakerSequence(string value, int i)
        {
            switch (value[i])
            {
                case '\t':
                case '\n':
                    return value[i].ToString();
                case '\r':
                    string result = string.Empty;
                    while (i < value.Length && (value[i] == '\r' || value[i] == '\n'))
                    {
                        if (value[i] == '\n')
                        {
                            return result + value[i];
                        }
                        result += value[i];
                        i++;
                    }
                    return result;
                default:
                    return null;
            }
        }

        public static bool IsOneCharSegmentPartBreakerSequence(string value)
        {
            return value == "\t" || value == "\r" || value == "\n";
        }

        /// <summary>
        /// Counts the number the segment part break characters (tab, CR, LF) in this segment part break.
        /// </summary>
        /// <param name="value">The segment part break.</param>
        /// <returns>The number of segment part break characters in it.</returns>
        /// <exception cref="System.Exception">Thrown if <paramref name="value"/> contains illegal
        /// character to be in a segment part break.</exception>
        public static int NumberOfCharsInSegmentPartBreakerSequence(string value)
        {
            // Each allowed character adds one and any other throws, so a successful result equals
            // value.Length, and an empty string gives 0.
            int i = 0;
            int charCount = 0;

            while (i < value.Length)
            {
                switch (value[i])
                {
                    case '\t':
                    case '\n':
                    case '\r':
                        charCount++;
                        break;
                    default:
                        //Should not be here
                        throw new Exception("Unexpected segmentpart breaker value.");
                }
                i++;
            }

            return charCount;
        }

        /// <summary>
        /// Decides whether the two colors have equal red, green and blue components
        /// </summary>
        /// <param name="color1">The first color</param>
        /// <param name="color2">The second color</param>
        /// <returns>True if the red, green and blue components of the colors are equal</returns>
        public static bool ColorEquals(this Color color1, Color color2)
        {
            // Alpha is not compared, and an absolute difference bounded by zero means each channel
            // must match exactly; half-transparent and opaque versions of the same RGB count as
            // equal.
            return
                Math.Abs((decimal)(color1.R - color2.R)) <= 0 &&
                Math.Abs((decimal)(color1.G - color2.G)) <= 0 &&
                Math.Abs((decimal)(color1.B - color2.B)) <= 0;
        }

        /// <summary>
        /// Extension function which tells wheter collection contains duplicates
        /// </summary>
        public static bool HasDuplicates<T>(this IEnumerable<T> collection)
        {
            // Any stops at the first value HashSet.Add rejects, so the sequence is read only up to
            // the first repeat; equality uses the default comparer for T, and an empty sequence
            // gives false.
            var values = new HashSet<T>();
            return collection.Any(value => !values.Add(value));
        }

        public static Encoding GetEncodingForXml(Encoding encoding)
        {
            Encoding result;
            // Encodings are matched by EncodingName. The four Unicode ones are recreated without a
            // byte order mark, little-endian for UTF-32 and Unicode and big-endian for
            // BigEndianUnicode, and the UTF-16 and UTF-32 ones do not throw on invalid bytes.
            if (encoding.EncodingName == Encoding.UTF8.EncodingName)
            {
                result = new UTF8Encoding(false);
            }
            else if (encoding.EncodingName == Encoding.UTF32.EncodingName)
            {
                result = new UTF32Encoding(false, false);
            }
            else if (encoding.EncodingName == Encoding.Unicode.EncodingName) //UTF16 is called Unicode
            {
                result = new UnicodeEncoding(false, false);
            }
            else if (encoding.EncodingName == Encoding.BigEndianUnicode.EncodingName) //UTF16BE
            {
                result = new UnicodeEncoding(true, false);
            }
            else
            {
                // Any other encoding is rebuilt from its code page with default settings.
                result = Encoding.GetEncoding(encoding.CodePage);
            }
            return result;
        }
    }
}
