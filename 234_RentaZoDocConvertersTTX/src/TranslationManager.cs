/*
 * Carries TTX content between XML streams and translation units in two classes. TranslationManager
 * turns each aligned source/target segment pair into labelled formatted segment parts
 * (GetTranslationsFromSegmentLists). It indexes them by label number (CalculateLabelNums) and
 * hands them out in order through the find methods; calls must follow that order. During export,
 * ExportHandleTU and ExportRemTUList move ExportlabelCounter through the translations, split units
 * at each label and buffer leftovers in remTUList. UTManager reads ut elements, flags where a
 * segment must end, and writes them back as ut or internal_ut. Both classes require their shared
 * writer, reader and xmlHelper to be assigned before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using RentaZo.Common;
using System.Globalization;

namespace RentaZo.DocConverters.TTX
{
    public class TranslationManager
    {
        public TTXDocumentType DocumentType = TTXDocumentType.Other;

        TUManager tuManager;

        public TUManager TUManager
        {
            get { return tuManager; }
            set { tuManager = value; }
        }

        /// <summary>
        /// Units read but not yet written because the label they contain has not been reached;
        /// exportTUForLabel replaces or clears this list each time it runs.
        /// </summary>
        ArrayList remTUList = new ArrayList();

        /// <summary>
        /// One Translation per segment pair, whose labels, sources and translations lists are
        /// parallel by index.
        /// </summary>
        ArrayList translations = new ArrayList();

        public XmlHelper xmlHelper;
        public XmlWriter writer;
        public XmlReader reader;

        /// <summary>
        /// Index into translations of the label to export next; it advances once per exported label
        /// and must stay below translations.Count.
        /// </summary>
        public int ExportlabelCounter;

        /// <summary>
        /// Drops every A and B, case-insensitive, and sets again when any A was present. For "p3a",
        /// news becomes "p3" and again is true. Callers then skip the first remaining character and
        /// parse the rest as the label number.
        /// </summary>
        private void detectLabelType(string s, ref string news, ref bool again)
        {
            again = false;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].ToString().ToUpper(CultureInfo.InvariantCulture) == "A")
                {
                    again = true;
                }
                else if (s[i].ToString().ToUpper(CultureInfo.InvariantCulture) != "B")
                {
                    sb.Append(s[i]);
                }
            }
            news = sb.ToString();
        }

        /// <summary>
        /// For each label number, how many target parts findTargetFormattedSegmentPartForLabel has
        /// handed out so far; it starts at zero for every label.
        /// </summary>
        int[] labelNums;

        /// <summary>
        /// Both arrays are sized from the last label of the last translation, so that label must
        /// carry the highest number, and translations must not be empty. Labels that repeat across
        /// translations collect their source and target parts in the order they are met.
        /// </summary>
        public void CalculateLabelNums()
        {
            Translation t = (Translation)translations[translations.Count - 1];

            string lastLabel = t.labels[t.labels.Count - 1].ToString();
            string newLabel = string.Empty;
            bool again = false;
            detectLabelType(lastLabel, ref newLabel, ref again);

            int lastLabelNum = int.Parse(newLabel.Substring(1));
            labelNums = new int[lastLabelNum + 1];

            translationsForEachLabel = new TranslationsForALabel[lastLabelNum + 1];

            for (int i = 0; i < translations.Count; i++)
            {
                t = (Translation)translations[i];
                for (int j = 0; j < t.labels.Count; j++)
                {
                    lastLabel = t.labels[j].ToString();
                    detectLabelType(lastLabel, ref newLabel, ref again);
                    int newLabelInt = int.Parse(newLabel.Substring(1));
                    if (translationsForEachLabel[newLabelInt] == null)
                    {
                        translationsForEachLabel[newLabelInt] = new TranslationsForALabel();
                    }
                    // Stores the label without its A/B characters.
                    translationsForEachLabel[newLabelInt].label = newLabel;
                    translationsForEachLabel[newLabelInt].sources.Add(t.sources[j]);
                    translationsForEachLabel[newLabelInt].targets.Add(t.translations[j]);

                }
            }
        }



        /// <summary>
        /// Does not advance the counter, so for one label it must be called before
        /// findTargetFormattedSegmentPartForLabel to get the source that pairs with the returned
        /// target. Past the last stored part, it returns an empty part whose PartID is the label
        /// number. The label's number must have been indexed, or its entry is null.
        /// </summary>
        public FormattedSegmentPart findSourceFormattedSegmentPartForLabel(string label)
        {
            string newLabel = string.Empty;
            bool again = false;
            detectLabelType(label, ref newLabel, ref again);
            int newLabelInt = int.Parse(newLabel.Substring(1));
            FormattedSegmentPart retfsp;

            if (labelNums[newLabelInt] >= translationsForEachLabel[newLabelInt].sources.Count)
            {
                retfsp = new FormattedSegmentPart();
                retfsp.PartID = newLabelInt.ToString();
            }
            else
            {
                retfsp = (FormattedSegmentPart)translationsForEachLabel[newLabelInt].sources[labelNums[newLabelInt]];
            }


            return retfsp;
        }

        /// <summary>
        /// Indexed by label number; entries stay null for numbers that no translation used.
        /// </summary>
        TranslationsForALabel[] translationsForEachLabel;

        /// <summary>
        /// Returns the next target part for the label and advances its counter. For a label used
        /// twice, the first call returns targets[0] and the second targets[1]; a third call gets an
        /// empty placeholder part.
        /// </summary>
        public FormattedSegmentPart findTargetFormattedSegmentPartForLabel(string label)
        {
            string newLabel = string.Empty;
            bool again = false;
            detectLabelType(label, ref newLabel, ref again);
            int newLabelInt = int.Parse(newLabel.Substring(1));
            FormattedSegmentPart retfsp;

            if (labelNums[newLabelInt] >= translationsForEachLabel[newLabelInt].targets.Count)
            {
                retfsp = new FormattedSegmentPart();
                retfsp.PartID = newLabelInt.ToString();
            }
            else
            {
                retfsp = (FormattedSegmentPart)translationsForEachLabel[newLabelInt].targets[labelNums[newLabelInt]];
            }

            labelNums[newLabelInt]++;

            return retfsp;
        }

        /// <summary>
        /// Replaces any earlier translations. Parts are paired by position and the right list needs
        /// at least as many segments as the left. When a target segment has fewer parts, the
        /// missing ones are padded with a part holding one empty formatted string and the source
        /// part's PartID.
        /// </summary>
        public void GetTranslationsFromSegmentLists(SegmentCollection segmentedTextLeft, SegmentCollection segmentedTextRight)
        {
            translations = new ArrayList();
            Translation t;
            for (int i = 0; i < segmentedTextLeft.Count; i++)
            {
                t = new Translation();
                FormattedSegmentPart[] a = getFormattedSegmentPartsForSegment(segmentedTextLeft[i]);
                FormattedSegmentPart[] b = getFormattedSegmentPartsForSegment(segmentedTextRight[i]);
                for (int j = 0; j < a.Length; j++)
                {
                    t.labels.Add(a[j].PartID);
                    t.sources.Add(a[j]);
                    if (j < b.Length)
                    {
                        t.translations.Add(b[j]);
                    }
                    else
                    {
                        FormattedSegmentPart fsp = new FormattedSegmentPart();
                        fsp.PartID = a[j].PartID;
                        fsp.formattedStrings.Add(new FormattedString().Clone());
                        t.translations.Add(fsp.Clone());
                    }
                }
                translations.Add(t);
            }
        }



        /// <summary>
        /// A character gets bold, italic or underline when it falls inside a CharFormat of that
        /// type, that is Start to Start+Length-1 inclusive. For Start 2 and Length 3 that covers
        /// indices 2 to 4; other format types are ignored.
        /// </summary>
        FormattedChar[] getFormattedCharsForSegment(Segment s)
        {
            FormattedChar[] retfc = new FormattedChar[s.Text.Length];
            for (int i = 0; i < retfc.Length; i++)
            {
                retfc[i] = new FormattedChar();
            }
            for (int i = 0; i < s.Text.Length; i++)
            {
                retfc[i].ch = s.Text[i];
                for (int j = 0; j < s.CharFormats.Length; j++)
                {
                    CharFormat cf = s.CharFormats[j];
                    if (cf.Start <= i && i <= cf.Start + cf.Length - 1)
                    {
                        if (cf.FormatType == CharFormatType.Bold)
                        {
                            retfc[i].isBold = true;
                        }
                        else if (cf.FormatType == CharFormatType.Italic)
                        {
                            retfc[i].isItalic = true;
                        }
                        else if (cf.FormatType == CharFormatType.Underline)
                        {
                            retfc[i].isUnderline = true;
                        }
                    }
                }
            }
            return retfc;
        }

        /// <summary>
        /// Groups consecutive characters that FormattedChar.Equals treats as equal into one
        /// FormattedString, taking the format from the run's first character. For "ab" bold
        /// followed by "c" plain, the result is ["ab", "c"]. Empty input gives an empty array.
        /// </summary>
        FormattedString[] joinFormattedChars(FormattedChar[] fcs)
        {
            ArrayList result = new ArrayList();
            FormattedString fs = new FormattedString();
            for (int i = 0; i < fcs.Length; i++)
            {
                
                if (i == 0)
                {
                    fs.chars.Append(fcs[i].ch);
                    if (!fs.hasFormat)
                    {
                        fs.SetFormat(fcs[i]);
                    }
                }
                else if (i >= 1)
                {
                    if (fcs[i].Equals(fcs[i - 1]))
                    {
                        fs.chars.Append(fcs[i].ch);
                        if (!fs.hasFormat)
                        {
                            fs.SetFormat(fcs[i]);
                        }
                    }
                    else
                    {
                        result.Add(fs.Clone());
                        fs = new FormattedString();
                        fs.chars.Append(fcs[i].ch);
                        if (!fs.hasFormat)
                        {
                            fs.SetFormat(fcs[i]);
                        }
                    }
                }
            }
            if (fs.chars.Length != 0)
            {
                result.Add(fs);
            }
            FormattedString[] retfs = new FormattedString[result.Count];
            result.CopyTo(retfs);
            return retfs;
        }

        /// <summary>
        /// Each part's pos is taken as its end offset, and a part starts where the previous one
        /// ended, starting from 0. With pos 5 and 12 the starts are 0, 5 and the lengths are 5, 7.
        /// Every element must be a Tag, or the cast throws.
        /// </summary>
        void getSegPartStartsAndLengths(SegmentPart[] sps, ref int[] starts, ref int[] lengths)
        {
            ArrayList startsList = new ArrayList();
            ArrayList lenList = new ArrayList();
            for (int i = 0; i < sps.Length; i++)
            {
                if (i == 0)
                {
                    startsList.Add(0);
                }
                else
                {
                    startsList.Add(((Tag)sps[i - 1]).pos);
                }
                lenList.Add(((Tag)sps[i]).pos - (int)startsList[startsList.Count - 1]);
            }
            starts = new int[startsList.Count];
            startsList.CopyTo(starts);
            lengths = new int[lenList.Count];
            lenList.CopyTo(lengths);
        }

        /// <summary>
        /// Offsets of each run in the concatenated text; run lengths 2 and 1 give starts 0 and 2.
        /// </summary>
        void getFormattedStringArrayStartAndLengths(FormattedString[] fss, ref int[] starts, ref int[] lengths)
        {
            starts = new int[fss.Length];
            lengths = new int[fss.Length];
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < fss.Length; i++)
            {
                starts[i] = sb.Length;
                lengths[i] = fss[i].chars.Length;
                sb.Append(fss[i].chars.ToString());
            }
        }

        /// <summary>
        /// Distributes the formatting runs over the segment's parts by character offset, then
        /// assigns inline tags to parts with positions relative to each part's start. The segment
        /// needs at least one SegmentPart, because retfsps[0] is used unconditionally.
        /// </summary>
        public FormattedSegmentPart[] getFormattedSegmentPartsForSegment(Segment s)
        {
            FormattedString[] fss = joinFormattedChars(getFormattedCharsForSegment(s));

            int[] segPartStarts = new int[1], segPartLengths = new int[1];
            getSegPartStartsAndLengths(s.SegmentParts, ref segPartStarts, ref segPartLengths);

            FormattedSegmentPart[] retfsps = new FormattedSegmentPart[s.SegmentParts.Length];

            for (int i = 0; i < retfsps.Length; i++)
            {
                retfsps[i] = new FormattedSegmentPart();
                retfsps[i].PartID = s.SegmentParts[i].PartID;
            }

            int[] fssStarts = new int[1], fssLengths = new int[1];
            getFormattedStringArrayStartAndLengths(fss, ref fssStarts, ref fssLengths);

            for (int i = 0; i < retfsps.Length; i++)
            {
                for (int j = 0; j < fss.Length; j++)
                {
                    // The run begins before this part but reaches into it. It is split at the part
                    // start and, when it also runs past the part end, again at the part's length;
                    // only a non-empty piece is kept.
                    if (fssStarts[j] < segPartStarts[i])
                    {
                        if (fssStarts[j] + fssLengths[j] > segPartStarts[i])
                        {
                            FormattedString tempfs = fss[j].Clone();
                            FormattedString temp2fs = tempfs.Split(segPartStarts[i] - fssStarts[j]);
                            FormattedString temp3fs = tempfs.Clone();
                            if ((fssStarts[j] + fssLengths[j]) - (segPartStarts[i] + segPartLengths[i]) > 0)
                            {
                                temp3fs = tempfs.Split((segPartStarts[i] + segPartLengths[i]) - fssStarts[j] - temp2fs.chars.Length);
                            }
                            if (temp3fs.chars.Length != 0)
                            {
                                retfsps[i].formattedStrings.Add(temp3fs.Clone());
                            }
                        }
                    }
                    else if (fssStarts[j] >= segPartStarts[i])
                    {
                        // The run lies wholly within the part and is copied as is.
                        if ((fssStarts[j] + fssLengths[j]) <= (segPartStarts[i] + segPartLengths[i]))
                        {
                            retfsps[i].formattedStrings.Add(fss[j].Clone());
                        }
                        else
                        {
                            // Runs are in increasing offset order, so a run starting at or after
                            // the part end means no later run belongs to this part.
                            if (fssStarts[j] >= (segPartStarts[i] + segPartLengths[i]))
                            {
                                break;
                            }
                            else
                            {

                                // The run starts inside the part but extends beyond it, so it is
                                // split at the part end and the non-empty piece is added.
                                FormattedString tempfs = fss[j].Clone().Split((segPartStarts[i] + segPartLengths[i]) - fssStarts[j]);
                                if (tempfs.chars.Length != 0)
                                {
                                    retfsps[i].formattedStrings.Add(tempfs.Clone());
                                }
                            }
                        }
                    }
                }
            }
            // Walks the tags in order. An inline tag goes to the current part with its pos reduced
            // by that part's start offset. Each SegmentPart tag except the last moves to the next
            // part. Trace: a boundary at 5 and an inline tag at 7 put the tag in the second part
            // at pos 2.
            int inlineTagPos = 0;
            int currTag = 0;
            FormattedSegmentPart currFSP = retfsps[0];
            for (int i = 0; i < s.Tags.Count; i++)
            {
                if (s.Tags[i] is ITag)
                {
                    ITag iTag = (s.Tags[i] as ITag).Clone();
                    iTag.pos -= inlineTagPos;
                    currFSP.ITags.Add(iTag);
                }
                else if (s.Tags[i] is SegmentPart)
                {
                    if (i != s.Tags.Count - 1)
                    {
                        inlineTagPos = s.Tags[i].pos;
                        currTag++;
                        currFSP = retfsps[currTag];
                    }

                }
            }

            return retfsps;
        }

        /// <summary>
        /// Writes the before uts, then the text with inline tags inserted at their offsets, then
        /// any remaining tags, then the after uts. writeFormattedString removes placed tags from
        /// fsp.ITags, so the part's list changes. A tag at an offset equal to the text length is
        /// not matched inside the text and is written by the loop after it.
        /// </summary>
        public void writeFormattedSegmentPart(FormattedSegmentPart fsp, List<InternalUT> utsBefore, List<InternalUT> utsAfter)
        {
            for (int i = 0; i < utsBefore.Count; i++)
            {
                writer.WriteStartElement("ut");
                // The ut text goes through WriteString, which escapes markup characters.
                xmlHelper.writeAllAttributes(((InternalUT)utsBefore[i]).attNames, ((InternalUT)utsBefore[i]).attValues);
                writer.WriteString(((InternalUT)utsBefore[i]).text);
                writer.WriteEndElement();

            }
            int writenLength = 0;
            for (int i = 0; i < fsp.formattedStrings.Count; i++)
            {
                writeFormattedString((FormattedString)fsp.formattedStrings[i], writenLength, fsp.ITags);
                writenLength += ((FormattedString)fsp.formattedStrings[i]).chars.Length;
            }
            for (int i = 0; i < fsp.ITags.Count; i++)
            {
                WriteITag(fsp.ITags[i]);
            }
            for (int i = 0; i < utsAfter.Count; i++)
            {
                writer.WriteStartElement("ut");
                xmlHelper.writeAllAttributes(((InternalUT)utsAfter[i]).attNames, ((InternalUT)utsAfter[i]).attValues);
                writer.WriteString(((InternalUT)utsAfter[i]).text);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a ut with Type="start", RightEdge="angle" and DisplayText=s, whose text is
        /// "&lt;s&gt;" escaped by WriteString. The attributes take the reader's current namespace
        /// URI, so the reader's position decides their namespace.
        /// </summary>
        public void writeStart(string s)
        {
            writer.WriteStartElement("ut");
            writer.WriteStartAttribute("Type", reader.NamespaceURI);
            writer.WriteString("start");
            writer.WriteEndAttribute();
            writer.WriteStartAttribute("RightEdge", reader.NamespaceURI);
            writer.WriteString("angle");
            writer.WriteEndAttribute();
            writer.WriteStartAttribute("DisplayText", reader.NamespaceURI);
            writer.WriteString(s);
            writer.WriteEndAttribute();
            writer.WriteString("<" + s + ">");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Mirrors writeStart with Type="end", LeftEdge="angle" and the text "&lt;/s&gt;".
        /// </summary>
        public void writeEnd(string s)
        {
            writer.WriteStartElement("ut");
            writer.WriteStartAttribute("Type", reader.NamespaceURI);
            writer.WriteString("end");
            writer.WriteEndAttribute();
            writer.WriteStartAttribute("LeftEdge", reader.NamespaceURI);
            writer.WriteString("angle");
            writer.WriteEndAttribute();
            writer.WriteStartAttribute("DisplayText", reader.NamespaceURI);
            writer.WriteString(s);
            writer.WriteEndAttribute();
            writer.WriteString("</" + s + ">");
            writer.WriteEndElement();

        }

        /// <summary>
        /// Before each character, writes every tag whose pos equals that character's offset within
        /// the whole part (writenLength + i). Each written tag is removed, and j-- re-examines the
        /// index that RemoveAt shifted. Several tags at one offset come out in list order.
        /// </summary>
        private void writeFormattedString(FormattedString fs, int writenLength, List<ITag> itags)
        {
            for (int i = 0; i < fs.chars.Length; i++)
            {
                for (int j = 0; j < itags.Count; j++)
                {
                    if (((Tag)itags[j]).pos == i + writenLength)
                    {
                        WriteITag(itags[j]);
                        itags.RemoveAt(j);
                        j--;
                    }
                }

                writer.WriteString(fs.chars[i].ToString());
            }
        }

        /// <summary>
        /// The first val attribute's value is written raw, without escaping, so it is emitted as
        /// markup. A tag without val is reported through ProcessingNoncriticalException.
        /// </summary>
        private void WriteITag(ITag tag)
        {
            bool isOk = false;
            for (int i = 0; i < tag.Attributes.Length; i++)
            {
                if (tag.Attributes[i].Name == "val")
                {
                    writer.WriteRaw(tag.Attributes[i].Value);
                    isOk = true;
                    break;
                }
            }
            if (!isOk)
            {
                AsyncProcessingBase.ProcessingNoncriticalException.Throw("This ttx contains illegal inline tags!");
            }
        }

        /// <summary>
        /// Splits curr at cutLabel and writes everything up to the label as one joined unit. With
        /// itemToReplace -1, first is added to the buffer and the whole buffer is written.
        /// Otherwise the buffered entry is replaced by first; if it was the last entry the whole
        /// buffer is written, else every buffered unit is split again. Afterwards, when again is
        /// set, first's last element pair, or first itself if it has a single element, is buffered
        /// again. A non-empty second part is buffered last.
        /// </summary>
        void exportTUForLabel(TU curr, string cutLabel, bool again, int itemToReplace)
        {
            TU first = new TU();
            TU second = new TU();
            TUManager.SplitTU(curr, cutLabel, ref first, ref second);
            ArrayList tempRemTUList = null;
            ArrayList tempRemTUList2 = null;
            TU lastTU;
            if (itemToReplace != -1)
            {
                remTUList[itemToReplace] = first;
                tempRemTUList = (ArrayList)remTUList.Clone();
                if (itemToReplace != remTUList.Count - 1)
                {
                    TU tempFirst = new TU();
                    TU tempSecond = new TU();
                    tempRemTUList = new ArrayList();
                    tempRemTUList2 = new ArrayList();
                    // Units with left content before the label join the written group. For the
                    // others only the part after the label is kept, and that becomes the new
                    // buffer.
                    for (int i = 0; i < remTUList.Count; i++)
                    {
                        TU tu = (TU)remTUList[i];
                        tuManager.SplitTU(tu, cutLabel, ref tempFirst, ref tempSecond);
                        if (tempFirst.LeftTuv.Elements.Count > 0)
                        {
                            tempRemTUList.Add(tempFirst.Clone());
                        }
                        else
                        {
                            tempRemTUList2.Add(tempSecond.Clone());
                        }
                    }
                }
                lastTU = tuManager.JoinTUs(tempRemTUList);
                tuManager.WriteTU(lastTU, true, true);
                remTUList = new ArrayList();
                if (tempRemTUList2 != null)
                {
                    remTUList = (ArrayList)tempRemTUList2.Clone();
                }
            }
            else
            {
                remTUList.Add(first);
                lastTU = tuManager.JoinTUs(remTUList);
                tuManager.WriteTU(lastTU, true, true);
                remTUList = new ArrayList();
            }

            if (again)
            {
                // The re-buffered unit copies first's match percent and languages but holds only
                // its last left and right elements.
                if (first.LeftTuv.Elements.Count > 1)
                {
                    TU newTU = new TU();
                    newTU.MatchPercent = first.MatchPercent;
                    newTU.LeftTuv.Lang = first.LeftTuv.Lang;
                    newTU.RightTuv.Lang = first.RightTuv.Lang;
                    int lastIndex = first.LeftTuv.Elements.Count - 1;
                    newTU.LeftTuv.Elements.Add(first.LeftTuv.Elements[lastIndex]);
                    newTU.RightTuv.Elements.Add(first.RightTuv.Elements[lastIndex]);
                    remTUList.Add(newTU);
                }
                else
                {
                    remTUList.Add(first);
                }
            }

            if (second.LeftTuv.Elements.Count > 0)
            {
                remTUList.Add(second);
            }

        }

        /// <summary>
        /// Each pass reads the label at ExportlabelCounter, not at i, and the counter advances only
        /// when a buffered unit carries that label and gets exported. Whatever remains buffered
        /// after the loop is discarded, not written.
        /// </summary>
        public void ExportRemTUList()
        {
            if (remTUList.Count > 0)
            {
                for (int i = ExportlabelCounter; i < translations.Count; i++)
                {
                    Translation t = (Translation)translations[ExportlabelCounter];
                    string label = t.labels[t.labels.Count - 1].ToString();
                    string newLabel = string.Empty;
                    bool again = false;
                    detectLabelType(label, ref newLabel, ref again);
                    for (int j = 0; j < remTUList.Count; j++)
                    {
                        if (tuManager.HasLabel((TU)remTUList[j], newLabel))
                        {
                            TU newTu = (TU)remTUList[j];
                            exportTUForLabel(newTu, newLabel, again, j);
                            ExportlabelCounter++;
                            break;
                        }
                    }
                }
                remTUList = new ArrayList();
            }
        }

        /// <summary>
        /// Units that IsEmptyExport reports as empty are written straight through without consuming
        /// a label. Otherwise the unit is exported if it holds the current label, or the last
        /// buffered unit is exported if that holds it. If neither does, the unit is only buffered.
        /// </summary>
        public void ExportHandleTU(TU tu)
        {
            if (tu.IsEmptyExport())
            {
                tuManager.WriteTU(tu, true, true);
                return;
            }
            Translation t = (Translation)translations[ExportlabelCounter];
            string label = t.labels[t.labels.Count - 1].ToString();
            string newLabel = string.Empty;
            bool again = false;
            detectLabelType(label, ref newLabel, ref again);
            if (tuManager.HasLabel(tu, newLabel))
            {
                exportTUForLabel(tu, newLabel, again, -1);
                ExportlabelCounter++;
            }
            else if (remTUList.Count > 0 && tuManager.HasLabel((TU)remTUList[remTUList.Count - 1], newLabel))
            {
                exportTUForLabel((TU)remTUList[remTUList.Count - 1], newLabel, again, remTUList.Count - 1);
                ExportlabelCounter++;
                remTUList.Add(tu);
            }
            else
            {
                remTUList.Add(tu);
            }
        }
    }

    public class UTManager
    {
        public XmlHelper xmlHelper;
        public XmlWriter writer;
        public XmlReader reader;

        /// <summary>
        /// Type of the previously read ut, kept across calls to detect two start uts in a row.
        /// </summary>
        string lastType = string.Empty;

        /// <summary>
        /// forcedEnd is set for a start following a start, an end, or a DisplayText of "br" or
        /// "sr". lastType is updated on every call. The text is escaped on reading, and
        /// reader.Read() then moves past the element's end.
        /// </summary>
        public UT ImportRead(ref bool forcedEnd)
        {
            string attVal = reader.GetAttribute("DisplayText");
            string type = reader.GetAttribute("Type");
            UT ut = new UT();

            forcedEnd = false;
            if (type == "start" && lastType == "start")
            {
                forcedEnd = true;
            }
            lastType = type;

            if (type == "end")
            {
                forcedEnd = true;
            }
            else if (attVal == "br")
            {
                forcedEnd = true;
            }
            else if (attVal == "sr")
            {
                forcedEnd = true;
            }

            xmlHelper.readAllAttributes(ref ut.attNames, ref ut.attValues);
            ut.text = replaceXmlTextProhibitedChars(reader.ReadString());
            reader.Read();
            return ut;

        }
        /// <summary>
        /// Replaces &amp; first, so the ampersands of the entities added afterwards are not escaped
        /// again; "a&lt;b" becomes "a&amp;lt;b". Null passes through unchanged.
        /// </summary>
        private string replaceXmlTextProhibitedChars(string str)
        {
            if (str == null)
            {
                return null;
            }

            string retStr = str.Replace("&", "&amp;");
            retStr = retStr.Replace("'", "&apos;");
            retStr = retStr.Replace("\"", "&quot;");
            retStr = retStr.Replace(">", "&gt;");
            retStr = retStr.Replace("<", "&lt;");

            return retStr;
        }

        public UT ExportReadUT()
        {
            UT ut = new UT();
            xmlHelper.readAllAttributes(ref ut.attNames, ref ut.attValues);
            ut.text = replaceXmlTextProhibitedChars(reader.ReadString());
            reader.Read();
            return ut;
        }

        /// <summary>
        /// Unlike the other readers, the text is kept unescaped and the end element is consumed
        /// with ReadEndElement.
        /// </summary>
        public InternalUT ExportReadInternalUT()
        {
            InternalUT ut = new InternalUT();
            xmlHelper.readAllAttributes(ref ut.attNames, ref ut.attValues);
            ut.text = reader.ReadString();
            reader.ReadEndElement();
            return ut;
        }

        /// <summary>
        /// Writes the text raw because it was escaped when read, so the original characters come
        /// out as they were.
        /// </summary>
        public void Write(UT ut)
        {
            writer.WriteStartElement("ut");
            xmlHelper.writeAllAttributes(ut.attNames, ut.attValues);
            writer.WriteRaw(ut.text);
            writer.WriteEndElement();
        }
        public void Write(InternalUT ut)
        {
            writer.WriteStartElement("internal_ut");
            xmlHelper.writeAllAttributes(ut.attNames, ut.attValues);
            writer.WriteRaw(ut.text);
            writer.WriteEndElement();
        }
        /// <summary>
        /// WriteString escapes the text itself, which suits the unescaped text that
        /// ExportReadInternalUT produces.
        /// </summary>
        public void WriteInternalUtAsUt(InternalUT ut)
        {
            writer.WriteStartElement("ut");
            xmlHelper.writeAllAttributes(ut.attNames, ut.attValues);
            writer.WriteString(ut.text);
            writer.WriteEndElement(); 
        }
         
    }
}
