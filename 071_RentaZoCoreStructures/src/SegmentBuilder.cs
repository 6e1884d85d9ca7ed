/*
 * Accumulates a flat list of elements (text characters, structural tag placeholders and inline tag
 * placeholders), each with a formatting byte and optional change-track info, and turns a range of
 * it into a Segment. Callers append, insert, edit formatting or trim whitespace, then call
 * ToSegment. ToSegment splits the range wherever the change-track info object changes, normalizes
 * each piece for RTL markers and Hangul jamo, joins text and flags, and emits insertion and
 * deletion ranges. The static helpers build new segments by feeding parts of existing ones through
 * a fresh builder. The CharIndex overloads keep per-character change tracking, while the int
 * overloads read the final view and drop it. The append and insert methods set the marker bit on
 * tag elements and reject it on text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Bridarix.Utils;
using RentaZo.CoreStructures.DocElements;

namespace RentaZo.CoreStructures
{
    // NOTE: proper time stamp functionality was added after this class and the change track info types; just make warnings disappear
#pragma warning disable CS0618

    /// <summary>
    /// Class for creating Segments.
    /// </summary>
    [DebuggerDisplay("{ddt}")]
    public class SegmentBuilder
    {
        #region Nested types

        // Change track info for a single character or inline tag
        [DebuggerDisplay("{ddt}")]
        public class ChangeTrackInfo
        {
            // Delete - in this case, string == ""
            public readonly bool IsDeletion;
            /// <summary>
            /// Author and TimeStamp are copied into the ChangeTrackRange built for every section
            /// that carries this info.
            /// </summary>
            public readonly string Author;
            public readonly TimeStamp TimeStamp;
            /// <summary>
            /// An insertion may carry a deletion layered over it. The constructor rejects every
            /// other nesting, so the chain is at most one level deep.
            /// </summary>
            public readonly ChangeTrackInfo EmbeddedDeletion;

            // Constructor
            public ChangeTrackInfo(string author, TimeStamp timeStamp, bool isDeletion, ChangeTrackInfo embeddedDeletion = null)
            {
                // Validation runs before any field is set, and a null embeddedDeletion skips both
                // checks.
                if (embeddedDeletion != null)
                {
                    if (!embeddedDeletion.IsDeletion)
                        throw new ApplicationException("Embedded insertions are not supported.");
                    if (isDeletion)
                        throw new ApplicationException("Embedded deletions in deletions are not supported.");
                }
                IsDeletion = isDeletion;
                Author = author;
                TimeStamp = timeStamp;
                EmbeddedDeletion = embeddedDeletion;
            }

            /// <summary>
            /// Copies author, time stamp and kind from cti and attaches embeddedDeletion, going
            /// through the main constructor so the same nesting rules apply. Passing null yields a
            /// plain copy, which buildChangeTrackInfoArray produces where a range reaches slots
            /// that were null after non-null ones.
            /// </summary>
            public ChangeTrackInfo(ChangeTrackInfo cti, ChangeTrackInfo embeddedDeletion)
                : this(cti.Author, cti.TimeStamp, cti.IsDeletion, embeddedDeletion)
            { }
        }


        /// <summary>
        /// One run of consecutive elements sharing the same ChangeTrackInfo reference. ToSegment
        /// normalizes each run on its own and then joins the runs.
        /// </summary>
        private class SegmentBuilderSection
        {
            /// <summary>
            /// Text belonging to this section.
            /// </summary>
            public StringBuilder TextBuilder = new StringBuilder();

            /// <summary>
            /// Track info for this piece, shared by all characters in this piece.
            /// </summary>
            public ChangeTrackInfo TrackInfo;

            /// <summary>
            /// Position that this section starts at in "the big list".
            /// </summary>
            public CharIndex StartPos;

            /// <summary>
            /// Contains the formatting flag for each character in TextBuilder.
            /// </summary>
            public byte[] Flags;

            /// <summary>
            /// For each character with an InlineTag, adds the tag to this list.
            /// </summary>
            public List<InlineTag> ITags = new List<InlineTag>();

            /// <summary>
            /// For each character, contains whether the character should be marked as enforced RTL.
            /// The BiDi characters that mark enforcing are added to the document after segment
            /// resegmentation, so at segment creation time we do not create them, but we need to
            /// store the information about them belonging there.
            /// This property is stored here only as long as text pieces are not merged into one
            /// text section, at the end this information gets lost.
            /// </summary>
            public bool[] CharInRtlRange;

            /// <summary>
            /// Bidi adjustment runs first and only when per-character RTL data was supplied. Hangul
            /// composition is always attempted but returns early without jamo. Either step may
            /// change the text length, and each rebuilds Flags so it stays one byte per character.
            /// </summary>
            public void NormalizeRTLAndUnicode(bool globalRtl)
            {
                if (CharInRtlRange != null)
                    adjustBidiMarkers(globalRtl);
                doHangulJamoNormalization(ref TextBuilder, ref Flags);
            }

            /// <summary>
            /// Walks the adjusted string against the original. A character equal to the next
            /// unconsumed original character keeps that character's flag. Any other character
            /// counts as inserted and gets the previous output flag with the marker bit cleared.
            /// Example: original "ab" with flags f0,f1 adjusted to "aXb" gives f0, f0 without
            /// marker, f1.
            /// </summary>
            private void adjustBidiMarkers(bool globalRtl)
            {
                string str = TextBuilder.ToString();
                string str2 = BiDi.AdjustRTL(str, globalRtl, CharInRtlRange);
                TextBuilder = new StringBuilder();
                List<byte> list = new List<byte>();
                int num = 0;
                // Each iteration consumes one character from the front of str2 and appends exactly
                // one character and one flag, so TextBuilder and the list stay the same length.
                while (str2.Length > 0)
                {
                    if (num < str.Length && str2[0] == str[num])
                    {
                        TextBuilder.Append(str2[0]);
                        str2 = str2.Remove(0, 1);
                        list.Add(Flags[num]);
                        num++;
                    }
                    else
                    {
                        TextBuilder.Append(str2[0]);
                        str2 = str2.Remove(0, 1);
                        // The list is empty only when the first adjusted character is new.
                        // Flags[0] exists because sections are never empty.
                        if (list.Count > 0)
                            list.Add(clearMarkerFlag(list[list.Count - 1]));
                        else
                            list.Add(clearMarkerFlag(Flags[0]));
                    }
                }
                Flags = list.ToArray();
            }

            /// <summary>
            /// As used here, movedTags gives for each source character the position it lands at in
            /// the composed string. The dictionary keeps the first source index for every target,
            /// so each composed character takes the flag of the first source character folded into
            /// it. Example: movedTags 0,0,1 with flags A,B,C gives new flags A,C.
            /// </summary>
            private static void doHangulJamoNormalization(ref StringBuilder sb, ref byte[] flags)
            {
                String oldString = sb.ToString();
                if (!Hangul.HasJamo(oldString))
                    return;

                List<int> movedTags = new List<int>();
                String newString = Hangul.Compose(oldString, movedTags);

                Dictionary<int, int> targetSourceTags = new Dictionary<int, int>();
                // IndexOf returns the first occurrence, so every source character mapped to the
                // same target resolves to the earliest one. The ContainsKey check skips the
                // repeats.
                foreach (int t in movedTags)
                    if (!targetSourceTags.ContainsKey(t))
                        targetSourceTags.Add(t, movedTags.IndexOf(t));

                // Each index of the new string must occur as a value in movedTags, otherwise the
                // dictionary lookup throws KeyNotFoundException.
                byte[] newFlags = new byte[newString.Length];
                for (int i = 0; i < newString.Length; i++)
                    newFlags[i] = flags[targetSourceTags[i]];

                flags = newFlags;
                sb = new StringBuilder(newString);
            }

            /// <summary>
            /// The range starts at StartPos, which ToSegment has already set to the section's
            /// offset in the output text.
            /// </summary>
            public ChangeTrackRange CreateChangeTrackedRange()
            {
                return createChangeTrackedRange(TrackInfo);
            }

            /// <summary>
            /// Used for an insertion that also carries a deletion: the same span is reported again
            /// with the deletion's author and time stamp.
            /// </summary>
            public ChangeTrackRange CreateEmbeddedChangeTrackedRange()
            {
                return createChangeTrackedRange(TrackInfo.EmbeddedDeletion);
            }

            private ChangeTrackRange createChangeTrackedRange(ChangeTrackInfo trackInfo)
            {
                // The length comes from the normalized text rather than the element count, so the
                // range matches the characters actually emitted.
                FormattedString fs = new FormattedString(TextBuilder.ToString(), Flags);
                return new ChangeTrackRange(StartPos, fs.Length, trackInfo.Author, trackInfo.TimeStamp);
            }
        }

        /// <summary>
        /// One element of the builder: a text character, the structural tag placeholder or the
        /// inline tag placeholder.
        /// </summary>
        [DebuggerDisplay("{ddt}")]
        private struct DecoratedChar
        {
            public char CharValue;
            /// <summary>
            /// Formatting bits. The append and insert methods set FMT_BIT_MARKER on tag elements
            /// and reject it on text.
            /// </summary>
            public byte Flags;

            /// <summary>
            /// Set by the inline tag methods. ToSegment collects these in element order into the
            /// segment's tag array.
            /// </summary>
            public InlineTag ITag;

            /// <summary>
            /// Null means untracked. Reference identity matters: ToSegment starts a new section
            /// whenever this reference differs from the previous element's, even if the contents
            /// are equal.
            /// </summary>
            public ChangeTrackInfo ChangeTrackInfo;
        }
        #endregion

        /// <summary>
        /// The whole builder state in document order. ToSegment only reads a range of it, so a
        /// builder can be converted several times.
        /// </summary>
        private readonly List<DecoratedChar> elements;

        public SegmentBuilder()
        {
            elements = new List<DecoratedChar>();
        }

        /// <summary>
        /// Counts every element, including tags and characters tracked as deleted, unlike
        /// PlainTextLength.
        /// </summary>
        public int Length { get { return elements.Count; } }

        /// <summary>
        /// Passes straight through to the list. Setting a value below Length throws, as
        /// List&lt;T&gt;.Capacity does.
        /// </summary>
        public int Capacity
        {
            get { return elements.Capacity; }
            set { elements.Capacity = value; }
        }
        /// <summary>
        /// Counts the characters visible in the final text: markers and characters tracked as
        /// deletions are skipped, while tracked insertions count. Example: "ab", an inline tag and
        /// a deleted "c" give 2.
        /// </summary>
        public int PlainTextLength
        {
            get
            {
                int tmp = 0;
                foreach (DecoratedChar e in elements)
                {
                    if ((e.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                        continue;
                    if (e.ChangeTrackInfo != null && e.ChangeTrackInfo.IsDeletion)
                        continue;
                    tmp++;
                }
                return tmp;
            }
        }

        /// <summary>
        /// Each element is converted through GetElementAt and tested with
        /// FormattedChar.IsStructuralTag.
        /// </summary>
        public int StructuralTagCount
        {
            get
            {
                int cnt = 0;
                for (int i = 0; i != elements.Count; ++i)
                {
                    if (GetElementAt(i).IsStructuralTag)
                        ++cnt;
                }
                return cnt;
            }
        }
        /// <summary>
        /// Converts every element. An empty builder yields Segment.Empty.
        /// </summary>
        public Segment ToSegment()
        {
            return ToSegment(0, elements.Count);
        }

        /// <summary>
        /// Without RTL data the bidi step is skipped and only Hangul normalization applies.
        /// </summary>
        public Segment ToSegment(int start, int len)
        {
            return ToSegment(start, len, false, null);
        }

        /// <summary>
        /// Builds the sections, normalizes each, then gives each section a StartPos equal to its
        /// offset in the joined text. Change-track ranges and the flag copy below therefore use
        /// output positions even when normalization changed lengths. When charInRtlRange is given,
        /// it is indexed from start and must hold at least len entries.
        /// </summary>
        public Segment ToSegment(int start, int len, bool globalRtl, bool[] charInRtlRange)
        {
            // Returns before any range check, so a zero length succeeds for any start.
            if (len == 0)
                return Segment.Empty;

            List<SegmentBuilderSection> sections = getTrackChangeSections(start, len, charInRtlRange);

            StringBuilder textBuilder = new StringBuilder();
            List<SegmentBuilderSection> postprocessedSections = new List<SegmentBuilderSection>();
            List<ChangeTrackRange> insertions = new List<ChangeTrackRange>();
            List<ChangeTrackRange> deletions = new List<ChangeTrackRange>();
            foreach (SegmentBuilderSection sec in sections)
            {
                // Must run before StartPos is reassigned and the text appended, because it may
                // replace TextBuilder and Flags with versions of a different length.
                sec.NormalizeRTLAndUnicode(globalRtl);

                // Update start position.
                sec.StartPos.Value = textBuilder.Length;

                textBuilder.Append(sec.TextBuilder);

                // Save this section for later processing of tags and formatting.
                postprocessedSections.Add(sec);

                // Save track info.
                addToChangeTrackLists(insertions, deletions, sec);
            }

            // If there will be only one text piece, we can save lot of duplication and thus
            // memory by not merging the pieces and the initial array, but just reuse it.
            FormattedString resultString;
            InlineTag[] resultTags;
            // With one section, its Flags array already matches the whole text and goes to
            // FormattedString unchanged.
            if (postprocessedSections.Count == 1)
            {
                resultString = new FormattedString(textBuilder.ToString(), postprocessedSections[0].Flags);
                resultTags = postprocessedSections[0].ITags.ToArray();
            }
            else
            {
                // Multiple pieces >> string catenation has occurred, need to build formatting byte array.
                List<InlineTag> inTags = new List<InlineTag>();
                // The flags of each section are copied at its output offset, and tags are gathered
                // in section order, which is element order.
                byte[] flags = new byte[textBuilder.Length];
                foreach (SegmentBuilderSection ppSec in postprocessedSections)
                {
                    int numChars = ppSec.TextBuilder.Length;
                    for (int i = 0; i < numChars; ++i) // There are no empty sections.
                        flags[ppSec.StartPos.Value + i] = ppSec.Flags[i];
                    inTags.AddRange(ppSec.ITags);
                }
                resultString = new FormattedString(textBuilder.ToString(), flags);
                resultTags = inTags.ToArray();
            }

            // Normal case >> no changetrack
            if (insertions.Count == 0 && deletions.Count == 0)
                return new Segment(resultString, resultTags, null);

            // Otherwise create the change tracking data first.
            return new Segment(resultString, resultTags, new ChangeTrackData(insertions.ToArray(), deletions.ToArray()));
        }

        /// <summary>
        /// A tracked section yields one range of its own kind. An insertion with an embedded
        /// deletion yields both an insertion and a deletion over the same span. Untracked sections
        /// add nothing.
        /// </summary>
        private static void addToChangeTrackLists(List<ChangeTrackRange> insertions, List<ChangeTrackRange> deletions, SegmentBuilderSection sec)
        {
            if (sec.TrackInfo != null)
            {
                if (sec.TrackInfo.IsDeletion)
                    deletions.Add(sec.CreateChangeTrackedRange());
                else
                    insertions.Add(sec.CreateChangeTrackedRange());

                if (sec.TrackInfo.EmbeddedDeletion != null)
                    deletions.Add(sec.CreateEmbeddedChangeTrackedRange());
            }
        }

        /// <summary>
        /// Takes the flags of the last element, or 0 on an empty builder. The byte overload sets
        /// the marker bit in any case.
        /// </summary>
        public void AppendStructuralTag(ChangeTrackInfo trackInfo = null)
        {
            if (elements.Count > 0)
                AppendStructuralTag(elements[elements.Count - 1].Flags, trackInfo);
            else
                AppendStructuralTag((byte)0, trackInfo);
        }

        public void AppendStructuralTag(bool bold, bool italic, bool underline, bool superscript, bool subscript, ChangeTrackInfo trackInfo = null)
        {
            AppendStructuralTag(getFlagByte(bold, italic, underline, superscript, subscript), trackInfo);
        }


        /// <summary>
        /// Always forces the marker bit, so callers may pass plain formatting bits.
        /// </summary>
        public void AppendStructuralTag(byte flags, ChangeTrackInfo trackInfo = null)
        {
            DecoratedChar e;
            e.CharValue = FormattedChar.STRUCTURAL_TAG_CHAR;
            e.ITag = null;
            flags |= FormattedChar.FMT_BIT_MARKER;
            e.Flags = flags;
            e.ChangeTrackInfo = trackInfo;
            elements.Add(e);
        }

        /// <summary>
        /// The text inherits the last element's flags with the marker bit cleared, so text after a
        /// tag picks up that tag's formatting. On an empty builder the text is unformatted.
        /// </summary>
        public void AppendString(string str, ChangeTrackInfo trackInfo = null)
        {
            if (elements.Count > 0)
                AppendString(str, clearMarkerFlag(elements[elements.Count - 1].Flags), trackInfo);
            else
                AppendString(str, (byte)0, trackInfo);
        }

        /// <summary>
        /// Same inheritance rule as AppendString, without change tracking.
        /// </summary>
        public void AppendChar(char c)
        {
            AppendChar(c, (ChangeTrackInfo)null);
        }

        /// <summary>
        /// Inherits the last element's formatting exactly as AppendString does, but for a single
        /// character.
        /// </summary>
        public void AppendChar(char c, ChangeTrackInfo trackInfo)
        {
            if (elements.Count > 0)
                AppendChar(c, clearMarkerFlag(elements[elements.Count - 1].Flags), trackInfo);
            else
                AppendChar(c, (byte)0, trackInfo);
        }

        /// <summary>
        /// Only character values are used: the string's own formatting is ignored, and each
        /// character inherits the previous element's flags as in AppendChar.
        /// </summary>
        public void Append(FormattedString fString)
        {
            for (int i = 0; i < fString.Length; ++i)
                AppendChar(fString[i].CharValue);
        }

        /// <summary>
        /// The whitespace parts are appended untracked through AppendFormattedString, which throws
        /// on inline tags. The segment keeps its change tracking through the CharIndex overload of
        /// AppendSubsegment.
        /// </summary>
        public void Append(FormattedString startingWhitespaces, Segment seg, FormattedString endingWhitespaces, bool appendOneEndingStructTag)
        {
            AppendFormattedString(startingWhitespaces);
            AppendSegment(seg);
            AppendFormattedString(endingWhitespaces);
            if (appendOneEndingStructTag)
                AppendStructuralTag(null);
        }

        /// <summary>
        /// Works in change-tracked coordinates (CharIndex and Text.Length), so deleted characters
        /// and existing insertion and deletion info are copied too.
        /// </summary>
        public void AppendSegment(Segment seg)
        {
            AppendSubsegment(seg, CharIndex.Zero, seg.Text.Length);
        }

        /// <summary>
        /// Throws before appending anything if the marker bit is present, and an empty string
        /// appends nothing. All characters share one trackInfo reference, so they stay in one
        /// section.
        /// </summary>
        public void AppendString(String str, byte flags, ChangeTrackInfo trackInfo = null)
        {
            if ((flags & FormattedChar.FMT_BIT_MARKER) != 0)
                throw new ArgumentException("FMT_BIT_MARKER is not permitted on text");

            foreach (char c in str)
                AppendChar(c, flags, trackInfo);
        }

        public void AppendInlineTag(InlineTag it)
        {
            AppendInlineTag(it, (ChangeTrackInfo)null);
        }

        /// <summary>
        /// Inherits the last element's formatting like AppendString. The byte overload then adds
        /// the marker bit and rejects a null tag.
        /// </summary>
        public void AppendInlineTag(InlineTag it, ChangeTrackInfo trackInfo)
        {
            if (elements.Count > 0)
                AppendInlineTag(it, clearMarkerFlag(elements[elements.Count - 1].Flags), trackInfo);
            else
                AppendInlineTag(it, (byte)0, trackInfo);
        }

        public void AppendInlineTag(InlineTag it, bool bold, bool italic, bool underline, bool superscript, bool subscript, ChangeTrackInfo trackInfo = null)
        {
            AppendInlineTag(it, getFlagByte(bold, italic, underline, superscript, subscript), trackInfo);
        }

        public void AppendChar(char c, bool bold, bool italic, bool underline, bool superscript, bool subscript, ChangeTrackInfo trackInfo = null)
        {
            AppendChar(c, getFlagByte(bold, italic, underline, superscript, subscript), trackInfo);
        }

        public void AppendString(string str, bool bold, bool italic, bool underline, bool superscript, bool subscript, ChangeTrackInfo trackInfo = null)
        {
            AppendString(str, getFlagByte(bold, italic, underline, superscript, subscript), trackInfo);
        }


        /// <summary>
        /// The ~ operator promotes the byte to a negative int, so the unchecked cast is needed to
        /// get back a byte mask with every bit set except the marker.
        /// </summary>
        private static byte clearMarkerFlag(byte flag)
        {
            var mask = unchecked((byte)~FormattedChar.FMT_BIT_MARKER);
            var flag2 = (byte)(flag & mask);
            return flag2;
        }

        /// <summary>
        /// Maps the five formatting booleans to their bits. The marker bit is never set here.
        /// </summary>
        private static byte getFlagByte(bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            byte f = 0;
            if (bold) f |= FormattedChar.FMT_BIT_BOLD;
            if (italic) f |= FormattedChar.FMT_BIT_ITALIC;
            if (underline) f |= FormattedChar.FMT_BIT_UNDERLINE;
            if (superscript) f |= FormattedChar.FMT_BIT_SUPER;
            if (subscript) f |= FormattedChar.FMT_BIT_SUB;
            return f;
        }

        /// <summary>
        /// Reads only the five formatting properties, so the marker bit and any other bits of the
        /// source are dropped. Callers add the marker back for tags.
        /// </summary>
        private static byte getFlagByte(FormattedChar ch)
        {
            byte f = 0;
            if (ch.IsFmtBold) f |= FormattedChar.FMT_BIT_BOLD;
            if (ch.IsFmtItalic) f |= FormattedChar.FMT_BIT_ITALIC;
            if (ch.IsFmtUnderline) f |= FormattedChar.FMT_BIT_UNDERLINE;
            if (ch.IsFmtSuper) f |= FormattedChar.FMT_BIT_SUPER;
            if (ch.IsFmtSub) f |= FormattedChar.FMT_BIT_SUB;
            return f;
        }


        /// <summary>
        /// Rejecting the marker bit keeps text and tag elements distinguishable by their flags
        /// alone.
        /// </summary>
        public void AppendChar(char c, byte flags, ChangeTrackInfo trackInfo = null)
        {
            if ((flags & FormattedChar.FMT_BIT_MARKER) != 0)
                throw new ArgumentException("FMT_BIT_MARKER is not permitted on text");

            DecoratedChar e;
            e.CharValue = c;
            e.ITag = null;
            e.Flags = flags;
            e.ChangeTrackInfo = trackInfo;
            elements.Add(e);
        }

        /// <summary>
        /// The marker bit is forced on, so the inherited or given formatting bits are kept
        /// alongside it.
        /// </summary>
        public void AppendInlineTag(InlineTag it, byte flags, ChangeTrackInfo trackInfo = null)
        {
            if (it == null)
                throw new ArgumentNullException("it");

            DecoratedChar e;
            e.CharValue = Segment.INLINETAG_CHAR;
            e.ITag = it;
            flags |= FormattedChar.FMT_BIT_MARKER;
            e.Flags = flags;
            e.ChangeTrackInfo = trackInfo;
            elements.Add(e);
        }

        /// <summary>
        /// A structural tag keeps its formatting and gets the marker bit back through
        /// AppendStructuralTag. Inline tags are refused because a FormattedChar carries no
        /// InlineTag object.
        /// </summary>
        public void AppendFormattedChar(FormattedChar c, ChangeTrackInfo trackInfo = null)
        {
            if (c.IsInlineTag)
                throw new ArgumentException("Inline tags cannot be added as formatted characters; use proper Append function.");
            if (c.IsStructuralTag)
                AppendStructuralTag(getFlagByte(c), trackInfo);
            else
                AppendChar(c.CharValue, getFlagByte(c), trackInfo);
        }
        /// <summary>
        /// Appends untracked. If an inline tag is met, the characters before it are already
        /// appended when the exception is thrown.
        /// </summary>
        public void AppendFormattedString(FormattedString fs)
        {
            foreach (FormattedChar c in fs)
                AppendFormattedChar(c);
        }

        /// <summary>
        /// pos equal to Length appends at the end. Flags are rebuilt from the five formatting
        /// properties, plus the marker bit for a structural tag.
        /// </summary>
        public void InsertFormattedChar(int pos, FormattedChar c, ChangeTrackInfo trackInfo = null)
        {
            if (pos < 0 || pos > elements.Count)
                throw new ArgumentOutOfRangeException("pos");
            if (c.IsInlineTag)
                throw new ArgumentException("Inline tags cannot be inserted as formatted characters; use proper Insert function.");

            DecoratedChar dc;
            if (c.IsStructuralTag)
            {
                dc.CharValue = FormattedChar.STRUCTURAL_TAG_CHAR;
                dc.ITag = null;
                dc.Flags = (byte)(getFlagByte(c) | FormattedChar.FMT_BIT_MARKER);
                dc.ChangeTrackInfo = trackInfo;
                elements.Insert(pos, dc);
            }
            else
            {
                dc.CharValue = c.CharValue;
                dc.ITag = null;
                dc.Flags = getFlagByte(c);
                dc.ChangeTrackInfo = trackInfo;
                elements.Insert(pos, dc);
            }
        }


        /// <summary>
        /// Only text characters can be replaced. The element's flags and change-track info are
        /// kept.
        /// </summary>
        public void ReplaceCharacterAt(int pos, char c)
        {
            if (pos < 0 || pos >= elements.Count)
                throw new ArgumentOutOfRangeException("pos");
            if ((elements[pos].Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                throw new ArgumentException("Cannot replace a marker with a character.");

            if (elements[pos].ITag != null)
                throw new ArgumentException("Cannot replace a marker with a character.");

            DecoratedChar e = elements[pos];
            e.CharValue = c;
            elements[pos] = e;
        }

        /// <summary>
        /// c supplies only the formatting bits; its character value is not used, and the
        /// placeholder character is stored instead.
        /// </summary>
        public void InsertInlineTag(int pos, InlineTag it, FormattedChar c, ChangeTrackInfo trackInfo = null)
        {
            if (pos < 0 || pos > elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            DecoratedChar e;
            e.CharValue = Segment.INLINETAG_CHAR;
            e.ITag = it;
            e.Flags = getFlagByte(c);
            e.Flags |= FormattedChar.FMT_BIT_MARKER;
            e.ChangeTrackInfo = trackInfo;
            elements.Insert(pos, e);
        }

        /// <summary>
        /// Clears the given bits over start to start+length-1, then sets them again if value is
        /// true; all other bits are untouched. Example: an element with bold and italic, flags
        /// equal to the bold bit and value false, keeps only italic.
        /// </summary>
        public void SetFormatting(int start, int length, byte flags, bool value)
        {
            if ((flags & FormattedChar.FMT_BIT_MARKER) != 0)
                throw new ArgumentException("Function cannot be used to change marker flag.");

            // XOR with 0xff inverts just the requested bits, giving the mask of bits to keep.
            byte mask = (byte)(0xff ^ flags);
            for (int i = start; i != start + length; ++i)
            {
                DecoratedChar seg = elements[i];
                seg.Flags &= mask;
                elements[i] = seg;
            }
            if (value)
            {
                for (int i = start; i != start + length; ++i)
                {
                    DecoratedChar seg = elements[i];
                    seg.Flags |= flags;
                    elements[i] = seg;
                }
            }
        }

        /// <summary>
        /// Removes a text or structural tag element. Inline tags are refused because the returned
        /// FormattedChar cannot carry the tag object. The removed element's change-track info is
        /// discarded.
        /// </summary>
        public FormattedChar RemoveAt(int pos)
        {
            if (pos < 0 || pos >= elements.Count)
                throw new ArgumentOutOfRangeException("pos");
            DecoratedChar fc = elements[pos];
            if (fc.ITag != null)
                throw new InvalidOperationException("Function cannot be used to remove an inline tag.");
            elements.RemoveAt(pos);
            return new FormattedChar(fc.CharValue, fc.Flags);
        }

        /// <summary>
        /// The result carries only the character and flags, without the inline tag object or
        /// change-track info.
        /// </summary>
        public FormattedChar GetElementAt(int pos)
        {
            if (pos < 0 || pos >= elements.Count)
                throw new ArgumentOutOfRangeException("pos");
            DecoratedChar dc = elements[pos];
            return new FormattedChar(dc.CharValue, dc.Flags);
        }

        public InlineTag GetInlineTagAt(int pos)
        {
            if (pos < 0 || pos >= elements.Count)
                throw new ArgumentOutOfRangeException("pos");
            DecoratedChar dc = elements[pos];

            // Inline tags are recognized by the placeholder character, not by the ITag field.
            if (dc.CharValue != Segment.INLINETAG_CHAR)
                throw new ArgumentException("not an Inline Tag");
            return dc.ITag;
        }

        /// <summary>
        /// A marker never counts as whitespace, whatever its placeholder character is.
        /// </summary>
        public bool IsWhiteSpace(int pos)
        {
            if (pos < 0 || pos >= elements.Count)
                throw new ArgumentOutOfRangeException("pos");
            FormattedChar fc = GetElementAt(pos);
            return !fc.IsMarker && CharType.IsWhiteSpace(fc.CharValue);
        }


        /// <summary>
        /// Resets every formatting bit but keeps the marker bit, so tags stay tags.
        /// </summary>
        public void RemoveAllCharFormats()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                DecoratedChar c = elements[i];
                byte flags = 0;
                if ((c.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                    flags |= FormattedChar.FMT_BIT_MARKER;
                elements[i] = new DecoratedChar { CharValue = c.CharValue, ITag = c.ITag, Flags = flags, ChangeTrackInfo = c.ChangeTrackInfo };
            }
        }

        /// <summary>
        /// The marker bit is added to the keep-mask so tag elements retain it, and every other bit
        /// not in flags is cleared. Example: keeping bold and italic on a bold underlined character
        /// leaves it bold.
        /// </summary>
        public void KeepOnlyCharFormatsOfType(byte flags)
        {
            flags |= FormattedChar.FMT_BIT_MARKER;
            for (int i = 0; i < elements.Count; i++)
            {
                DecoratedChar c = elements[i];
                elements[i] = new DecoratedChar
                {
                    CharValue = c.CharValue,
                    ITag = c.ITag,
                    Flags = (byte)(c.Flags & flags),
                    ChangeTrackInfo = c.ChangeTrackInfo,
                };
            }
        }

        /// <summary>
        /// The marker bit is stripped from the request and each element's own marker bit is kept.
        /// Example: passing bold plus marker makes text bold and tags bold plus marker.
        /// </summary>
        public void SetFormatingOfAllChars(byte flags)
        {
            // Subtracting from 0xFF gives the byte complement of the marker mask.
            flags &= 0xFF - FormattedChar.FMT_BIT_MARKER;
            for (int i = 0; i < elements.Count; i++)
            {
                DecoratedChar c = elements[i];
                byte flags2 = (byte)(flags | (c.Flags & FormattedChar.FMT_BIT_MARKER));
                elements[i] = new DecoratedChar
                {
                    CharValue = c.CharValue,
                    ITag = c.ITag,
                    Flags = flags2,
                    ChangeTrackInfo = c.ChangeTrackInfo
                };
            }
        }

        /// <summary>
        /// Only marker elements whose character is one of the two tag placeholders are reset to the
        /// bare marker bit. Text is left as it is.
        /// </summary>
        public void RemoveAllCharFormatsFromMarkers()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                DecoratedChar c = elements[i];
                if ((c.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                {
                    if (c.CharValue == Segment.INLINETAG_CHAR || c.CharValue == Segment.STRUCTURALTAG_CHAR)
                    {
                        byte flags = FormattedChar.FMT_BIT_MARKER;
                        elements[i] = new DecoratedChar
                        {
                            CharValue = c.CharValue,
                            ITag = c.ITag,
                            Flags = flags,
                            ChangeTrackInfo = c.ChangeTrackInfo
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Gives each run of consecutive marker elements the formatting of the text element that
        /// follows it. A run ending the list instead takes the formatting of the last text before
        /// it. Example: plain "ab", tags {0}{1}, then bold "CD" gives both tags bold formatting.
        /// </summary>
        public void BackPropFormatsToTags()
        {
            //When formatted with CTRL+B it will create the next pattern: Normal text-> tags -> bold text (like B {0} {1} /B) This method does more compatible pattern B-> {0} {1} -> /B
            int markerStart = -1;
            // -1 means no run is open. markerEnd + 1 is then 0, which the i != 0 check below
            // excludes.
            int markerEnd = -1;
            byte lastFormat = 0;
            // Stays true until a text element is seen, so a trailing run with no text before it is
            // left unchanged.
            bool firstSegment = true;
            for (int i = 0; i < elements.Count; i++)
            {
                DecoratedChar c = elements[i];
                if ((c.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                {
                    //-> {0} {1} /B
                    if (markerStart == -1)
                        markerStart = i;
                    // Every marker extends the current run, and the first marker of a run also
                    // fixes markerStart.
                    markerEnd = i;
                    // FINAL tag {0} {1}
                    if (i == elements.Count - 1 && !firstSegment)
                        SetFormattings(markerStart, markerEnd, lastFormat);
                }
                else
                {
                    //-> {0} {1} /B ->
                    //i != 0 is for protecting text at the beginning
                    if (i == markerEnd + 1 && i != 0)
                    {
                        // The run is closed by the text element right after it. Resetting both
                        // ends means no later text element can match markerEnd + 1 unless a new
                        // run has opened.
                        SetFormattings(markerStart, markerEnd, c.Flags);
                        markerStart = markerEnd = -1;
                    }
                    // Kept for a run that reaches the end of the list.
                    lastFormat = c.Flags;
                    firstSegment = false;
                }
            }
        }

        /// <summary>
        /// Applies each interpreted flag of formatFlags over the inclusive range start to end,
        /// setting the bits present and clearing the absent ones. Bits outside the interpreted list
        /// stay as they were.
        /// </summary>
        private void SetFormattings(int start, int end, byte formatFlags)
        {
            //We will set all the possible types
            foreach (byte formatFlag in FormattedChar.InterpretedFormattingFlags)
            {
                bool value = (formatFlags & formatFlag) != 0;
                SetFormatting(start, end - start + 1, formatFlag, value);
            }
        }

        /// <summary>
        /// Copies a range into a new builder. The copies share ITag and ChangeTrackInfo references
        /// with this builder, since only the struct is copied. Because of the checks, an empty
        /// builder always throws and length must be positive.
        /// </summary>
        public SegmentBuilder Subsegment(int start, int length)
        {
            if (start < 0 || start >= Length)
                throw new ArgumentException("Start position outside text.");

            if (start + length > Length)
                throw new ArgumentException("End of requested range beyond end of text.");

            if (length <= 0)
                throw new ArgumentException("Length must be greater than zero.");

            SegmentBuilder sb = new SegmentBuilder();
            // Preallocated because the exact count is known.
            sb.elements.Capacity = length;
            for (int i = start; i != start + length; ++i)
            {
                DecoratedChar seg = elements[i];
                DecoratedChar e = new DecoratedChar
                {
                    CharValue = seg.CharValue,
                    Flags = seg.Flags,
                    ITag = seg.ITag,
                    ChangeTrackInfo = seg.ChangeTrackInfo
                };
                sb.elements.Add(e);
            }
            return sb;
        }

        /// <summary>
        /// Trims both ends and discards the removed whitespace.
        /// </summary>
        public void TrimWhitespace()
        {
            FormattedString fs1, fs2;
            TrimWhitespace(out fs1, out fs2);
        }

        /// <summary>
        /// Removes leading and trailing whitespace text, stopping on each side at the first marker
        /// or non-whitespace element, and returns the removed parts with their flags. Example: two
        /// spaces, "a", one space gives startingWS of two spaces, endingWS of one, and leaves "a".
        /// </summary>
        public void TrimWhitespace(out FormattedString startingWS, out FormattedString endingWS)
        {
            int numCharsFromLeft = 0;
            // how many from the left?
            int i;
            for (i = 0; i != elements.Count; ++i)
            {
                DecoratedChar dc = elements[i];
                if ((dc.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                    break;
                if (!char.IsWhiteSpace(dc.CharValue))
                    break;
                ++numCharsFromLeft;
            }

            // how many from the right?
            int numCharsFromRight = 0;
            // If every element is whitespace, the left count already covers all of them, so the
            // right scan is skipped and nothing is counted twice.
            if (numCharsFromLeft != elements.Count)
            {
                for (int j = elements.Count - 1; j >= 0; --j)
                {
                    DecoratedChar dc = elements[j];
                    if ((dc.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                        break;
                    if (!char.IsWhiteSpace(dc.CharValue))
                        break;
                    ++numCharsFromRight;
                }
            }

            // Extract from the left
            StringBuilder sbStarting = new StringBuilder(numCharsFromLeft);
            byte[] startingFlags = new byte[numCharsFromLeft];
            for (i = 0; i != numCharsFromLeft; ++i)
            {
                sbStarting.Append(elements[i].CharValue);
                startingFlags[i] = elements[i].Flags;
            }
            // Extract from the right
            StringBuilder sbEnding = new StringBuilder(numCharsFromRight);
            byte[] endingFlags = new byte[numCharsFromRight];
            // itEl walks the trailing whitespace in the builder, while itPtr fills endingFlags
            // from 0.
            int itEl = elements.Count - numCharsFromRight, itPtr = 0;
            while (itEl != elements.Count)
            {
                sbEnding.Append(elements[itEl].CharValue);
                endingFlags[itPtr] = elements[itEl].Flags;
                ++itEl;
                ++itPtr;
            }
            // Create results
            startingWS = new FormattedString(sbStarting.ToString(), startingFlags);
            endingWS = new FormattedString(sbEnding.ToString(), endingFlags);
            // Do the trim
            if (numCharsFromRight > 0)
                elements.RemoveRange(elements.Count - numCharsFromRight, numCharsFromRight);
            // Both counts were fixed before removal, so removing the right part first leaves the
            // left range at index 0 unchanged.
            if (numCharsFromLeft > 0)
                elements.RemoveRange(0, numCharsFromLeft);
        }

        /// <summary>
        /// Strips whitespace that this builder and targetSegment share at the same offsets from
        /// either end. A position counts only if both elements are non-markers, both whitespace,
        /// and the same character. The same counts are removed from both builders, and the returned
        /// strings come from this builder. Example: space space x space against space tab y space
        /// gives one from each side.
        /// </summary>
        public void TrimCommonWhitespace(ref SegmentBuilder targetSegment, out FormattedString startingWS, out FormattedString endingWS)
        {
            int numCommonCharsFromLeft = 0;
            // Scans are limited to the shorter builder so both lists can be indexed at every step.
            var maxLength = Math.Min(elements.Count, targetSegment.elements.Count);
            // how many from the left?
            for (int i = 0; i < maxLength; i++)
            {
                DecoratedChar f1 = elements[i];
                DecoratedChar f2 = targetSegment.elements[i];
                if ((f1.Flags & FormattedChar.FMT_BIT_MARKER) != 0 || (f2.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                    break;
                if (!char.IsWhiteSpace(f1.CharValue) || !char.IsWhiteSpace(f2.CharValue) || f1.CharValue != f2.CharValue)
                    break;
                ++numCommonCharsFromLeft;
            }

            // how many from the right?
            int numCommonCharsFromRight = 0;
            // If the shorter builder is wholly common leading whitespace, the right scan is
            // skipped so no position is counted twice.
            if (numCommonCharsFromLeft != maxLength)
            {
                for (int i = 0; i < maxLength; i++)
                {
                    DecoratedChar dc1 = elements[elements.Count - 1 - i];
                    DecoratedChar dc2 = targetSegment.elements[targetSegment.elements.Count - 1 - i];
                    if ((dc1.Flags & FormattedChar.FMT_BIT_MARKER) != 0 || (dc2.Flags & FormattedChar.FMT_BIT_MARKER) != 0)
                        break;
                    if (!char.IsWhiteSpace(dc1.CharValue) || !char.IsWhiteSpace(dc2.CharValue) || dc1.CharValue != dc2.CharValue)
                        break;
                    ++numCommonCharsFromRight;
                }
            }

            // Extract common ws from the left
            StringBuilder sbStarting = new StringBuilder(numCommonCharsFromLeft);
            byte[] startingFlags = new byte[numCommonCharsFromLeft];
            for (int i = 0; i != numCommonCharsFromLeft; ++i)
            {
                sbStarting.Append(elements[i].CharValue);
                startingFlags[i] = elements[i].Flags;
            }
            // Extract the common ws from the right
            StringBuilder sbEnding = new StringBuilder(numCommonCharsFromRight);
            byte[] endingFlags = new byte[numCommonCharsFromRight];
            for (int i = 0; i < numCommonCharsFromRight; ++i)
            {
                sbEnding.Append(elements[elements.Count - numCommonCharsFromRight + i].CharValue);
                endingFlags[i] = elements[elements.Count - numCommonCharsFromRight + i].Flags;
            }
            // Create results
            startingWS = new FormattedString(sbStarting.ToString(), startingFlags);
            endingWS = new FormattedString(sbEnding.ToString(), endingFlags);
            // Do the trim
            if (numCommonCharsFromRight > 0)
            {
                elements.RemoveRange(elements.Count - numCommonCharsFromRight, numCommonCharsFromRight);
                targetSegment.elements.RemoveRange(targetSegment.elements.Count - numCommonCharsFromRight, numCommonCharsFromRight);
            }
            if (numCommonCharsFromLeft > 0)
            {
                elements.RemoveRange(0, numCommonCharsFromLeft);
                targetSegment.elements.RemoveRange(0, numCommonCharsFromLeft);
            }
        }

        /// <summary>
        /// Characters are unformatted and untracked. An empty string yields Segment.Empty through
        /// ToSegment.
        /// </summary>
        public static Segment CreateFromString(string text)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendString(text);
            return sb.ToSegment();
        }

        /// <summary>
        /// Reuses the segment's text and tags and replaces any existing change tracking with one
        /// insertion over seg.Length, stamped with the current UTC time.
        /// </summary>
        public static Segment CreateFullInsertionOfSegment(Segment seg, string auhtor)
        {
            ChangeTrackRange[] insertions = new ChangeTrackRange[]
            {
                new ChangeTrackRange(CharIndex.Zero, seg.Length, auhtor, TimeStamp.UtcNow)
            };
            return new Segment(seg.Text, seg.ITags, new ChangeTrackData(insertions, null));
        }

        /// <summary>
        /// Reuses text and tags and replaces any existing tracking with one deletion over
        /// seg.Length, stamped with the current UTC time.
        /// </summary>
        public static Segment CreateFullDeletionOfSegment(Segment seg, string auhtor)
        {
            ChangeTrackRange[] deletions = new ChangeTrackRange[]
            {
                new ChangeTrackRange(CharIndex.Zero, seg.Length, auhtor, TimeStamp.UtcNow)
            };
            return new Segment(seg.Text, seg.ITags, new ChangeTrackData(null, deletions));
        }

        /// <summary>
        /// False when there are no insertion ranges. Otherwise true only if the ranges together
        /// cover every position up to s.Length, whether they overlap or are split.
        /// </summary>
        public static bool IsFullInsertion(Segment s)
        {
            if (s.Insertions.Length == 0)
                return false;

            return isSegmentFullyCoveredByRanges(s.Length, s.Insertions);
        }

        /// <summary>
        /// False when there are no deletion ranges. Otherwise every position must be covered by
        /// some deletion.
        /// </summary>
        public static bool IsFullDeletion(Segment s)
        {
            if (s.Deletions.Length == 0)
                return false;

            return isSegmentFullyCoveredByRanges(s.Length, s.Deletions);
        }

        /// <summary>
        /// Expands the ranges into one flag per position and fails on the first uncovered one.
        /// </summary>
        private static bool isSegmentFullyCoveredByRanges(int length, ChangeTrackRange[] ranges)
        {
            bool[] isCovered = ChangeTrackData.BuildBoolArrayFromRanges(length, ranges);
            foreach (bool bAt in isCovered)
                if (!bAt)
                    return false;
            return true;
        }

        /// <summary>
        /// Raw character values joined for the debugger: tags show as their placeholder characters,
        /// and formatting and tracking are not shown.
        /// </summary>
        private string ddt
        {
            get
            {
                string val = "";
                foreach (DecoratedChar dc in elements)
                    val += dc.CharValue;
                return val;
            }
        }

        /// <summary>
        /// position is a final-text index. The int overloads copy from the final view, so the
        /// copied parts lose change tracking and only the inserted characters carry ctInfo.
        /// Example: "abc", position 1 and "X" give "aXbc".
        /// </summary>
        public static Segment InsertString(Segment seg, string stringToBeInserted, int position, bool bold, bool italic, bool underline, bool superscript, bool subscript, ChangeTrackInfo ctInfo = null)
        {
            SegmentBuilder segBuilder = new SegmentBuilder();
            segBuilder.AppendSubsegment(seg, 0, position);

            for (int i = 0; i < stringToBeInserted.Length; i++)
                segBuilder.AppendChar(stringToBeInserted[i], bold, italic, underline, superscript, subscript, ctInfo);

            segBuilder.AppendSubsegment(seg, position, seg.FinalText.Length - position);

            return segBuilder.ToSegment();
        }

        /// <summary>
        /// Final-text coordinates: the result carries no change tracking.
        /// </summary>
        public static Segment Subsegment(Segment segment, int start, int length)
        {
            return Subsegment(segment.FinalView, start, length);
        }

        /// <summary>
        /// Copies length final-view elements starting at start, untracked, and converts them.
        /// </summary>
        public static Segment Subsegment(SegmentFinalView segment, int start, int length)
        {
            var builder = new SegmentBuilder();
            builder.AppendSubsegment(segment, start, length);
            return builder.ToSegment();
        }

        /// <summary>
        /// Change-tracked coordinates: deleted characters and per-character tracking are kept.
        /// </summary>
        public static Segment Subsegment(Segment chtSeg, CharIndex start, int length)
        {
            var builder = new SegmentBuilder();
            builder.AppendSubsegment(chtSeg, start, length);
            return builder.ToSegment();
        }

        /// <summary>
        /// Copies from start to the end of the final text.
        /// </summary>
        public void AppendSubsegment(Segment seg, int start)
        {
            AppendSubsegment(seg, start, seg.FinalView.Length - start);
        }

       
        public void AppendSubsegment(Segment segment, int start, int length)
        {
            AppendSubsegment(segment.FinalView, start, length);
        }
        
        /// <summary>
        /// Untracked copy. Tags keep the source flags, while text flags are rebuilt from the five
        /// formatting properties by AppendFormattedChar.
        /// </summary>
        public void AppendSubsegment(SegmentFinalView segment, int start, int length)
        {
            for (int i = start; i < start + length; i++)
            {
                FormattedChar thisChar = segment[i];

                if (thisChar.IsStructuralTag)
                    AppendStructuralTag(thisChar.Flags);
                else if (thisChar.IsInlineTag)
                    AppendInlineTag(segment.GetInlineTagAtPos(i), thisChar.Flags);
                else
                    AppendFormattedChar(thisChar);
            }
        }

        /// <summary>
        /// Like copying the whole final view, except inline tags get no formatting bits, only the
        /// marker bit AppendInlineTag adds.
        /// </summary>
        public void AppendSegmentWithoutInlineTagFormatting(SegmentFinalView segment)
        {
            for (int i = 0; i < segment.Length; i++)
            {
                FormattedChar thisChar = segment[i];

                if (thisChar.IsStructuralTag)
                    AppendStructuralTag(thisChar.Flags);
                else if (thisChar.IsInlineTag)
                    AppendInlineTag(segment.GetInlineTagAtPos(i), 0);
                else
                    AppendFormattedChar(thisChar);
            }
        }



        /// <summary>
        /// The length is counted in change-tracked units, so deleted characters up to the end are
        /// included.
        /// </summary>
        public void AppendSubsegment(Segment segment, CharIndex start)
        {
            AppendSubsegment(segment, start, segment.Length - start.Value);
        }

        /// <summary>
        /// All track info for the range is built first, then each element is appended with its
        /// entry. Neighbouring entries share references, so they form single sections in ToSegment.
        /// </summary>
        public void AppendSubsegment(Segment chtSeg, CharIndex start, int length)
        {
            ChangeTrackInfo[] trackInfoArray = CreateTrackInfoArrayForSegment(chtSeg, start, length);
            for (int i = 0; i < length; i++)
            {
                CharIndex actPos = start + i;
                FormattedChar thisChar = chtSeg[actPos];
                ChangeTrackInfo thisTrackInfo = trackInfoArray[i];
                if (thisChar.IsStructuralTag)
                    AppendStructuralTag(thisChar.Flags, thisTrackInfo);
                else if (thisChar.IsInlineTag)
                    AppendInlineTag(chtSeg.GetInlineTagAtPos(actPos), thisChar.Flags, thisTrackInfo);
                else
                    AppendFormattedChar(thisChar, thisTrackInfo);
            }
        }

        /// <summary>
        /// Deletions are applied before insertions, so an insertion over an already deleted
        /// character wraps that deletion as its embedded deletion. Slots outside every range stay
        /// null.
        /// </summary>
        public static ChangeTrackInfo[] CreateTrackInfoArrayForSegment(Segment chtSeg, CharIndex start, int length)
        {
            var result = new ChangeTrackInfo[length];

            buildChangeTrackInfoArray(start, length, chtSeg.Deletions, true, ref result);
            buildChangeTrackInfoArray(start, length, chtSeg.Insertions, false, ref result);

            return result;
        }

        /// <summary>
        /// Clips each range that overlaps start to start+length-1 to local indices and writes track
        /// info into each covered slot. A new object is made only when the slot's previous value
        /// changes, so a stretch with one prior value shares a single reference. Example: start 5,
        /// length 10 and a range covering 3 to 6 give fromPos 0 and toPos 2.
        /// </summary>
        private static ChangeTrackInfo[] buildChangeTrackInfoArray(CharIndex start, int length, ChangeTrackRange[] ranges, bool isDeletionArray, ref ChangeTrackInfo[] ctinfos)
        {
            foreach (ChangeTrackRange range in ranges)
            {
                var prefix = new ChangeTrackInfo(range.Author, range.TimeStamp, isDeletionArray);
                // A range ending at or before start, or beginning at or after start+length,
                // touches nothing.
                if (range.Start + range.Length <= start || range.Start >= start + length)
                    continue;
                int fromPos = (range.Start - start).Value;
                if (fromPos < 0)
                    fromPos = 0;
                int toPos = (range.Start + range.Length - start).Value;
                if (toPos > length)
                    toPos = length;
                // lastPtr starts as null, so leading slots that were null receive prefix itself,
                // and the first slot with a different value triggers a wrapped copy.
                ChangeTrackInfo lastPtr = null, thisPtr = prefix;
                for (int j = fromPos; j < toPos; j++)
                {
                    if (lastPtr != ctinfos[j])
                    {
                        lastPtr = ctinfos[j];
                        thisPtr = new ChangeTrackInfo(prefix, lastPtr);
                    }
                    ctinfos[j] = thisPtr;
                }
            }
            return ctinfos;
        }

        /// <summary>
        /// Groups the range into sections, splitting wherever the ChangeTrackInfo reference
        /// changes. StartPos first holds the absolute element index, which is used just below to
        /// copy flags and RTL entries. Example: untracked elements 0-2 and inserted 3-4, with start
        /// 1 and len 4, give sections starting at 1 and 3.
        /// </summary>
        private List<SegmentBuilderSection> getTrackChangeSections(int start, int len, bool[] charInRtlRange)
        {
            List<SegmentBuilderSection> results = new List<SegmentBuilderSection>();
            SegmentBuilderSection current = null;

            for (int i = 0; i < len; ++i)
            {
                int realStart = i + start;
                // A range running past the end throws ArgumentException.
                if (realStart >= elements.Count)
                    throw new ArgumentException("Invalid range.");

                DecoratedChar dc = elements[realStart];

                if (current != null && !ReferenceEquals(current.TrackInfo, dc.ChangeTrackInfo))
                {
                    results.Add(current);
                    current = null;
                }

                if (current == null)
                {
                    current = new SegmentBuilderSection();
                    current.TrackInfo = dc.ChangeTrackInfo;
                    current.StartPos.Value = realStart;
                }

                current.TextBuilder.Append(dc.CharValue);

                if (dc.ITag != null)
                    current.ITags.Add(dc.ITag);
            }
            // ToSegment returns early for zero length, so the loop ran at least once and current
            // is set.
            results.Add(current);

            foreach (SegmentBuilderSection pts in results)
            {
                int pieceLength = pts.TextBuilder.Length;
                pts.Flags = new byte[pieceLength];
                for (int j = 0; j < pieceLength; ++j)
                    pts.Flags[j] = elements[pts.StartPos.Value + j].Flags;
                // charInRtlRange is indexed relative to start, so entry 0 belongs to the first
                // requested element.
                if (charInRtlRange != null)
                {
                    pts.CharInRtlRange = new bool[pieceLength];
                    for (int j = 0; j < pieceLength; ++j)
                        pts.CharInRtlRange[j] = charInRtlRange[pts.StartPos.Value - start + j];
                }
            }
            return results;
        }

        #region Obsolete methods on Segments

        /// <summary>
        /// Rebuilds the tag array. Inline tags at listed change-tracked positions take the next
        /// newTags entry in text order, and the others keep their tag. newTags is consumed by
        /// removing entries from the caller's list. A listed position that is not an inline tag
        /// consumes nothing, which leads to the exception below. Text and change tracking are kept.
        /// </summary>
        public static Segment ReplaceInlineTags(Segment seg, List<CharIndex> iTagPositions, List<InlineTag> newTags)
        {
            if (iTagPositions.Count != newTags.Count)
                throw new ArgumentException("iTagPositions and newTags must contain same number of elements");
            if (iTagPositions.Count == 0)
                throw new ArgumentException("Empty collections are not allowed", "iTagPositions");

            List<InlineTag> current = new List<InlineTag>();

            for (CharIndex i = CharIndex.Zero; i.Value < seg.Text.Length; i++)
            {
                if (seg.Text[i].IsInlineTag)
                {
                    if (iTagPositions.Contains(i))
                    {
                        current.Add(newTags[0]);
                        newTags.RemoveAt(0);
                    }
                    else
                    {
                        current.Add(seg.GetInlineTagAtPos(i));
                    }
                }
            }

            if (newTags.Count != 0)
                throw new Exception("Not enough new tags could be placed in segment; tag positions are wrong.");

            return new Segment(seg.Text, current.ToArray(), new ChangeTrackData(seg.Insertions, seg.Deletions));
        }

        /// <summary>
        /// Same rule in final-text coordinates. The result is built from FinalText without change
        /// tracking.
        /// </summary>
        public static Segment ReplaceInlineTags(Segment seg, List<int> iTagPositions, List<InlineTag> newTags)
        {
            if (iTagPositions.Count != newTags.Count)
                throw new ArgumentException("iTagPositions and newTags must contain same number of elements");
            if (iTagPositions.Count == 0)
                throw new ArgumentException("Empty collections are not allowed", "iTagPositions");

            List<InlineTag> current = new List<InlineTag>();

            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (seg.FinalText[i].IsInlineTag)
                {
                    if (iTagPositions.Contains(i))
                    {
                        current.Add(newTags[0]);
                        newTags.RemoveAt(0);
                    }
                    else
                    {
                        current.Add(seg.FinalView.GetInlineTagAtPos(i));
                    }
                }
            }

            if (newTags.Count != 0)
                throw new Exception("Not enough new tags could be placed in segment; tag positions are wrong.");

            return new Segment(seg.FinalText, current.ToArray());
        }

        /// <summary>
        /// tagIndexes are positions in the final tag array, not character positions. Replacements
        /// are used in ascending tag-index order.
        /// </summary>
        public static Segment ReplaceInlineTagByITagPos(Segment seg, List<int> tagIndexes, List<InlineTag> newTags)
        {
            if (tagIndexes.Count != newTags.Count)
                throw new ArgumentException("tagIndexes and newTags must contain same number of elements");
            if (tagIndexes.Count == 0)
                throw new ArgumentException("Empty collections are not allowed", "tagIndexes");

            List<InlineTag> current = new List<InlineTag>();

            for (int i = 0; i < seg.FinalITags.Length; i++)
            {
                if (tagIndexes.Contains(i))
                {
                    current.Add(newTags[0]); // So replaces first occurances.
                    newTags.RemoveAt(0);
                }
                else
                {
                    current.Add(seg.FinalITags[i]);
                }
            }

            if (newTags.Count != 0)
                throw new Exception("Not enough replacement tags.");

            return new Segment(seg.FinalText, current.ToArray());
        }

        /// <summary>
        /// Converts the final-text range to change-tracked coordinates and delegates. Returns false
        /// with a null segment when the formatting check refuses the replacement.
        /// </summary>
        public static bool TryReplaceSubstring(Segment seg, string replacement, int replaceFrom,
            int replaceLength, bool matchCase, bool dontSpoilFormatting, out bool formattingSpoiled, out Segment newseg)
        {
            CharRange replaceRange = seg.FinalRange2ChangeTrackedRange(IntRange.CreateFromStartLength(replaceFrom, replaceLength));
            newseg = ReplaceSubstring(seg, replacement, replaceRange, matchCase, dontSpoilFormatting, out formattingSpoiled);
            return (newseg != null);
        }

        #endregion

        #region Methods on ChangeTrackedSegment

        /// <summary>
        /// Checks formatting in final coordinates and returns null if the check fails. Otherwise it
        /// may adapt the casing, gives each replacement character a formatting bit when the whole
        /// range or its first word has it, and splices the text through ReplaceSubsegment.
        /// </summary>
        public static Segment ReplaceSubstring(Segment segment, string replacement, CharRange replaceRange,
            bool matchCase, bool dontSpoilFormatting, out bool formattingSpoiled, bool isTrackingChanges = false, string author = null)
        {
            RentaZo.CoreStructures.DocElements.SegmentFormattingHelper.FormattingData formattingData = new RentaZo.CoreStructures.DocElements.SegmentFormattingHelper.FormattingData();

            IntRange finalRange = segment.ChangeTrackedRange2FinalRange(replaceRange);
            formattingSpoiled = SegmentFormattingHelper.CheckFormattingSpoiled(segment, finalRange, dontSpoilFormatting, false, out formattingData);
            if (formattingSpoiled)
                return null;

            if (!matchCase)
                replacement = SegmentFormattingHelper.FindProperCasing(segment, replacement, finalRange);

            SegmentBuilder newSegmentBuilder = new SegmentBuilder();
            foreach (char newChar in replacement)
            {
                newSegmentBuilder.AppendChar(newChar, formattingData.isAllBold || formattingData.isFirstWordAllBold,
                    formattingData.isAllItalic || formattingData.isFirstWordAllItalic, formattingData.isAllUnderline || formattingData.isFirstWordAllUnderline,
                    formattingData.isAllSuperScript || formattingData.isFirstWordAllSuperScript, formattingData.isAllSubScript || formattingData.isFirstWordAllSubScript);
            }
            Segment result = ReplaceSubsegment(segment, newSegmentBuilder.ToSegment(), replaceRange, isTrackingChanges, author);
            // On success formattingSpoiled is recomputed, reporting an inline tag or mixed
            // formatting inside the replaced range.
            formattingSpoiled = (formattingData.inlineTagInRange || formattingData.inconsistentFormattingInRange);
            return result;
        }

        /// <summary>
        /// Copies the part before range.Start with its tracking. When tracking, it reinserts the
        /// replaced part as a deletion and marks the replacement as one insertion by author, both
        /// sharing editTime. The rest is copied from range.End. Without tracking, the replaced part
        /// is dropped and the replacement is untracked.
        /// </summary>
        public static Segment ReplaceSubsegment(Segment segment, Segment replacement, CharRange range,
            bool isTrackingChanges = false, string author = null)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendSubsegment(segment, CharIndex.Zero, range.Start.Value);

            TimeStamp editTime = new TimeStamp(DateTime.UtcNow);

            if (isTrackingChanges)
            {
                Segment replaced = segment.ChangeTrackedSubsegment(range.Start, range.Length);
                insertSegmentAsDeletion(sb, replaced, author, editTime);
            }

            // One object for all replacement characters, so they form a single insertion section.
            ChangeTrackInfo trackInfo = isTrackingChanges
                ? new ChangeTrackInfo(author, editTime, false)
                : null;

            foreach (FormattedCharWithIndex<CharIndex> fc in replacement.GetEnumerator())
            {
                if (fc.Value.IsInlineTag)
                    sb.AppendInlineTag(replacement.GetInlineTagAtPos(fc.Index), fc.Value.Flags, trackInfo);
                else if (fc.Value.IsStructuralTag)
                    sb.AppendStructuralTag(fc.Value.Flags, trackInfo);
                else
                    sb.AppendFormattedChar(fc.Value, trackInfo);
            }

            sb.AppendSubsegment(segment, range.End);
            return sb.ToSegment();
        }

        /// <summary>
        /// A character inserted by the same author is dropped entirely. One already deleted by that
        /// author, or an insertion whose embedded deletion is by that author, keeps its info. An
        /// untracked character, or one deleted by someone else, gets newDeletion. An insertion by
        /// another author is wrapped with newDeletion embedded.
        /// </summary>
        private static void insertSegmentAsDeletion(SegmentBuilder sb, Segment segment, string author, TimeStamp timestamp)
        {
            ChangeTrackInfo newDeletion = new ChangeTrackInfo(author, timestamp, true);
            ChangeTrackInfo lastWrapped = null;
            foreach (FormattedCharWithIndex<CharIndex> fc in segment.GetEnumerator())
            {
                ChangeTrackInfo existingCTInfo = segment.GetChangeTrackInfoForCharAtIndex(fc.Index);
                ChangeTrackInfo newCTInfo = null;
                if (existingCTInfo != null && !existingCTInfo.IsDeletion && existingCTInfo.Author.Equals(author))
                    continue;
                if (existingCTInfo != null)
                    if ((existingCTInfo.IsDeletion && existingCTInfo.Author.Equals(author))
                            || (existingCTInfo.EmbeddedDeletion != null && existingCTInfo.EmbeddedDeletion.Author.Equals(author)))
                        newCTInfo = existingCTInfo;
                if (newCTInfo == null)
                    if (existingCTInfo == null || existingCTInfo.IsDeletion)
                        newCTInfo = newDeletion;
                    else
                    {
                        // The wrapper is reused while author and time stamp match, so neighbouring
                        // characters stay in one section.
                        if (lastWrapped == null || !string.Equals(lastWrapped.Author, existingCTInfo.Author)
                                || !Equals(lastWrapped.TimeStamp, existingCTInfo.TimeStamp))
                            lastWrapped = new ChangeTrackInfo(existingCTInfo, newDeletion);
                        newCTInfo = lastWrapped;
                    }

                if (fc.Value.IsInlineTag)
                    sb.AppendInlineTag(segment.GetInlineTagAtPos(fc.Index), fc.Value.Flags, newCTInfo);
                else if (fc.Value.IsStructuralTag)
                    sb.AppendStructuralTag(fc.Value.Flags, newCTInfo);
                else
                    sb.AppendFormattedChar(fc.Value, newCTInfo);
            }
        }

        #endregion

        /// <summary>
        /// String.Trim removes leading and trailing whitespace before appending, so an
        /// all-whitespace string yields Segment.Empty.
        /// </summary>
        public static Segment CreateFromTrimmedString(string text)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendString(text.Trim());
            return sb.ToSegment();
        }

        /// <summary>
        /// Tags are appended after the trimmed text, each inheriting the formatting of the element
        /// before it.
        /// </summary>
        public static Segment CreateFromTrimmedStringAndITags(string text, IEnumerable<InlineTag> itags)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendString(text.Trim());
            foreach (InlineTag itag in itags)
                sb.AppendInlineTag(itag);
            return sb.ToSegment();
        }
    }
}
