/*
 * Remembers, per segment in order, the IDs of its segment-part tags, writes that memory as XML,
 * reads it back, and reshapes a source and target segment collection until each segment again
 * holds the remembered parts. The memory is filled by addSegmentToNextPosition, once per segment,
 * or by deserializeXml. It is used up by serializeXml, which always empties it, or by
 * restoreSegmentCollections, which empties it on success. The restore works on clones, strips
 * trailing letters from part IDs, and merges neighbours that share a boundary part. It then splits
 * or merges by the memory, keeping segments, statuses and lock flags aligned by index.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
    internal class SegmentPartLocationMemorizer
    {
        /// <summary>
        /// One entry per segment, in the order segments were added. Each entry is an ArrayList of
        /// the PartID values of that segment's SegmentPart tags, in tag order. Entry i is matched
        /// against segment i in restoreSegmentCollections and examineSegment.
        /// </summary>
        ArrayList segPartLocations = new ArrayList();

        public SegmentPartLocationMemorizer()
        {
            this.segPartLocations = new ArrayList();
        }

        /// <summary>
        /// Appends one entry holding the PartIDs of the segment's SegmentPart tags in order. A
        /// segment with no such tags still adds an empty entry, so entry indexes keep matching
        /// segment indexes.
        /// </summary>
        public void addSegmentToNextPosition(Segment s)
        {
            ArrayList partIDs = new ArrayList();
            for (int i = 0; i < s.Tags.Count; i++)
            {
                if (s.Tags[i] is SegmentPart)
                {
                    partIDs.Add(((SegmentPart)s.Tags[i]).PartID);
                }
            }
            this.segPartLocations.Add(partIDs);
        }
        
        /// <summary>
        /// Writes the memory as one SegPartLocations element, with one Segment element per entry
        /// and one Label element with an id attribute per part ID. It then clears the memory, so a
        /// second call writes an empty SegPartLocations element.
        /// </summary>
        public void serializeXml(XmlTextWriter dest)
        {
            dest.WriteStartElement("SegPartLocations");
            for (int i = 0; i < this.segPartLocations.Count; i++)
            {
                dest.WriteStartElement("Segment");
                ArrayList segmentPartsLocations = (ArrayList)this.segPartLocations[i];
                for (int j = 0; j < segmentPartsLocations.Count; j++)
                {
                    dest.WriteStartElement("Label");
                    // ToString is used because entries are held untyped; deserializeXml reads the
                    // id back as a string.
                    dest.WriteAttributeString("id", segmentPartsLocations[j].ToString());
                    dest.WriteEndElement(); // </Label>
                }
                dest.WriteEndElement(); // </Segment>
            }
            dest.WriteEndElement(); // </SegPartLocations>

            this.segPartLocations.Clear();
        }

        /// <summary>
        /// Reads a file in the serializeXml layout back into the memory, which is emptied first.
        /// Returns true when a SegPartLocations element is found and read, and false when the end
        /// of the file comes without one. The finally block closes the reader in every case.
        /// </summary>
        public bool deserializeXml(string filepath)
        {
            this.segPartLocations.Clear();

            XmlTextReader tr = new XmlTextReader(new StreamReader(filepath));
            // With no resolver, external resources referenced by the file, such as a DTD, are not
            // fetched.
            tr.XmlResolver = null;
            try
            {
            // Nodes are read one at a time up to the first SegPartLocations node; everything
            // before it is skipped.
            while (!tr.EOF)
            {
                tr.Read();
                if (tr.Name == "SegPartLocations")
                {
                    //Reading off <SegLocations>.
                    tr.Read();

                    // The Segment and Label loops test only the name of the current node, so any
                    // node between these elements, such as whitespace, ends the loop.
                    while (tr.Name == "Segment")
                    {
                        // An empty Segment element has no end tag, so the ReadEndElement below
                        // must be skipped for it; it yields an empty entry.
                        bool emptySegment = tr.IsEmptyElement;
                        tr.Read();
                        ArrayList partIDs = new ArrayList();
                        while (tr.Name == "Label")
                        {
                            if (tr.MoveToAttribute("id"))
                            {
                                partIDs.Add(tr.Value);
                                // For an empty Label element, as serializeXml writes it, Read from
                                // the id attribute moves straight to the next Label or to the
                                // Segment end tag.
                                tr.Read(); //advance to <\Label> tag.
                            }
                            else
                            {
                                // A Label without an id stops the load with an exception; the
                                // finally block still closes the reader.
                                throw new Exception("Unexpected formating of SegPartLocations information in mrd.");
                            }
                        }
                        // Entries are added in file order, which restores the
                        // one-entry-per-segment indexing.
                        this.segPartLocations.Add(partIDs);
                        if (!emptySegment)
                            tr.ReadEndElement();
                    }
                    tr.Close();
                    return true;
                }
            }
            tr.Close();
            return false;
            }
            finally
            {
                tr.Close();
            }
        }

        /// <summary>
        /// Fills the restored collections with clones of the originals, then reshapes them until
        /// segment i holds exactly the parts remembered in entry i. Clones are appended, so the
        /// restored collections are expected to be empty on entry. Each merge or split is applied
        /// to source, target and status at the same index so the lists stay aligned. Throws if the
        /// final counts of memory, source, target and statuses differ, and clears the memory on
        /// success.
        /// </summary>
        public void restoreSegmentCollections(  SegmentCollection s_orig, SegmentCollection t_orig, 
                                                ref SegmentCollection s_restored, ref SegmentCollection t_restored,
                                                TranslationStatusCollection status_orig, ref TranslationStatusCollection status_restored)
        {
            //Make clones before restoring.
            Segment s;
            TranslationSegmentStatus status;
            // Lock flags are kept apart from the cloned statuses while segments are merged and
            // split. They are written back onto status_restored at the end.
            List<bool> lockedStatuses = new List<bool>();
            int i;
            //For 'localised version' of rentaZo, we clone destination segments.
            for (i = 0; i < s_orig.Count; i++)
            {
                s = s_orig[i].Clone();
                // Every no-split/join reason is removed from each clone before it is merged or
                // split below.
                while (s.NoSplitJoinMQ)
                    s.RemoveNoSplitJoinReason();
                s_restored.Add(s);
            }
            for (i = 0; i < t_orig.Count; i++)
            {
                s = t_orig[i].Clone();
                while (s.NoSplitJoinMQ)
                    s.RemoveNoSplitJoinReason();
                t_restored.Add(s);
            }
            //For 'localised version' of rentaZo we clone the translation state information.
            for (i = 0; i < status_orig.Count; i++)
            {
                status = (TranslationSegmentStatus)status_orig[i].Clone();
                status_restored.Add(status);
                lockedStatuses.Add(status_orig[i].Locked);
            }
            
            //Clearing 'malformed' label segment pairs.
            for (i = 0; i < s_restored.Count; i++)
            {
                // First pass: in each segment, strip trailing letters from part IDs and drop the
                // earlier of two parts that share the same stripped ID.
                this.clearSegPartList(s_restored[i]);
            }
            for (i = 0; i < t_restored.Count; i++)
            {
                this.clearSegPartList(t_restored[i]);
            }
            
            // After every reshaping step, source and target must hold the same number of segment
            // parts at each index; this check throws otherwise.
            this.checkSegmentPartCount(s_restored, t_restored);

            //Formattings clearing 
            this.fillSegmentCollection(s_restored);
            this.fillSegmentCollection(t_restored);

            this.checkSegmentPartCount(s_restored, t_restored);
            
            string l, r;
            
            // Merges neighbours that share a part across their boundary. If the last part of
            // segment i and the first part of segment i+1 have the same ID once trailing letters
            // are stripped, for example 7a and 7b, both collections are merged. The merged lock
            // flag is the AND of both flags, the second status is dropped, and clearSegment
            // collapses the duplicate parts. The loop stops at Count - 1, so i + 1 always exists.
            for (i = 0; i < s_restored.Count - 1; i++)
            {
                // Indexes 0 and Length - 1 are read, so every segment is expected to have at least
                // one SegmentPart.
                l = s_restored[i].SegmentParts[s_restored[i].SegmentParts.Length - 1].PartID;
                r = s_restored[i + 1].SegmentParts[0].PartID;
                
                this.clearLabel(ref l);
                this.clearLabel(ref r);
                
                if (l == r)
                {
                    int irrelevant;
                    s_restored.MergeSegments(i, 2, out irrelevant);
                    t_restored.MergeSegments(i, 2, out irrelevant);
                    lockedStatuses[i] = lockedStatuses[i] && lockedStatuses[i + 1];
                    lockedStatuses.RemoveAt(i + 1);
                    status_restored.RemoveAt(i + 1);
                    this.clearSegment(s_restored[i]);
                    this.clearSegment(t_restored[i]);
                    // Stepping back re-examines the merged segment against its new neighbour; at i
                    // = 0 this gives -1, and the loop increment brings it back to 0.
                    i--; //recheck current segment
                }
            }

            //Reset segments and labels list
            this.checkSegmentPartCount(s_restored, t_restored);
			
            // Second clean-up pass, since merging can bring parts with the same stripped ID into
            // one segment.
            for (i = 0; i < s_restored.Count; i++)
            {
                this.clearSegPartList(s_restored[i]);
            }
            for (i = 0; i < t_restored.Count; i++)
            {
                this.clearSegPartList(t_restored[i]);
            }
            
            this.checkSegmentPartCount(s_restored, t_restored);

            int r2;
            // Final pass against the memory. examineSegment returns 0 when segment i has as many
            // parts as entry i. It returns 1 when the segment has more, and the segment is split
            // after the remembered count. It returns -1 when it has fewer, and the segment is
            // merged with the next one and checked again.
            for (i = 0; i < s_restored.Count; i++)
            {
                switch (this.examineSegment(s_restored[i], i))
                {
                    case -1 : //We need to merge the two segments into one!
                        
                        s_restored.MergeSegments(i, 2, out r2);
                        t_restored.MergeSegments(i, 2, out r2);
                        lockedStatuses[i] = lockedStatuses[i] && lockedStatuses[i + 1];
                        lockedStatuses.RemoveAt(i + 1);
                        status_restored.RemoveAt(i + 1);
                        i--; //recheck new segment
                    
                        break;
                
                    case 1 : //We need to split the segment in two!
                    
                        // The split position is the pos of the last part that belongs to the first
                        // half. With two IDs in entry i and three parts in the segment, it is the
                        // pos of the second part.
                        int splitPos = ((RentaZo.Common.Tag)s_restored[i].SegmentParts[((ArrayList)this.segPartLocations[i]).Count -1]).pos;
                        int splitPos2 = ((RentaZo.Common.Tag)t_restored[i].SegmentParts[((ArrayList)this.segPartLocations[i]).Count -1]).pos;
                    
                        // part1 and part2 become the index in Tags just after the n-th SegmentPart
                        // tag, where n is the length of entry i. They stay -1 if the segment has
                        // fewer such tags.
                        int part1 = -1, part2 = -1;
                        int counter = 0;
                        for (int j = 0; j < s_restored[i].Tags.Count; j++)
                        {
                            if (s_restored[i].Tags[j] is SegmentPart)
                            {
                                counter++;
                            }
                            if (counter == ((ArrayList)this.segPartLocations[i]).Count)
                            {
                                part1 = j + 1;
                                break;
                            }
                        }
                        counter = 0;
                        for (int j = 0; j < t_restored[i].Tags.Count; j++)
                        {
                            if (t_restored[i].Tags[j] is SegmentPart)
                            {
                                counter++;
                            }
                            if (counter == ((ArrayList)this.segPartLocations[i]).Count)
                            {
                                part2 = j + 1;
                                break;
                            }
                        }
                        int irrelevant2 = 0;
                        if (part1 < 0 || part2 < 0)
                        {
                            RentaZo.Common.AsyncProcessingBase.ProcessingNoncriticalException.Throw("Something is wrong!");
                        }
                    
                        s_restored.SplitSegment(i, splitPos, part1, out irrelevant2, true);
                        t_restored.SplitSegment(i, splitPos2, part2, out irrelevant2, true);
                    
                        s_restored[i] = s_restored[i].GetFilterCompatibileForm();
                        s_restored[i + 1] = s_restored[i + 1].GetFilterCompatibileForm();
                        t_restored[i] = t_restored[i].GetFilterCompatibileForm();
                        t_restored[i + 1] = t_restored[i + 1].GetFilterCompatibileForm();
                        
                        // The status at i is duplicated so each half has one, and both halves are
                        // unlocked. The loop then moves to i + 1, the second half, and checks it
                        // against entry i + 1.
                        status_restored.Insert(i, status_restored[i].Clone());
                        lockedStatuses[i] = false;
                        lockedStatuses.Insert(i, false);
                    
                        break;
                
                    default : //Nothing to do in this case!
                        continue;
                }
            }
            
            this.checkSegmentPartCount(s_restored, t_restored);

            // clearSegmentCollection removes one character before each tag; it is paired with the
            // spaces fillSegmentCollection inserted at each tag position earlier.
            this.clearSegmentCollection(s_restored);
            this.clearSegmentCollection(t_restored);
            
            // Four counts must agree here: memory entries, source segments, target segments and
            // statuses.
            if (s_restored.Count != this.segPartLocations.Count ||
                s_restored.Count != t_restored.Count ||
                s_restored.Count != status_restored.Count)
            {
                throw new RentaZo.Common.AsyncProcessingBase.ProcessingNoncriticalException("SegPartLocations array count differs from segmentcollection count!");
            }
            
            this.segPartLocations.Clear();
            
            // Lock flags are applied only now, after all merges and splits, from the list kept in
            // step with the statuses.
            for (int j = 0; j < status_restored.Count; j++)
            {
                status_restored[j].Locked = lockedStatuses[j];
            }
        }

        /// <summary>
        /// Within one segment, walks consecutive pairs of SegmentPart tags, ignoring other tags
        /// between them. When both have the same ID once trailing letters are stripped, the earlier
        /// tag is removed, so for parts 4a, 4b and 5, tag 4a is removed and 4b and 5 remain.
        /// Stripping uses local copies, so the PartIDs themselves are unchanged.
        /// </summary>
        private void clearSegment(Segment segment)
        {
            int label1 = -1, label2 = -1;
            for (int i = 0; i < segment.Tags.Count;)
            {
                if (label1 < 0 && segment.Tags[i] is SegmentPart)
                {
                    label1 = i;
                    i++;
                    continue;
                }
                else if (label1 >= 0 && label2 < 0 && segment.Tags[i] is SegmentPart)
                {
                    label2 = i;
                }
                i++;
                
                if (label1 >= 0 && label2 >= 0)
                {
                    string p1 = ((SegmentPart)segment.Tags[label1]).PartID;
                    string p2 = ((SegmentPart)segment.Tags[label2]).PartID;
                    
                    this.clearLabel(ref p1);
                    this.clearLabel(ref p2);
                    
                    if (String.Compare(p1, p2) == 0)
                    {
                        segment.Tags.RemoveAt(label1);
                        // After the removal the kept part sits one place further left, so it
                        // becomes the first of the next pair.
                        label1 = label2 - 1;
                        label2 = -1;
                        i--; //recheck current item
                    }
                    else
                    {
                        label1 = label2;
                        label2 = -1;
                    }
                }

            }
        }

        /// <summary>
        /// Counts SegmentPart tags at each index in s and t, and throws at the first index where
        /// the counts differ; t must have at least as many segments as s.
        /// </summary>
        private void checkSegmentPartCount(SegmentCollection s, SegmentCollection t)
        {
            int count = 0, count2 = 0;
            
            for (int i = 0; i < s.Count; i++)
            {
                count = 0;
                count2 = 0;
                for (int j = 0; j < s[i].Tags.Count; j++)
                {
                    if (s[i].Tags[j] is SegmentPart)
                    {
                        count++;
                    }
                }
                for (int j = 0; j < t[i].Tags.Count; j++)
                {
                    if (t[i].Tags[j] is SegmentPart)
                    {
                        count2++;
                    }
                }
                if (count2 != count)
                {
                    throw new Exception("Segmentpart does not match!");
                }
            }
        }

        /// <summary>
        /// In every segment, removes the single character at pos - 1 for each tag, taking the tags
        /// in list order.
        /// </summary>
        private void clearSegmentCollection(SegmentCollection sc)
        {
            for (int i = 0; i < sc.Count; i++)
            {
                for (int j = 0; j < sc[i].Tags.Count; j++)
                {
                    sc[i].RemoveString(sc[i].Tags[j].pos - 1, 1, true);
                }
            }
        }

        /// <summary>
        /// For every tag of every segment, reads the three formatting flags at the tag's position
        /// and inserts a space there carrying those flags.
        /// </summary>
        private void fillSegmentCollection(SegmentCollection sc)
        {
            
            for (int i = 0; i < sc.Count; i++)
            {
                for (int j = 0; j < sc[i].Tags.Count; j++)
                {
                    bool a, b, c;
                    sc[i].GetFormattingAtPos(sc[i].Tags[j].pos, out a, out b, out c);
                    
                    sc[i].InsertString2(sc[i].Tags[j].pos, j - 1, " ", a, b, c);
                }
            }
        }

        /// <summary>
        /// Compares segment s with memory entry idx. The part IDs the two have in common must match
        /// one for one, or an exception is thrown. Returns 0 for equal counts, 1 when the segment
        /// has more parts than remembered, and -1 when it has fewer; entry [3, 4] with parts 3, 4
        /// and 5 gives 1.
        /// </summary>
        private int examineSegment(Segment s, int idx)
        {
            ArrayList partLocations = (ArrayList)this.segPartLocations[idx];
            int count = Math.Min(s.SegmentParts.Length, partLocations.Count);
            
            for (int i = 0; i < count; i++)
            {
                if (partLocations[i].ToString() != s.SegmentParts[i].PartID)
                {
                    throw new Exception("Label are not identical!");
                }
            }
            
            if (partLocations.Count == s.SegmentParts.Length)
            {
                return 0;
            }
            else if (partLocations.Count < s.SegmentParts.Length)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Compares the stripped ID of each SegmentPart with every later SegmentPart in the
        /// segment. On a match the earlier tag is removed and the later one keeps the stripped ID;
        /// otherwise both IDs are written back stripped. So parts 7a, 8 and 7b end as 8 and 7.
        /// After a removal the index steps back, so the tag that moves into place is checked too.
        /// </summary>
        private void clearSegPartList(Segment s)
        {
            for (int i = 0; i < s.Tags.Count - 1; i++)
            {
                if (s.Tags[i] is SegmentPart)
                {
                    string p1 = ((SegmentPart)s.Tags[i]).PartID;
                        
                    for (int j = i + 1; j < s.Tags.Count; j++)
                    {
                        if (s.Tags[j] is SegmentPart)
                        {
                            string p2 = ((SegmentPart)s.Tags[j]).PartID;

                            this.clearLabel(ref p1);
                            this.clearLabel(ref p2);
                            
                            if (p1 == p2)
                            {
                                ((SegmentPart)s.Tags[j]).PartID = p2;
                                s.Tags.RemoveAt(i--);
                                s.ClearTagBuffers();
                                break;
                            }
                            else
                            {
                                ((SegmentPart)s.Tags[j]).PartID = p2;
                                ((SegmentPart)s.Tags[i]).PartID = p1;
                            }
                        }
                    }
                }
            }
            // The last tag is cast to SegmentPart and its ID is stripped in place, so each
            // segment's Tags must be non-empty and end with a segment part.
            this.clearLabel(ref ((SegmentPart)s.Tags[s.Tags.Count - 1]).PartID);
			
        }

        /// <summary>
        /// Strips trailing letters from a part ID in place, so 12ab becomes 12 and a purely numeric
        /// ID is unchanged. An empty string, or one made only of letters, drives the index below
        /// zero.
        /// </summary>
        private void clearLabel(ref string l)
        {
            while (Char.IsLetter(l[l.Length - 1]))
            {
                l = l.Remove(l.Length - 1);
            }
        }

        //FOR DEBUGGER!
        public void writeToFile(string filename)
        {
            // Writes one block per memory entry: a heading with the zero-based index, the part IDs
            // joined by commas and ended by a semicolon, then a blank line. An empty entry gives
            // only the heading and the blank line.
            StreamWriter w = new StreamWriter(filename);
            for (int i = 0; i < this.segPartLocations.Count; i++)
            {
                w.WriteLine(i.ToString() + "-th segment of the document:");
                ArrayList segmentParts = (ArrayList)this.segPartLocations[i];
                for (int j = 0; j < segmentParts.Count; j++)
                {
                    if (j != segmentParts.Count - 1)
                        w.Write(segmentParts[j] + ", ");
                    else
                        w.WriteLine(segmentParts[j] + ";");
                }
                w.WriteLine();
            }
            w.Close();
        }
	}
}
