/*
 * Converts a sequence of translation rows into three parallel collections, holding the source
 * segments, the target segments and the status entries, with one entry per row in input order. The
 * constructor first indexes every row by RowID with its position, so translatable attributes
 * stored in other rows can become relative row offsets. It then builds each row's source segment,
 * its target segment (reusing the source's segment part labels in order) and its status.
 * GetSegment flattens segment text into a string, turning structural markers into labeled segment
 * parts and inline markers into tags, then derives character formats and change-track ranges.
 * Last, extra segment parts are inserted for old labels merged into one new label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;
using System.Collections;
using RentaZo.Common.Telemetry;

namespace RentaZo.DocConverterFramework
{
  public class RowToSegmentCollectionAdapter
  {
    /// <summary>
    /// Source, Target and Status are parallel: index i of each belongs to the i-th input row.
    /// </summary>
    public ExSegmentCollection Source;
    public ExSegmentCollection Target;
    public ExTranslationStatusCollection Status;
    /// <summary>
    /// Maps each new structural label to its sorted list of old labels; read by GetSegmentPart and
    /// AddMissingSegmentParts.
    /// </summary>
    private LabelTransformationDictionary labelDictionary;
    private class RowInfo
    {
      public int rowIdx;
      public TranslationRowImpl rowData;
      public RowInfo(int idx, TranslationRowImpl row)
      {
        this.rowIdx = idx;
        this.rowData = row;
      }
    }
    /// <summary>
    /// Filled for every row before any segment is built, so GetInlineTag can resolve an attribute
    /// whose value row comes later in the sequence.
    /// </summary>
    private Dictionary<Guid, RowInfo> rowDictonary;
    /// <summary>
    /// Per new label, how many of its old labels GetSegmentPart has already handed out; shared
    /// across all rows, but it advances only when no part list is supplied, which here means source
    /// segments.
    /// </summary>
    Dictionary<int, int> usedLabelCountForNewLabels = new Dictionary<int, int>();
    private IDocumentConverter converter;
    private bool revertTextReplacingTagsToText;

    /// <summary>
    /// rows is enumerated three times (Count and two loops), so it must yield the same rows in the
    /// same order each time.
    /// </summary>
    public RowToSegmentCollectionAdapter(IEnumerable<TranslationRowImpl> rows, LabelTransformationDictionary labelTransformationDictionary, bool mergeWhiteSpacesIntoSegmentContent, bool sourceIsRtl, bool targetIsRtl, bool revertTextReplacingTagsToText, IDocumentConverter converter = null)
    {
      this.labelDictionary = labelTransformationDictionary;
      this.converter = converter;

      int rowCount = rows.Count();

      this.Source = new ExSegmentCollection();
      this.Target = new ExSegmentCollection();
      this.Status = new ExTranslationStatusCollection();

      rowDictonary = new Dictionary<Guid, RowInfo>();
      this.revertTextReplacingTagsToText = revertTextReplacingTagsToText;

      //Build up the Row information first so we can construct links between Rows.      
      int rowIdx = 0;     
      foreach (TranslationRowImpl row in rows)
      {
        RowInfo ri = new RowInfo(rowIdx, row);
        // Dictionary.Add throws on a duplicate RowID, so every row must have a distinct ID.
        rowDictonary.Add(row.RowID, ri);
        rowIdx++;
      }

      foreach (TranslationRowImpl row in rows)
      {
        ExSegment source = GetSegment(row.Source, row.Meta, mergeWhiteSpacesIntoSegmentContent, sourceIsRtl);
        Source.Add(source);

        bool mergeWhiteSpacesForTarget = mergeWhiteSpacesIntoSegmentContent;

        // For this one XLIFF filter with an empty target, the whitespace stays out of the target
        // text and goes to StartingWS/EndingWS instead, and the comment offset below stays 0.
        if (converter != null && converter.FilterName == "RentaZo.DocConverters.XLIFF.XLIFFConverter" && row.Target.IsEmpty)
        {
          mergeWhiteSpacesForTarget = false;
        }

        // The source parts are passed as a new list that AddSegmentPartToTaglist consumes from the
        // front, so the target's k-th part gets the source's k-th label; the target throws if it
        // needs more parts than the source has.
        ExSegment target = GetSegment(row.Target, row.Meta, mergeWhiteSpacesForTarget, targetIsRtl, source.SegmentParts.ToList());
        Target.Add(target);

        int startingWhitespaceLength = 0;

        // Inline comment ranges move by the leading whitespace length only when that whitespace
        // was actually merged into the target text.
        if (mergeWhiteSpacesForTarget)
        {
          startingWhitespaceLength = row.Meta.StartingWhitespaces.Length;
        }

        // The target's hash is compared with each comment range's creation hash, so only inline
        // comments made on this exact target text are carried over.
        ExTranslationSegmentStatus status = GetStatus(row.Meta, row.Decoration, row.Target.GetHashCode(), sourceIsRtl, targetIsRtl, startingWhitespaceLength);
        Status.Add(status);
      }

      // Runs after every segment exists because each new label is handled once per whole
      // collection, not once per segment.
      AddMissingSegmentParts(Source, labelDictionary);
      AddMissingSegmentParts(Target, labelDictionary);      
    }

    /// <summary>
    /// Walks segments and their tags from last to first. For the first part found for each new
    /// label, it inserts parts for that label's old labels that sort after the found one, placing
    /// them right behind it at the same position. Example: old labels [3,4,7] and part "4" found: 7
    /// is inserted, then 4 matches and the loop stops. Inserting at sti+1 leaves lower tag indices,
    /// still to be visited, unchanged.
    /// </summary>
    private static void AddMissingSegmentParts(ExSegmentCollection segCollection, LabelTransformationDictionary labelDictionary)
    {
      List<int> newLabsAdded = new List<int>();
      for (int sci = (segCollection.Count-1); sci >= 0; sci--)
      {
        // Skips segments whose last part ID contains "-1", as the "-1|" part GetSegment adds in
        // simple tag-replacing mode; their part IDs are not parsed as numbers.
        if(!segCollection[sci].SegmentParts[segCollection[sci].SegmentParts.Length - 1].PartID.Contains("-1"))
        {
          for (int sti = (segCollection[sci].Tags.Count-1); sti >= 0; sti--)
          {
            ExSegmentPart segPart = segCollection[sci].Tags[sti] as ExSegmentPart;
            if (segPart != null)
            {
              int curNewLab = labelDictionary.GetNewLabel(int.Parse(segPart.PartID));
              if (!newLabsAdded.Contains(curNewLab))
              {
                newLabsAdded.Add(curNewLab);
                IList<int> oldLabs = labelDictionary.GetOldLabelsSorted(curNewLab);
                // Iterating old labels downward while always inserting at sti+1 leaves the
                // inserted parts in ascending order.
                for (int oli = (oldLabs.Count - 1); oli >= 0; oli--)
                {
                  if (oldLabs[oli] == int.Parse(segPart.PartID))
                    break;

                  ExSegment seg = segCollection[sci];
                  int pos = sti + 1;
                  ExSegmentPart extSegPart = new ExSegmentPart(oldLabs[oli].ToString());
                  extSegPart.pos = segPart.pos;
                  extSegPart.HasFollowingObject = true;

                  seg.InsertSegmentPartTag(pos, extSegPart);

                  segCollection[sci].ClearTagBuffers();
                  
                }
              }              
            }
          }
        }
      }
    }

    /// <summary>
    /// Without segPartsToUse, part labels come from the label dictionary; with it, they are
    /// consumed from that list. outOfDocumentConversion stops inline tags from looking up row
    /// positions.
    /// </summary>
    private ExSegment GetSegment(Segment seg, RowMeta meta, bool mergeWhiteSpacesIntoSegmentContent, bool isRtl, List<ExSegmentPart> segPartsToUse = null, bool outOfDocumentConversion = false)
    {
      StringBuilder sb = new StringBuilder();
      List<ExTag> eTags = new List<ExTag>();
      // currentLab starts at the row's first structural label and grows by one per structural
      // marker; -1 selects simple tag-replacing mode, where only a few inline tag names are
      // allowed.
      int currentLab = meta.FirstStructuralTagLabel;
      bool simpleTagReplacingTextProcessing = (currentLab == -1);
      // Leading whitespace is written first so every tag position taken from sb.Length already
      // includes it.
      if (mergeWhiteSpacesIntoSegmentContent)
        sb.Append(meta.StartingWhitespaces);

      for (CharIndex i = CharIndex.Zero; i.Value < seg.Text.Length; i++)
      {
        FormattedChar ch = seg.Text[i];
        if (ch.IsMarker)
        {
          // A structural marker adds no character; it only records a segment part at the current
          // text length.
          if (ch.IsStructuralTag)
          {
            AddSegmentPartToTaglist(currentLab, sb.Length, segPartsToUse, eTags);
            currentLab++;
          }
          else
          {
            RentaZo.CoreStructures.InlineTag ITag = seg.GetInlineTagAtPos(i);
            // In simple mode the allowed tags either become the text of their "val" attribute
            // (nothing is appended if there is none) or stay as inline tags; any other name
            // throws.
            if (simpleTagReplacingTextProcessing)
            {
              string tagName = ITag.Name;

              if (tagName == "mq:ch" || tagName == "mq:rxt-req" || tagName == "mq:rxt")
              {
                if (revertTextReplacingTagsToText)
                {
                  foreach (AttrValPair pair in ITag.Attributes)
                  {
                    if (pair.Name == "val")
                    {
                      sb.Append(pair.ValueString);
                      break;
                    }
                  }
                }
                else
                {
                  addInlineTagToSegment(meta, outOfDocumentConversion, sb, eTags, ITag);
                }
              }
              else
              {
                throw new Exception("Only mq:ch and mq:rxt tags are allowed in translatable attr of an inline tag.");
              }
            }
            else
            {
              addInlineTagToSegment(meta, outOfDocumentConversion, sb, eTags, ITag);
            }
          }
        }
        else
          sb.Append(ch.CharValue);
      }

      if (mergeWhiteSpacesIntoSegmentContent)
        sb.Append(meta.EndingWhitespaces);

      // Adds one closing part after the text. In normal mode n structural markers give n+1 parts,
      // e.g. first label 3 with two markers gives parts for labels 3 and 4 inside and 5 at the
      // end.
      if (simpleTagReplacingTextProcessing)
      {
        ExSegmentPart existingPart = new ExSegmentPart("-1|");
        existingPart.pos = sb.Length;
        eTags.Add(existingPart);
      }
      else
      {
        AddSegmentPartToTaglist(currentLab, sb.Length, segPartsToUse, eTags);
      }

      ExSegment exSeg = ExSegment.CreateSegmentWithText(sb.ToString());
      exSeg.Tags = eTags;
      exSeg.SetChangeTrackInfos(seg.Insertions, seg.Deletions);

      // Whitespace not merged into the text is kept on the segment separately.
      if (!mergeWhiteSpacesIntoSegmentContent)
      {
        exSeg.StartingWS = meta.StartingWhitespaces.ToString();
        exSeg.EndingWS = meta.EndingWhitespaces.ToString();
      }

      // Format positions are in plain-text coordinates: leading whitespace formats start at 0, and
      // the segment text's formats start after it.
      List<ExCharFormat> cFormats = new List<ExCharFormat>();
      int charFormatStartOffset = 0;

      if (mergeWhiteSpacesIntoSegmentContent)
      {
        const int startingPos = 0;
        cFormats.AddRange(getCharFormatsForText(meta.StartingWhitespaces, startingPos));
        charFormatStartOffset = meta.StartingWhitespaces.Length;
      }

      int finalOffset = charFormatStartOffset;
      cFormats.AddRange(getCharFormatsForText(seg.Text, finalOffset));

      if (mergeWhiteSpacesIntoSegmentContent)
      {
        // Change-track ranges move right because the text now begins with the leading whitespace.
        shiftChangeTrackRanges(exSeg.Insertions, meta.StartingWhitespaces.Length);
        shiftChangeTrackRanges(exSeg.Deletions, meta.StartingWhitespaces.Length);

        // Example: 2 leading spaces and 10 plain characters put the ending whitespace formats at
        // 12; with 3 tags, change-track ranges ending exactly at 15 are lengthened by the ending
        // whitespace length.
        int endWhitespaceStart = charFormatStartOffset + seg.ChangeTrackedPlainText().Length;
        List<ExCharFormat> formatsForEndWhitespace = getCharFormatsForText(meta.EndingWhitespaces, endWhitespaceStart);

        cFormats.AddRange(formatsForEndWhitespace);
        extendChangeTrackRanges(exSeg.Insertions, endWhitespaceStart + seg.NumberOfInlineTags + seg.NumberOfStructuralTags, meta.EndingWhitespaces.Length);
        extendChangeTrackRanges(exSeg.Deletions,  endWhitespaceStart + seg.NumberOfInlineTags + seg.NumberOfStructuralTags, meta.EndingWhitespaces.Length);
      }

      exSeg.CharFormats = cFormats.ToArray();
      // RTL runs are rebuilt after the text and the formats are final.
      exSeg.RebuildRTLRuns(isRtl);
      return exSeg;
    }

    /// <summary>
    /// In-document conversion passes the row's position for relative attribute offsets; meta.RowID
    /// must then be in rowDictonary. Out-of-document conversion passes -1.
    /// </summary>
    private void addInlineTagToSegment(RowMeta meta, bool outOfDocumentConversion, StringBuilder sb, List<ExTag> tags, RentaZo.CoreStructures.InlineTag iTag)
    {
      if (!outOfDocumentConversion)
      {
        int rowIdx = rowDictonary[meta.RowID].rowIdx;
        tags.Add(GetInlineTag(iTag, sb.Length, rowIdx));
      }
      else
      {
        tags.Add(GetInlineTag(iTag, sb.Length, -1, outOfDocumentConversion));
      }
    }

    /// <summary>
    /// Replaces each range with a copy moved by offset; a zero offset or a null array changes
    /// nothing.
    /// </summary>
    private static void shiftChangeTrackRanges(ChangeTrackRange[] ranges, int offset)
    {
      if (offset == 0 || ranges == null)
        return;

      for (int i = 0; i < ranges.Length; i++)
      {
        ranges[i] = new ChangeTrackRange(ranges[i].Start + offset, ranges[i].Length, ranges[i].Author, ranges[i].TimeStamp);
      }
    }

    /// <summary>
    /// Lengthens by offset only the ranges whose end equals segmentLength, so ranges reaching the
    /// end of the segment also cover the trailing text.
    /// </summary>
    private static void extendChangeTrackRanges(ChangeTrackRange[] ranges, int segmentLength, int offset)
    {
      if (offset == 0 || ranges == null)
        return;

      for (int i = 0; i < ranges.Length; i++)
      {
        ChangeTrackRange range = ranges[i];
        if (range.Range.End == segmentLength)
        {
          ranges[i] = new ChangeTrackRange(range.Start, range.Length + offset, range.Author, range.TimeStamp);
        }
      }
    }

    /// <summary>
    /// textOffset grows only for non-marker characters, so markers take no format positions. Each
    /// character is tested for five flag bits, and GetCharFormat yields a format only where a run
    /// of a bit starts.
    /// </summary>
    private List<ExCharFormat> getCharFormatsForText(SegmentText text, int textOffset)
    {
      List<ExCharFormat> cFormats = new List<ExCharFormat>();

      for (CharIndex idx = CharIndex.Zero; idx.Value < text.Length; idx++)
      {
        if (!text[idx].IsMarker)
        {          
          ExCharFormat? cFormatNullable = GetCharFormat(text, idx, 1, textOffset);
          if (cFormatNullable.HasValue)
            cFormats.Add(cFormatNullable.Value);

          cFormatNullable = GetCharFormat(text, idx, 2, textOffset);
          if (cFormatNullable.HasValue)
            cFormats.Add(cFormatNullable.Value);

          cFormatNullable = GetCharFormat(text, idx, 4, textOffset);
          if (cFormatNullable.HasValue)
            cFormats.Add(cFormatNullable.Value);

          cFormatNullable = GetCharFormat(text, idx, 8, textOffset);
          if (cFormatNullable.HasValue)
            cFormats.Add(cFormatNullable.Value);

          cFormatNullable = GetCharFormat(text, idx, 16, textOffset);
          if (cFormatNullable.HasValue)
            cFormats.Add(cFormatNullable.Value);

          textOffset++;          
        }
      }

      return cFormats;
    }

    /// <summary>
    /// With no supplied list, the label comes from the dictionary; otherwise the front entry's
    /// PartID is used and removed.
    /// </summary>
    private void AddSegmentPartToTaglist(int currentLab, int pos, List<ExSegmentPart> segPartsToUse, List<ExTag> tags)
    {
      if (segPartsToUse == null)
      {
        tags.Add(GetSegmentPart(currentLab, pos));
        return;
      }

      if (segPartsToUse.Count == 0)
        throw new Exception("We ran out of source labels. This should not happen.");
      
      tags.Add(GetSegmentPart(currentLab, pos, segPartsToUse[0].PartID));
      segPartsToUse.RemoveAt(0);
    }

    /// <summary>
    /// Maps an inline tag to an ExITag whose type defaults to OpenClose. The attribute array is
    /// sized by AttrCount and stays all nulls when Attributes is null.
    /// </summary>
    private ExITag GetInlineTag(RentaZo.CoreStructures.InlineTag iTag, int plainTextOffset, int currentRowIdx, bool outOfDocumentConversion = false)
    {
      ExITagType typ = ExITagType.OpenClose;
      if (iTag.TagType == RentaZo.CoreStructures.InlineTagTypes.Open)
        typ = ExITagType.Open;
      if (iTag.TagType == RentaZo.CoreStructures.InlineTagTypes.Close)
        typ = ExITagType.Close;
      ExITag etag = new ExITag(typ, plainTextOffset);
      etag.Name = iTag.Name;
      etag.NotEditable = iTag.IsNonEditable;
      etag.Attributes = new ExAttr[iTag.AttrCount];
      int ati = 0;
      if (iTag.Attributes != null)
      {
        foreach (AttrValPair pair in iTag.Attributes)
        {
          ExAttr eAttr = new ExAttr();
          eAttr.Name = pair.Name;
          // An attribute translated in its own row stores the row distance, e.g. value in row 7
          // and tag in row 4 gives 3. Out-of-document conversion leaves TextHolderSegment unset,
          // and Value is null in both cases.
          if (pair.IsSeparateRowTranslatable)
          {
            if (!outOfDocumentConversion)
            {
              if (!rowDictonary.ContainsKey(pair.ValueRowGuid))
              {
                // currentRowIdx + 1 gives a one-based row number for the message.
                string msg = string.Format(Common.RentaZoResourceManager.Instance.GetString("DocConverterFramework.TranslatableAttribute.MissingRow"),
                                                 pair.Name,
                                                 iTag.Name,
                                                 currentRowIdx + 1
                                                 );
                throw new Exception(msg);
              }

              int valueRowIdx = rowDictonary[pair.ValueRowGuid].rowIdx;
              eAttr.TextHolderSegment = valueRowIdx - currentRowIdx;
            }
            eAttr.Value = null;
          }
          else
          {
            // -1 marks an attribute whose value is stored inline.
            eAttr.TextHolderSegment = -1;
            eAttr.Value = pair.ValueString;
          }
          etag.Attributes[ati++] = eAttr;
        }
      }

      return etag;
    }

    /// <summary>
    /// Returns a format only when the character has the bit and the previous non-marker character
    /// lacks it. Its length counts the following non-marker characters that keep the bit, and
    /// markers neither break nor lengthen the run. Example: "a[tag]bc" all bold at idx 0 gives
    /// length 3; at b it gives null. Masks 1, 2, 4, 8 and 16 map to Bold, Italics, Underline,
    /// StrikeOut and Subscript.
    /// </summary>
    private static ExCharFormat? GetCharFormat(SegmentText text, CharIndex idx, byte mask, int formatStartingPosition)
    {
      byte flags = text[idx].Flags;
      bool prevFormatted = false;
      if (idx > CharIndex.Zero)
      {
        CharIndex idxBack = idx;
        while (idxBack > CharIndex.Zero)
        {
          idxBack--;
          if (!text[idxBack].IsMarker)
          {
            prevFormatted = (text[idxBack].Flags & mask) > 0;
            break;
          }
        }
      }

      if ((flags & mask) > 0 && !prevFormatted)
      {
        ExCharFormatType typ = ExCharFormatType.Bold;

        if (mask == 2)
        {
          typ = ExCharFormatType.Italics;
        }

        if (mask == 4)
        {
          typ = ExCharFormatType.Underline;
        }

        if (mask == 8)
        {
          typ = ExCharFormatType.StrikeOut;
        }

        if (mask == 16)
        {
          typ = ExCharFormatType.Subscript;
        }

        int formatLength = 1;
        CharIndex nextIdx = idx + 1;
        while (nextIdx.Value < text.Length && (text[nextIdx].IsMarker || (text[nextIdx].Flags & mask) > 0))
        {
          if (!text[nextIdx].IsMarker)
            formatLength++;
          nextIdx++;
        }

        return new ExCharFormat(typ, formatStartingPosition, formatLength);
      }
      else
        return null;
    }

    /// <summary>
    /// Without partLabel, hands out the new label's old labels in sorted order and repeats the last
    /// once all are used. Example: old labels [2,5] give "2", then "5", then "5".
    /// </summary>
    private ExSegmentPart GetSegmentPart(int newLab, int pos, string partLabel = null)
    {
      if (partLabel == null)
      {
        if(!usedLabelCountForNewLabels.ContainsKey(newLab))
        {
          usedLabelCountForNewLabels.Add(newLab, 0);
        }
        IList<int> oldLabs = labelDictionary.GetOldLabelsSorted(newLab);
        var tag = -1;
        if (usedLabelCountForNewLabels[newLab] >= oldLabs.Count)
        {
          tag = oldLabs[oldLabs.Count - 1];        
        }
        else
        {
          tag = oldLabs[usedLabelCountForNewLabels[newLab]];
          usedLabelCountForNewLabels[newLab] = usedLabelCountForNewLabels[newLab] + 1;
        }

        partLabel = tag.ToString();
      }

      ExSegmentPart part = new ExSegmentPart(partLabel);
      part.pos = pos;
      part.HasFollowingObject = true;
      return part;
    }

    /// <summary>
    /// 5000 also sets ProofRead and maps to Reviewer1Confirmed. 6000 sets MachineTranslated and
    /// takes the default ManuallyConfirmed. 7000 is ManuallyConfirmed with IsRejected set.
    /// </summary>
    private ExTranslationSegmentStatus GetStatus(RowMeta rowMeta, RowDecoration rowDecoration, int targetSegmentHash, bool sourceIsRtl, bool targetIsRtl, int rangeStartsToBeShiftedWith)
    {
      ExTranslationSegmentStatus status = new ExTranslationSegmentStatus();

      status.Locked = rowDecoration.Locked;
      status.MatchRate = rowDecoration.MatchRate;
      status.MaxLengthChars = rowDecoration.MaxLengthChars;
      status.Note = rowDecoration.AllNotInlineCommentsAsString(false);
      status.Comments = new List<ExRowComment>();
      status.ProofRead = rowDecoration.TranslationState == 5000;
      status.MachineTranslated = rowDecoration.TranslationState == 6000;
      status.InsertedMatch = GetInsertedMatch(rowDecoration.InsertedMatch, sourceIsRtl, targetIsRtl);

      switch (rowDecoration.TranslationState)
      {
        case 4000:
          status.TranslationState = ExTranslationState.Reserved;
          break;
        case 7000:
          status.TranslationState = ExTranslationState.ManuallyConfirmed;
          status.IsRejected = true;
          break;
        case 3200:
          status.TranslationState = ExTranslationState.ProofreadByPM;
          break;
        case 3000:
          status.TranslationState = ExTranslationState.Reviewer1Confirmed;
          break;
        case 0:
          status.TranslationState = ExTranslationState.NotStarted;
          break;
        case 2000:
          status.TranslationState = ExTranslationState.ManuallyConfirmed;
          break;
        case 1000:
          status.TranslationState = ExTranslationState.Translated;
          break;        
        case 5000:
          status.TranslationState = ExTranslationState.Reviewer1Confirmed;
          break;
        default:
          status.TranslationState = ExTranslationState.ManuallyConfirmed;
          break;
      }

      // Deleted comments are dropped. Non-inline comments and upload notes get no position, and
      // inline comments get one entry per range made on the current target text.
      var relevantComments = rowDecoration.Comments.Where(c => !c.IsDeleted);
      foreach (var comment in relevantComments)
      {
        if (comment.AppliesTo == CommentAppliesTo.NonInlineComment || comment.AppliesTo == CommentAppliesTo.UploadNote)
        {
          status.Comments.Add(new ExRowComment(comment, CharIndex.Invalid, -1));
        }
        else if (comment.AppliesTo == CommentAppliesTo.InlineComment)
        {
          IList<RentaZo.CoreStructures.RowDecorations.SegmentRange> commentsAppliedToSelectedSegment = rowDecoration.GetSegmentRangesForObject(false, comment.CommentID);
          foreach (var range in commentsAppliedToSelectedSegment)
          {
            if (range.SegmentHashAtCreation == targetSegmentHash)
            {
              // Range starts move by the leading whitespace merged into the target text.
              var newStart = new CharIndex(range.Range.Start.Value + rangeStartsToBeShiftedWith);
              status.Comments.Add(new ExRowComment(comment, newStart, range.Range.Length));
            }
          }
        }                
      }

      return status;
    }

    /// <summary>
    /// A null match gives null; otherwise both sides are converted with their own text direction.
    /// </summary>
    private ExInsertedMatch GetInsertedMatch(InsertedMatch insertedMatch, bool sourceIsRtl, bool targetIsRtl)
    {
      if(insertedMatch == null)
      {
        return null;
      }

      ExSegment source = ConvertSegmentForInsertedMatch(insertedMatch.Source, sourceIsRtl);
      ExSegment target = ConvertSegmentForInsertedMatch(insertedMatch.Target, targetIsRtl);

      ExInsertedMatch result = new ExInsertedMatch(insertedMatch.MatchType, source, target, insertedMatch.MatchSource, insertedMatch.MatchRate, insertedMatch.MultipleExactMatches);
      return result;
    }
    /// <summary>
    /// Builds a synthetic row with an empty ID and labels 1 to n+1 for n structural markers. It
    /// then converts with labels "L1" to "L(n+1)" taken in order, without merging whitespace and
    /// without row lookups, since the empty ID is not in rowDictonary.
    /// </summary>
    private ExSegment ConvertSegmentForInsertedMatch(Segment segmentInInsertedMatch, bool isRtl)
    {
      if(segmentInInsertedMatch == null)
      {
        return null;
      }

      // Create metadata with proper structural tags where the labels are going from 1 to the countOfStructuralTags of the inserted match
      RowMeta meta = new RowMeta(System.Guid.Empty, null, null, FormattedString.Empty, FormattedString.Empty, 1, 1 + segmentInInsertedMatch.NumberOfStructuralTags);

      List<ExSegmentPart> segmentParts = new List<ExSegmentPart>();
      for (int i = meta.FirstStructuralTagLabel; i <= meta.LastStructuralTagLabel; i++)
      {
        segmentParts.Add(new ExSegmentPart("L" + i.ToString()));
      }

      ExSegment result = segmentInInsertedMatch == null ? null : GetSegment(segmentInInsertedMatch, meta, false, isRtl, segmentParts, true);
      return result;
    }
  }
}
