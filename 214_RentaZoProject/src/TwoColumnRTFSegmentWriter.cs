/*
 * Renders one segment as an RTF fragment for a two-column export, character by character.
 * FormatSegmentAsRTF tracks which bold, italic, underline, superscript and subscript groups are
 * open, and starts right-to-left or left-to-right runs for RTL languages. It wraps tracked
 * insertions and deletions in revision groups whose author and time come from a per-character
 * table built by getCharacterInformation. Structural and inline tags are replaced by bracketed
 * placeholders, whose numbers getTagIdxForExport matches against the source segment. Characters
 * themselves go through the base class converters.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.MSWord;
using Bridarix.Utils;
using RentaZo.Languages;

namespace RentaZo.Project
{
    public class TwoColumnRTFSegmentWriter : TwoColumnRTFWriterBase
    {
        public TwoColumnRTFSegmentWriter(string sourceLangCode, TwoColumnRTFExportOptions options)
            : base(sourceLangCode, options)
        {
        }

        /// <summary>
        /// The source flag decides whose language sets the direction: the writer's source language
        /// when true, docTargetLang otherwise. docAuthors maps revision author names to RTF author
        /// numbers. It must contain every author named by the segment's insertion and deletion
        /// ranges, because the dictionary indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public string FormatSegmentAsRTF(Segment segment, Segment sourceSegment, string docTargetLang, bool source, Dictionary<string, int> docAuthors)
        {
            bool isBiDi = source ? LanguageData.IsRTL(this.sourceLangCode) : LanguageData.IsRTL(docTargetLang);
            // Levels are computed only for RTL text. For LTR segments biDiLevels stays null and is
            // never read, because every use sits under isBiDi.
            byte[] biDiLevels = isBiDi ? BiDi.BiDiLevels((byte)(isBiDi ? 1 : 0), segment.Text.StoredText) : null;
            BridarixStringBuilder text = new BridarixStringBuilder();

            bool ltrInBiDi = false;
            // These flags mirror which character formats are currently switched on in the written
            // RTF. A control word is written only when a character's format differs from this
            // state.
            bool bold = false;
            bool italics = false;
            bool underline = false;
            int lengthText = segment.Text.Length;
            // Each array holds one flag per character, true where the character lies in a tracked
            // deletion or insertion range. These arrays and characterData are all indexed by the
            // same position jInt.
            bool[] deletions = ChangeTrackData.BuildBoolArrayFromRanges(lengthText, segment.Deletions);
            bool[] insertions = ChangeTrackData.BuildBoolArrayFromRanges(lengthText, segment.Insertions);
            List<ChangeTrackedCharacterData> characterData = getCharacterInformation(insertions, deletions, segment);
            // Set when the current character ends a revision run, so that run's revision group is
            // closed after the character is written.
            bool removeBracket = false;
            for (CharIndex j = CharIndex.Zero; j.Value < lengthText; j++)
            {
                FormattedChar fc = segment[j];
                int jInt = j.Value;
                if (isBiDi)
                {
                    // A new direction run starts at the first character and wherever the bidi
                    // level changes; odd levels are right-to-left. The run header resets font 0
                    // and size 20 and inverts each of the three format flags, writing the matching
                    // on or off word. The checks below then compare the flags with the character's
                    // own formatting and write corrections.
                    if ((j == CharIndex.Zero) || (biDiLevels[jInt] != biDiLevels[jInt - 1]))
                    {
                        if ((biDiLevels[jInt] & 1) == 1)
                        {
                            text.Append(@"\rtlch");
                        }
                        else
                        {
                            text.Append(@"\ltrch");
                        }
                        ltrInBiDi = !ltrInBiDi;
                        text.Append(@"\f" + 0);
                        text.Append(@"\fs" + 20);
                        if (bold)
                        {
                            bold = false;
                            text.Append(@"\b0");
                        }
                        else
                        {
                            bold = true;
                            text.Append(@"\b");
                        }
                        if (italics)
                        {
                            italics = false;
                            text.Append(@"\i0");
                        }
                        else
                        {
                            italics = true;
                            text.Append(@"\i");
                        }
                        if (underline)
                        {
                            underline = false;
                            text.Append(@"\ul0");
                        }
                        else
                        {
                            underline = true;
                            text.Append(@"\ul");
                        }
                        text.Append(" ");
                    }
                }

                // Formats are switched on before they are switched off, and each pair of checks
                // leaves its flag equal to the character's formatting. Going from a bold plain
                // character to an italic non-bold one writes \i and then \b0.
                if (!bold && fc.IsFmtBold)
                {
                    text.Append(@"\b ");
                    bold = true;
                }
                if (!italics && fc.IsFmtItalic)
                {
                    text.Append(@"\i ");
                    italics = true;
                }
                if (!underline && fc.IsFmtUnderline)
                {
                    text.Append(@"\ul ");
                    underline = true;
                }

                if (bold && !fc.IsFmtBold)
                {
                    text.Append(@"\b0 ");
                    bold = false;
                }
                if (italics && !fc.IsFmtItalic)
                {
                    text.Append(@"\i0 ");
                    italics = false;
                }
                if (underline && !fc.IsFmtUnderline)
                {
                    text.Append(@"\ul0 ");
                    underline = false;
                }

                //Superscript
                if (fc.IsFmtSuper)
                {
                    // A superscript group opens only where a superscript run starts: at position
                    // 0, or where the previous character is not superscript. Its closing brace is
                    // written after the run's last character further down, and subscript works the
                    // same way.
                    text.Append((jInt == 0) ? "{\\super " : (!segment[new CharIndex(jInt - 1)].IsFmtSuper) ? "{\\super " : "");
                }
                //Subscript
                if (fc.IsFmtSub)
                {
                    text.Append(jInt == 0 ? "{\\sub " : !segment[new CharIndex(jInt - 1)].IsFmtSub ? "{\\sub " : "");
                }

                // Characters that are both inserted and deleted get a combined revision group. A
                // group opens at the start of a tracked run. If the previous character was tracked
                // but has a different author or timestamp, the previous group is closed first and
                // a new one opened.
                if (insertions[jInt] && deletions[jInt])
                {
                    if (jInt != 0 && (insertions[jInt - 1] || deletions[jInt - 1]) && !characterData[jInt].Equals(characterData[jInt - 1]))
                    {
                        if (!fc.IsFmtSub && !fc.IsFmtSuper)
                        {
                            text.Append("}");
                        }
                        else
                        {
                            // For a superscript or subscript character, two groups are closed and
                            // the script group is reopened, so the new revision group is written
                            // inside it.
                            text.Append(fc.IsFmtSuper ? "}}{\\super " : "}}{\\sub ");
                        }
                        text.Append(formatDeletionAndInsertion(characterData[jInt], docAuthors));
                    }
                    else if (jInt == 0 || !insertions[jInt - 1] || !deletions[jInt - 1])
                    {
                        text.Append(formatDeletionAndInsertion(characterData[jInt], docAuthors));
                    }
                    // The run ends here when this is the last character or the next one is neither
                    // inserted nor deleted. The short-circuit on the length test keeps index jInt
                    // + 1 within the arrays.
                    if ((jInt + 1 == lengthText) || ((!insertions[jInt + 1] && !deletions[jInt + 1])))
                    {
                        removeBracket = true;
                    }

                }
                else if (insertions[jInt])
                {
                    // Insertion-only characters follow the same rules, comparing only with whether
                    // the previous character was inserted.
                    if (jInt != 0 && insertions[jInt - 1] && !characterData[jInt].Equals(characterData[jInt - 1]))
                    {
                        if (!fc.IsFmtSub && !fc.IsFmtSuper)
                        {
                            text.Append("}");
                        }
                        else
                        {
                            text.Append(fc.IsFmtSuper ? "}}{\\super " : "}}{\\sub ");
                        }
                        text.Append(formatInsertion(characterData[jInt], docAuthors));
                    }
                    else if (jInt == 0 || !insertions[jInt - 1])
                    {
                        text.Append(formatInsertion(characterData[jInt], docAuthors));
                    }
                    if ((jInt + 1 == lengthText) || ((!insertions[jInt + 1])))
                    {
                        removeBracket = true;
                    }
                }
                else if (deletions[jInt])
                {

                    // Deletion-only characters follow the same rules, keyed on the deletion flags
                    // alone.
                    if (jInt != 0 && deletions[jInt - 1] && !characterData[jInt].Equals(characterData[jInt - 1]))
                    {
                        if (!fc.IsFmtSub && !fc.IsFmtSuper)
                        {
                            text.Append("}");
                        }
                        else
                        {
                            text.Append(fc.IsFmtSuper ? "}}{\\super " : "}}{\\sub ");
                        }
                        text.Append(formatDeletion(characterData[jInt], docAuthors));
                    }
                    else if (jInt == 0 || !deletions[jInt - 1])
                    {
                        text.Append(formatDeletion(characterData[jInt], docAuthors));
                    }
                    if ((jInt + 1 == lengthText) || ((!deletions[jInt + 1])))
                    {
                        removeBracket = true;
                    }
                }


                // Structural tags become the {MQ} placeholder and inline tags a bracketed tag. '['
                // and '{' are written with a preceding backslash, and every other character goes
                // through the base class converter for the target language.
                if (fc.IsStructuralTag)
                {
                    text.Append(formatSegPartAsRtf());
                }
                else if (fc.IsInlineTag)
                {
                    InlineTag t = segment.GetInlineTagAtPos(j);
                    text.Append(formatITagAsRTF(t, getTagIdxForExport(segment, sourceSegment, t), docTargetLang));
                }
                else if ((fc.CharValue == '[') || (fc.CharValue == '{'))
                {
                    text.Append(this.setStringForDirectRTFStream(@"\" + fc.CharValue, docTargetLang));
                }
                else
                {
                    text.Append(this.setCharacterForDirectRTFStream(fc.CharValue, docTargetLang));
                }

                // After the character, an open superscript or subscript group is closed when the
                // text ends or the next character does not share that format.
                if (jInt + 1 == lengthText)
                {
                    if (fc.IsFmtSuper || fc.IsFmtSub)
                    {
                        text.Append("}");
                    }
                }
                else
                {
                    if (fc.IsFmtSuper && !segment[new CharIndex(jInt + 1)].IsFmtSuper)
                    {
                        text.Append("}");
                    }
                    else if (fc.IsFmtSub && !segment[new CharIndex(jInt + 1)].IsFmtSub)
                    {
                        text.Append("}");
                    }
                }

                // The revision group closes last, after any script group closed above for the same
                // character.
                if (removeBracket)
                {
                    text.Append("}");
                    removeBracket = false;
                }
            }

            // Formats still on after the last character are switched off so they do not carry into
            // the RTF that follows the fragment.
            if (bold)
            {
                text.Append(@"\b0 ");
            }
            if (italics)
            {
                text.Append(@"\i0 ");
            }
            if (underline)
            {
                text.Append(@"\ul0 ");
            }

            return text.ToString();
        }

        /// <summary>
        /// Opens, but does not close, a revision group marking the character as both deleted and
        /// inserted. It writes colour 0, then the insertion author number and time, then the
        /// deletion author number and time. The caller closes the group with a brace, and
        /// timestamps are converted to local time before packing.
        /// </summary>
        private string formatDeletionAndInsertion(ChangeTrackedCharacterData characterData,
                                                                     Dictionary<string, int> authors)
        {
            BridarixStringBuilder ret = new BridarixStringBuilder();
            int timeInsertion = getRTFTime(characterData.TimeStampInsertion.AsLocalDateTime());
            int timeDeletion = getRTFTime(characterData.TimeStampDeletion.AsLocalDateTime());
            ret.Append("{");
            ret.Append(@"\deleted");
            ret.Append(@"\cf0");
            ret.Append(@"\revised");
            ret.Append(@"\revauth" + authors[characterData.AuthorInsertion]);
            ret.Append(@"\revdttm" + timeInsertion);
            ret.Append(@"\revauthdel" + authors[characterData.AuthorDeletion]);
            ret.Append(@"\revdttmdel" + timeDeletion);
            ret.Append(" ");
            return ret.ToString();
        }

        /// <summary>
        /// Opens an insertion-only revision group with the insertion author number and time. The
        /// caller closes it.
        /// </summary>
        private string formatInsertion(ChangeTrackedCharacterData characterData,
                                                                Dictionary<string, int> authors)
        {
            BridarixStringBuilder ret = new BridarixStringBuilder();
            int timeInsertion = getRTFTime(characterData.TimeStampInsertion.AsLocalDateTime());
            ret.Append("{");
            ret.Append(@"\cf0");
            ret.Append(@"\revised");
            ret.Append(@"\revauth" + authors[characterData.AuthorInsertion]);
            ret.Append(@"\revdttm" + timeInsertion);
            ret.Append(" ");
            return ret.ToString();
        }

        /// <summary>
        /// Opens a deletion-only revision group. Unlike the other two it writes no colour and no
        /// \revised word.
        /// </summary>
        private string formatDeletion(ChangeTrackedCharacterData characterData,
                                                                Dictionary<string, int> authors)
        {
            BridarixStringBuilder ret = new BridarixStringBuilder();
            int timeDeletion = getRTFTime(characterData.TimeStampDeletion.AsLocalDateTime());
            ret.Append("{");
            ret.Append(@"\deleted");
            ret.Append(@"\revauthdel" + authors[characterData.AuthorDeletion]);
            ret.Append(@"\revdttmdel" + timeDeletion);
            ret.Append(" ");
            return ret.ToString();
        }

        /// <summary>
        /// Builds one entry per character, holding the author and timestamp of the insertion and
        /// deletion ranges covering it. It walks the ranges alongside the characters and moves to
        /// the next range once the position passes the current range's last index. It advances at
        /// most one range per character, so it relies on the ranges being ordered by start.
        /// Positions outside any range get a single space as author and TimeStamp(0).
        /// </summary>
        private List<ChangeTrackedCharacterData> getCharacterInformation(bool[] insertionFlags, bool[] deletionFlags, Segment changeTracked)
        {

            int indexI = 0;
            int indexD = 0;
            int lastIndexI = changeTracked.Insertions.Length - 1;
            int lastIndexD = changeTracked.Deletions.Length - 1;
            bool noInsertions = changeTracked.Insertions.Length == 0;
            bool noDeletions = changeTracked.Deletions.Length == 0;
            int lastIndexOfITriplet = 0;
            int lastIndexOfDTriplet = 0;
            if (!noInsertions)
            {
                // A range starting at 2 with length 3 covers positions 2 to 4, so
                // lastIndexOfITriplet is 4. At position 5 the next range becomes current.
                lastIndexOfITriplet = changeTracked.Insertions[indexI].Start.Value + changeTracked.Insertions[indexI].Length - 1;
            }
            if (!noDeletions)
            {
                lastIndexOfDTriplet = changeTracked.Deletions[indexD].Start.Value + changeTracked.Deletions[indexD].Length - 1;
            }
            List<ChangeTrackedCharacterData> characterData = new List<ChangeTrackedCharacterData>();
            int lengthText = changeTracked.Text.Length;
            for (int i = 0; i < lengthText; i++)
            {


                if (!noInsertions)
                {
                    // The indexI != lastIndexI test stops the walk at the final range, so later
                    // positions keep referring to that range.
                    if ((i > lastIndexOfITriplet) && (indexI != lastIndexI))
                    {
                        ++indexI;
                        lastIndexOfITriplet = changeTracked.Insertions[indexI].Start.Value + changeTracked.Insertions[indexI].Length - 1;

                    }
                }
                if (!noDeletions)
                {

                    if ((i > lastIndexOfDTriplet) && (indexD != lastIndexD))
                    {
                        ++indexD;
                        lastIndexOfDTriplet = changeTracked.Deletions[indexD].Start.Value + changeTracked.Deletions[indexD].Length - 1;
                    }
                }
                if (insertionFlags[i] && deletionFlags[i])
                {

                    characterData.Add(new ChangeTrackedCharacterData(changeTracked.Insertions[indexI].Author,
                                                                     changeTracked.Insertions[indexI].TimeStamp,
                                                                     changeTracked.Deletions[indexD].Author,
                                                                     changeTracked.Deletions[indexD].TimeStamp));

                }
                else if (insertionFlags[i])
                {

                    characterData.Add(new ChangeTrackedCharacterData(changeTracked.Insertions[indexI].Author,
                                                                     changeTracked.Insertions[indexI].TimeStamp,
                                                                     " ",
                                                                     new TimeStamp(0)));
                }
                else if (deletionFlags[i])
                {

                    characterData.Add(new ChangeTrackedCharacterData(" ",
                                                                     new TimeStamp(0),
                                                                     changeTracked.Deletions[indexD].Author,
                                                                     changeTracked.Deletions[indexD].TimeStamp));

                }
                else
                {

                    // Untracked characters still get an entry, so each list index equals the
                    // character position used in FormatSegmentAsRTF.
                    characterData.Add(new ChangeTrackedCharacterData(" ",
                                                                     new TimeStamp(0),
                                                                     " ",
                                                                     new TimeStamp(0)));
                }


            }
            return characterData;
        }

        /// <summary>
        /// Packs a date and time into one int in the DTTM bit layout that RTF uses after \revdttm.
        /// Minutes take bits 0 to 5, hours 6 to 10, day 11 to 15, month from bit 16, years since
        /// 1900 from bit 20 and day of week from bit 29. Minute 30 and hour 14 give 30 | (14
        /// &lt;&lt; 6) = 926 in the low bits.
        /// </summary>
        private int getRTFTime(DateTime dt)
        {
            int dateTimeTime =
            (dt.Minute & 0x3F) | ((dt.Hour & 0x1F) << 6) |
            ((dt.Day & 0x1F) << 11) | ((dt.Month) << 16) |
            ((dt.Year - 1900) << 20) | (((int)dt.DayOfWeek) << 29);
            return dateTimeTime;
        }
        /// <summary>
        /// A structural tag is written as the literal text {MQ} with escaped braces. It sits inside
        /// a plain group with proofing off and, when FormatTagsWithStyle is set, the tag character
        /// style.
        /// </summary>
        private string formatSegPartAsRtf()
        {
            BridarixStringBuilder s = new BridarixStringBuilder();
            s.Append("{\\plain\\noproof ");
            if (options.FormatTagsWithStyle)
                s.Append(rtfTagFormatting);
            s.Append(@"\{MQ\}");
            s.Append("}");
            return s.ToString();
        }

        /// <summary>
        /// Returns the zero-based position in the source segment's inline tag array that t stands
        /// for; formatITagAsRTF writes this value plus one. It returns -1 in full-text mode, where
        /// the number is not written.
        /// </summary>
        private int getTagIdxForExport(Segment segment, Segment sourceSegment, InlineTag t)
        {
            // if we shall export full text, we write the tag out, it ignores the index
            if (options.ExportITagsFullText)
                return -1;

            // if not full text, we need its index in the segment as an inline tag (its order in the array of inline tags)
            if (object.Equals(segment, sourceSegment))
            {
                // the tag is on the same segment, we can do a simple search
                return Array.FindIndex(segment.ITags, x => object.ReferenceEquals(x, t));
            }
            // if it's not in the same segment, we need to do a little more work
            var sourceList = new List<InlineTag>();
            // Candidates are source tags equal to t by Equals, not by reference.
            for (var i = 0; i < sourceSegment.ITags.Length; ++i)
                if (sourceSegment.ITags[i].Equals(t))
                    sourceList.Add(sourceSegment.ITags[i]);
            if (sourceList.Count == 0)
            {
                // source doesn't contain it, bugfix: 13921,but:
                // quick,fulltag - '~' mismatch: the source document may contain an exception text -> returning tag.length is ok
                return sourceSegment.ITags.Length;
            }
            else if (sourceList.Count == 1)
            {
                // there is only one candidate in the source with this type, that's certainly the one
                return Array.IndexOf(sourceSegment.ITags, sourceList[0]);
            }
            // we have more than one tag of the same type, we need to search for its position in order to figure out which one it corresponds to in the source
            var targetList = new List<InlineTag>();
            for (var i = 0; i < segment.ITags.Length; ++i)
                if (segment.ITags[i].Equals(t))
                    targetList.Add(segment.ITags[i]);

            // t's rank among equal tags in the target picks the source candidate of the same rank,
            // clamped to the candidate range. If t is the third of three equal target tags (index
            // 2) and the source has two candidates, the second candidate is chosen. A not-found
            // result of -1 is raised to 0.
            var sourceTag = sourceList[Math.Min(Math.Max(targetList.FindIndex(x => object.ReferenceEquals(x, t)), 0), sourceList.Count - 1)];
            return Array.FindIndex(sourceSegment.ITags, x => object.ReferenceEquals(x, sourceTag));
        }

        /// <summary>
        /// The bracket characters show the tag kind: a Begin tag is written as {…], an End tag as
        /// […}, and any other type as […]. All of it sits in a no-proofing group, optionally with
        /// the tag style.
        /// </summary>
        private string formatITagAsRTF(InlineTag t, int tagIdx, string docTargetLang)
        {
            BridarixStringBuilder s = new BridarixStringBuilder();
            s.Append(@"{\noproof");
            if (options.FormatTagsWithStyle)
            {
                s.Append(rtfTagFormatting);
            }

            switch (t.TagType)
            {
                case InlineTagTypes.Begin:
                    {
                        s.Append(@"\{");
                        break;
                    }
                default:
                    {
                        s.Append(@"[");
                        break;
                    }
            }

            if (options.ExportITagsFullText)
            {
                s.Append(setStringForDirectRTFStream(t.Name, docTargetLang));
                foreach (AttrValPair av in t.Attributes)
                {
                    s.Append(" ");
                    s.Append(setStringForDirectRTFStream(av.Name, docTargetLang));

                    if (av.IsSeparateRowTranslatable)
                    {
                        // An attribute whose value is translated in a separate row is written as @
                        // followed by that row's GUID instead of its value.
                        s.Append(String.Format("=\"@{0}\"", av.ValueRowGuid));
                    }
                    else if (av.ValueString != null)
                    {
                        s.Append("=\"");
                        string val = av.ValueString;
                        // The value is escaped character by character. [ and { get a backslash, &
                        // and the double quote become entity references, and characters below 32
                        // become numeric references, so a tab is written as &#9;. An attribute
                        // with a null value and no separate row is written as its name only.
                        for (int charIdx = 0; charIdx < val.Length; ++charIdx)
                        {
                            char c = val[charIdx];
                            switch (c)
                            {
                                case '[':
                                case '{':
                                    {
                                        s.Append(setStringForDirectRTFStream(@"\" + c, docTargetLang));
                                        break;
                                    }
                                case '&':
                                    {
                                        s.Append(setStringForDirectRTFStream("&amp;", docTargetLang));
                                        break;
                                    }
                                case '"':
                                    {
                                        s.Append(setStringForDirectRTFStream("&quot;", docTargetLang));
                                        break;
                                    }
                                default:
                                    {
                                        if (c < 32)     // control characters must be escaped as character references
                                            s.Append(setStringForDirectRTFStream(@"&#" + ((int)c).ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + ";", docTargetLang));
                                        else
                                            s.Append(setStringForDirectRTFStream(c.ToString(), docTargetLang));
                                        break;
                                    }
                            }
                        }
                        s.Append('"');
                    }
                }
            }
            else // Export tag indexes instead of full text
            {
                // Index mode writes a one-based number, so tag index 0 appears as [1].
                s.Append((tagIdx + 1).ToString());
            }

            switch (t.TagType)
            {
                case InlineTagTypes.End:
                    {
                        s.Append(@"\}");
                        break;
                    }
                default:
                    {
                        s.Append(@"]");
                        break;
                    }
            }
            s.Append("}");
            return s.ToString();
        }

        /// <summary>
        /// Holds the revision data for one character. Equals compares all four fields, and that
        /// comparison decides where FormatSegmentAsRTF starts a new revision group.
        /// </summary>
        private struct ChangeTrackedCharacterData
        {
            public string AuthorInsertion;
            public string AuthorDeletion;
            public TimeStamp TimeStampInsertion;
            public TimeStamp TimeStampDeletion;
            public ChangeTrackedCharacterData(string authorInsertion,
                                              TimeStamp timeStampInsertion,
                                              string authorDeletion,
                                              TimeStamp timeStampDeletion)
            {
                this.AuthorInsertion = authorInsertion;
                this.TimeStampInsertion = timeStampInsertion;
                this.AuthorDeletion = authorDeletion;
                this.TimeStampDeletion = timeStampDeletion;
            }
            public bool Equals(ChangeTrackedCharacterData input)
            {
                if (AuthorInsertion == input.AuthorInsertion &&
                    AuthorDeletion == input.AuthorDeletion &&
                    TimeStampInsertion == input.TimeStampInsertion &&
                    TimeStampDeletion == input.TimeStampDeletion)
                {
                    return true;
                }
                return false;
            }
        }



    }


}
