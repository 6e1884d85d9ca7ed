using System;
using System.Text;
using System.Collections.Generic;

using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Holds one paragraph's units, its segment part breaks and its tracked changes. Once Finished
    /// is set, every mutator that calls AssertValidatSection throws.
    /// </summary>
    public class ContentSection
    {
        /// <summary>
        /// If true, this content section is ready to use
        /// </summary>
        private bool finished = false;
        /// <summary>
        /// ContentUnits contain a document character (together with formatting)
        /// or an inline tag
        /// </summary>
        private List<ContentUnit> units = new List<ContentUnit>();
        /// <summary>
        /// Indeces of delimiters between segment parts, separated by WS chars.
        /// Sorted ascendingly by the index values.
        /// </summary>
        private List<SegpartPos> segmentPartIndeces = new List<SegpartPos>();
        /// <summary>
        /// For any position contains the number of segment part indexes containing
        /// that position.
        /// </summary>
        private Dictionary<int, int> segmentPartIndexPositions = new Dictionary<int, int>();
        /// <summary>
        /// For tracking changes in this ContentSection
        /// </summary>
        private List<ChangeTrackSection> insertions = new List<ChangeTrackSection>();
        /// <summary>
        /// For tracking changes in this ContentSection
        /// </summary>
        private List<ChangeTrackSection> deletions = new List<ChangeTrackSection>();

        public ContentSection()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="section"></param>
        public ContentSection( ContentSection section)
        {
            // for documents with changes tracking the insertions have to be removed from 
            // the segments when updating
            // so we copy the whole ContentSections to the importable segments
            // and at the moment when it is about to be deleted in the document create one from copy that will be kept in the ImportedDocument
            finished = section.finished;

            // Each break is re-added through addSegmentPartIndex so the position count dictionary
            // is rebuilt to match the copied list.
            foreach (SegpartPos b in section.segmentPartIndeces)
            {
                addSegmentPartIndex(
                    new SegpartPos
                    {
                        Pos = b.Pos,
                        Rtl = b.Rtl
                    });
            }
            // Units are rebuilt one by one, but a tag unit reuses the same InlineTag instance as
            // the source.
            foreach (ContentUnit i in section.units)
            {
                if (i.c.HasValue)
                {
                    units.Add(new ContentUnit(i.c.Value, i.b, i.i, i.u, i.rtl, i.superscript, i.subscript));

                }
                else units.Add(new ContentUnit(i.tag, i.b, i.i, i.u, i.rtl, i.superscript, i.subscript));
            }
            // The change-track lists are copied, so RemoveContent on either section shifts only
            // its own ranges.
            insertions = new List<ChangeTrackSection>(section.insertions);
            deletions = new List<ChangeTrackSection>(section.deletions);
        }

        /// <summary>
        /// Adds a segmentpart position in an optimal manner
        /// </summary>
        /// <param name="segpartPos"></param>
        private void addSegmentPartIndex(SegpartPos segpartPos)
        {
            // The list and the dictionary must change together: the dictionary counts how many
            // list entries hold each position.
            this.segmentPartIndeces.Add(segpartPos);
            if (this.segmentPartIndexPositions.ContainsKey(segpartPos.Pos))
            {
                this.segmentPartIndexPositions[segpartPos.Pos] += 1;
            }
            else
            {
                this.segmentPartIndexPositions.Add(segpartPos.Pos, 1);
            }
        }
        /// <summary>
        /// Removes a segput part index position in an optimal manner
        /// </summary>
        private void removeSegmentPartIndexAt(int i)
        {
            // Duplicates are allowed at one position, so the key is dropped only when its count
            // reaches one.
            int pos = segmentPartIndeces[i].Pos;
            if (segmentPartIndexPositions.ContainsKey(pos))
            {
                if (segmentPartIndexPositions[pos] == 1)
                {
                    segmentPartIndexPositions.Remove(pos);
                }
                else
                {
                    segmentPartIndexPositions[pos] -= 1;
                }
            }
            segmentPartIndeces.RemoveAt(i);
        }
        /// <summary>
        /// Sets a position in an optimal manner
        /// </summary>
        /// <param name="i"></param>
        private void setSegmentPartIndexAt(int i, SegpartPos segpartPos)
        {
            // The old position is uncounted before the new one is counted; when both are equal,
            // the net count stays the same.
            int pos = segmentPartIndeces[i].Pos;
            if (segmentPartIndexPositions.ContainsKey(pos))
            {
                if (segmentPartIndexPositions[pos] == 1)
                {
                    segmentPartIndexPositions.Remove(pos);
                }
                else
                {
                    segmentPartIndexPositions[pos] -= 1;
                }
            }
            if (segmentPartIndexPositions.ContainsKey(segpartPos.Pos))
            {
                segmentPartIndexPositions[segpartPos.Pos] += 1;
            }
            else
            {
                segmentPartIndexPositions.Add(segpartPos.Pos, 1);
            }
            segmentPartIndeces[i] = segpartPos;
        }

        public bool Finished
        {
            set
            {
                // Only true is accepted, so a section can be closed but never reopened.
                if (!value) 
                {
                    throw new ApplicationException("Wrong value.");
                }
                // Setting true a second time throws, because the section is already closed.
                AssertValidatSection();
                this.finished = value;
            }
        }
        private void AssertValidatSection()
        {
            if (finished) 
            {
                throw new ApplicationException("Section already closed.");
            }
        }

        public int CharacterCount
        {
            get
            {
                return this.units.Count;
            }
        }
        /// <summary>
        /// Same value as CharacterCount: a tag counts as one unit, just like a character.
        /// </summary>
        public int Length
        {
            get
            {
                return this.units.Count;
            }
        }
        /// <summary>
        /// Estimates the length of the tags written as text. Each tag adds name plus 4, and each
        /// attribute adds name plus value plus 4. For example, tag "b" with attribute "x"="12"
        /// gives 1+4 + 1+2+4 = 12. A separately translatable or null value counts as 0.
        /// </summary>
        public int CombinedITagLength
        {
            get
            {
                int sum = 0;
                foreach (ContentUnit u in units)
                {
                    if (u.tag != null)
                    {
                        InlineTag t = u.tag;
                        sum += 1 + t.Name.Length + 1 + 2;
                        foreach (AttrValPair attr in t.Attributes)
                        {
                            sum += attr.Name.Length + 1 + 1 + (attr.IsSeparateRowTranslatable || (attr.ValueString == null) ? 0 : attr.ValueString.Length) + 1 + 1;
                        }
                    }
                }
                return sum;
            }
        }

        public int InlineTagCount
        {
            get
            {
                int sum = 0;
                foreach (var e in this.units)
                {
                    if (e.tag != null)
                    {
                        sum++;
                    }
                }
                return sum;
            }
        }

        public ChangeTrackSection[] Insertions
        {
            get
            {
                return this.insertions.ToArray();
            }
        }

        public ChangeTrackSection[] Deletions
        {
            get
            {
                return this.deletions.ToArray();
            }
        }

        internal void AddSegmentPartBreak(bool rtl)
        {
            AssertValidatSection();

            // A break before any content would mark an empty first part, so it is ignored.
            if (this.units.Count == 0)
            {
                return;
            }
            if (this.segmentPartIndeces.Count == 0)
            {
                addSegmentPartIndex(new SegpartPos { Pos = this.units.Count, Rtl = rtl });
            }
            else
            {
                // A second break at the same position is ignored, so the list stays sorted with no
                // duplicates from this path.
                if (this.segmentPartIndeces[segmentPartIndeces.Count - 1].Pos != this.units.Count)
                {
                    addSegmentPartIndex(new SegpartPos { Pos = this.units.Count, Rtl = rtl });
                }
            }
        }

        internal void AddCharacter(char c, bool b, bool i, bool u, bool rtl, bool superscript, bool subscript)
        {
            AssertValidatSection();
            this.units.Add(new ContentUnit(c, b, i, u, rtl, superscript, subscript));
        }

        internal void AddInlineTag(InlineTag inlineTag, bool b, bool i, bool u, bool rtl, bool superscript, bool subscript)
        {
            AssertValidatSection();
            this.units.Add(new ContentUnit(inlineTag, b, i, u, rtl, superscript, subscript));
        }

        #region Track changes

        /// <summary>
        /// Adds Track changes insertion.
        /// </summary>
        /// <param name="insertion"></param>
        public void AddChangeTrackInsertionRange(ChangeTrackSection insertion)
        {
            AssertValidatSection();
            this.insertions.Add(insertion);
        }

        /// <summary>
        /// Adds Track changes deletion.
        /// </summary>
        /// <param name="deletion"></param>
        public void AddChangeTrackDeletionRange(ChangeTrackSection deletion)
        {
            AssertValidatSection();
            this.deletions.Add(deletion);
        }
        #endregion

        #region [Content]

        public bool ContainsImportableContent
        {
            get
            {
                return (this.units.Count > 0);
            }
        }

        public string TextWithInlineTags
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (ContentUnit unit in this.units)
                {
                    if (unit.c != null)
                    {
                        sb.Append(unit.c);
                    }
                    else
                    {
                        // Tags show as single symbols so the text keeps one character per unit;
                        // positions in this string therefore match unit indexes.
                        switch (unit.tag.TagType)
                        {
                            case InlineTagTypes.Open:
                                sb.Append('\u25B8');
                                break;
                            case InlineTagTypes.End:
                                sb.Append('\u25C2');
                                break;
                            case InlineTagTypes.Empty:
                                sb.Append('\u25C6');
                                break;
                            default:
                                // Any other tag type throws here, so new tag types have to be
                                // added to this switch.
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                return sb.ToString();
            }
        }

        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ContentUnit unit in this.units)
            {
                if (unit.c != null)
                {
                    sb.Append(unit.c);
                }
            }
            return sb.ToString();
        }

        public bool IsOnlyWhiteSpace
        {
            get
            {
                foreach (ContentUnit unit in this.units)
                {
                    // A tag unit counts as content, so a section holding only tags is not
                    // whitespace. An empty section returns true.
                    if (unit.c == null)
                    {
                        return false;
                    }
                    else
                    {
                        if (!CharType.IsWhiteSpace((char)((ContentUnit)unit).c))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        #region Helper functions - to make DOCX segmentation easier
        /// <summary>
        /// Looks up the count dictionary in constant time instead of scanning the sorted break
        /// list.
        /// </summary>
        internal bool ContainsSegmentPartBeforePosition(int i)
        {
            return this.segmentPartIndexPositions.ContainsKey(i);
        }

        internal ContentUnit UnitAtPosition(int i)
        {
            return this.units[i];
        }

        internal bool IsWhiteSpace(int pos)
        {
            ContentUnit unit = this.units[pos];
            if (unit.c != null)
            {
                if (!CharType.IsWhiteSpace((char)unit.c))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        internal void RemoveContent(IntRange range)
        {
            // Remove "visual content"
            this.units.RemoveRange(range.Start, range.Length);

            // Remove/adjust segment part indexes:

            for (int j = segmentPartIndeces.Count - 1; j >= 0; j--)
            {
                // Walks from the end so that removing index j does not shift the entries not yet
                // visited. Breaks after range.End move left by Length; breaks inside the range, or
                // exactly at its end, are dropped. A break at range.Start is kept.
                if (segmentPartIndeces[j].Pos > range.End)
                {
                    this.setSegmentPartIndexAt(j, new SegpartPos { Pos = segmentPartIndeces[j].Pos - range.Length, Rtl = segmentPartIndeces[j].Rtl });
                }
                else if (segmentPartIndeces[j].Pos > range.Start)
                {
                    removeSegmentPartIndexAt(j);
                }
            }

            // Adjust/remove change-tracking ranges, as needed:

            regenerateChangeTrackSectionRanges(insertions, range);
            // Each section owns its lists, so the shift is not seen by a copy made from this
            // section.
            regenerateChangeTrackSectionRanges(deletions, range);
        }

        /// <summary>
        /// Regenerates track changes ranges after paragraph is cut off.
        /// </summary>
        /// <param name="tcRanges">Ranges.</param>
        /// <param name="part">Cutted part of segment.</param>
        private void regenerateChangeTrackSectionRanges(List<ChangeTrackSection> tcRanges, IntRange part)
        {
            List<int> deleteIndexes = new List<int>();
            for (int i = 0; i < tcRanges.Count; i++)
            {
                ChangeTrackSection tcRange = tcRanges[i];
                // A range starting inside the cut part but running past its end is clipped: it
                // starts at part.Start with length End - part.End.
                if (tcRange.Start.Value >= part.Start && tcRange.Start.Value < part.End)
                {
                    //At least part of track changes range is in cutted part
                    if (tcRange.End.Value > part.End)
                    {
                        //Track changes range is in paragraph boundary
                        tcRanges.RemoveAt(i);
                        // Replaced in place, so i still points at the same slot and the loop index
                        // needs no change.
                        tcRanges.Insert(i, new ChangeTrackSection((CharIndex)part.Start, tcRange.End.Value - part.End, tcRange.Author, tcRange.TimeStamp));
                    }
                    else
                    {
                        //Remove this range cuz is other part of paragraph
                        deleteIndexes.Add(i);
                    }
                }
                else if (tcRange.Start.Value >= part.Start && tcRange.Start.Value >= part.End && tcRange.End.Value > part.End)
                {
                    //Track changes range is out of cutted part but his end is in another part of paragraph
                    tcRanges.RemoveAt(i);
                    // A range starting at or after the cut end is shifted left by part.End, which
                    // is not the cut length, so these positions are measured from the end of the
                    // cut.
                    tcRanges.Insert(i, new ChangeTrackSection((CharIndex)(tcRange.Start.Value - part.End), tcRange.Length, tcRange.Author, tcRange.TimeStamp));
                }
            }

            // Deletions run backwards so the stored indexes stay valid.
            for (int i = deleteIndexes.Count - 1; i >= 0; i--)
            {
                tcRanges.RemoveAt(deleteIndexes[i]);
            }
        }

        internal struct SegpartPos
        {
            public int Pos;
            public bool Rtl;
        }

        /// <summary>
        /// nr counts from 1, so SegmentPart(1) returns the first break.
        /// </summary>
        internal SegpartPos SegmentPart(int nr)
        {
            return this.segmentPartIndeces[nr - 1];
        }

        /// <summary>
        /// Both bounds are inclusive; lastpos must be below Length. A tag counts as non-whitespace
        /// content.
        /// </summary>
        internal bool ContainsNonWsContentAfterPos(int pos, int lastpos)
        {
            for (int i = pos; i <= lastpos; ++i)
            {
                if (this.units[i].tag != null)
                {
                    return true;
                }
                else
                {
                    if (!CharType.IsWhiteSpace((char)this.units[i].c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
