using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk; 
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.DocConverterFramework
{
  /// <summary>
  /// Helper class for splitting long segments. It contains the <see cref="SplitLongRow"/> method.
  /// </summary>
  public static class SplitSegmentHelper
  {
    /// <summary>
    /// The maximum allowed number of inline tags in a segment.
    /// </summary>
    public static readonly int MAX_NUMBER_OF_ITAGS = 512;
    /// <summary>
    /// The maximum allowed length of a segment.
    /// </summary>
    public static readonly int MAX_SEGMENT_LENGTH = 8192;

    /// <summary>
    /// <para>Determines if the <paramref name="row"/> can be split. specifically:</para>
    /// <para>- Although it is called "SegmentRange", there is no Segment.SplitSegment for segment ranges, we cannot handle them at all.</para>
    /// <para>- It is useless to add them to both languages, since we may have to split on the target segment as well.</para>
    /// <para>- Hidden warnings and similar are impossible to split, they're always better left as whole, even if the row gets long.</para>
    /// <para>- If the splitAllowed flag in the row decoration is set to false, we should not split this row.</para>
    /// </summary>
    /// <param name="checkTargetSegment">If true, the check will not allow splitting rows that have a target segment.</param>
    public static bool SplitAllowed(ImportResultRow row, bool checkTargetSegment)
    {
      return row.TranslationRow.Meta.FirstStructuralTagLabel > -1 
        && row.TranslationRow.Decoration.SplitAllowed
        && (!checkTargetSegment || row.TranslationRow.Target.IsEmpty) 
        && (row.EmbeddedSegmentMatches == null || row.EmbeddedSegmentMatches.Count == 0) 
        && row.TranslationRow.Decoration.WarningCount == 0 
        && row.FurtherSegmentationAllowed;
    }

    /// <summary>
    /// <para>Splits the decoration.</para>
    /// <para>Only row, segment and segment range comments are supported, other comments cause an exception.</para>
    /// <para>FullRow: Assigns the comment to one of the segments; Part1 or Part2, based on which one of them bounds the comment. Splitting of the comment is not needed.</para>
    /// <para>TargetSegmentRange: leaves the comment bound in the target part, while the range only spans in this part as well.
    /// split decoration part1 gets the comment and the range before the split, part2 gets only the part of the range after the split.
    /// Because splitting is done from the end of the source segment, range splitting should never occur in the the one in source so this is not supported.</para>
    /// <para>TargetSegmentRange piece moving: happens when the range spans into both paragraphs. The range (or the part of it) that appears at the end of 
    /// part1 is split from the one at the beginning of part2, and a TuSegmentRange separated in the decors.</para>
    /// </summary>
    public static RowDecorationImpl SplitDecoration(ref RowDecorationImpl restDecor, CharIndex splitPosition, SegmentSplitResult sr)
    {
      List<Guid> deletedComments = new List<Guid>();
      RowDecorationImpl firstDecor = new RowDecorationImpl();
      List<CommentAppliesTo> coveredCommentAppliesTos = new List<CommentAppliesTo>{CommentAppliesTo.Row, CommentAppliesTo.SourceSegment, CommentAppliesTo.TargetSegment, CommentAppliesTo.SourceSegmentRange, CommentAppliesTo.TargetSegmentRange };
      // Here we're splitting comments that can be split
      foreach (Comment comment in restDecor.Comments)
      {
        if(!coveredCommentAppliesTos.Contains(comment.AppliesTo))
        {
            throw new Exception("This type of comment is not supported yet.");
        }

        bool isSegmentRange = comment.AppliesTo == CommentAppliesTo.TargetSegmentRange || comment.AppliesTo == CommentAppliesTo.SourceSegmentRange;

        SplitRangeCommentResult res = null;
        // Range comments are split together with the range that belongs to them.
        if (comment.AppliesTo == CommentAppliesTo.SourceSegmentRange)
        {
          foreach (SegmentRange sr2 in restDecor.SourceSegmentRanges)
          {
            res = SplitRangeComment(sr2, comment, splitPosition, sr);
            if (res.Success) 
              break;
          }
        }
        else if (comment.AppliesTo == CommentAppliesTo.TargetSegmentRange)
        {
          foreach (SegmentRange tr in restDecor.TargetSegmentRanges)
          {
            res = SplitRangeComment(tr, comment, splitPosition, sr);
            if (res.Success) 
              break;
          }
        }

        if (!isSegmentRange) 
        {
          // If it's not a range comment, copy to the first.
          Comment comment2 = copyComment(comment);
          firstDecor.AddComment(comment2);
        }
        else
        {
          // If it is a range comment, then the comment should be splitted / made new, and the range wrt the split position. cleaning the comment's range memberships isn't our job, we use the second part's decoration for this.
          if (res.CommentPart1 != null)
          {
            // if it was split.
            firstDecor.AddComment(res.CommentPart1);
            // If there was no part2 range created, then the original comment is pending for deletion from the rest decoration.
            if (res.SegmentRangePart2 == null)
            {
              deletedComments.Add(comment.CommentID);
              removeSegmentRangeFromDecoration(restDecor, res.SegmentRangeToRemoveFromPart2);
            }
          }
          bool isSourceRange = comment.AppliesTo == CommentAppliesTo.SourceSegmentRange;
          
          // The range now must be assigned to its parent decoration, if any.
          if (res.SegmentRangePart1 != null)
          {
            firstDecor.AddOrReplaceSegmentRangeOfOneOwner(isSourceRange, new List<SegmentRange>{ res.SegmentRangePart1 });
          }
          if (res.SegmentRangePart2 != null)
          {
            restDecor.AddOrReplaceSegmentRangeOfOneOwner(isSourceRange, new List<SegmentRange>{ res.SegmentRangePart2 });
          }
        }
      }

      // Some comments must be deleted from one of the decorations. SegmentRange comments are the ones that should be deleted out of the Part2 decorations.
      foreach (Guid id in deletedComments)
      {
          restDecor.DeleteComment(id);
      }

      if (!restDecor.SplitAllowed)
        throw new Exception("Splitting a decoration of a row where split is not allowed should not happen.");

      List<NoSplitJoinReason> splitJoinReasonsToMoveToFirstSegment = restDecor.NoSplitJoinReasons.Where(nsjr => nsjr.Type == NoSplitJoinReason.Kind.Split).ToList();
      foreach (NoSplitJoinReason splitJoinReason in splitJoinReasonsToMoveToFirstSegment)
      {
        firstDecor.AddNoSplitJoinReason(splitJoinReason);
        restDecor.RemoveNoSplitJoinReason(splitJoinReason);
      }

      return firstDecor;
    }

    /// <summary>
    /// Splits a <see cref="SegmentRange"/> comment.
    /// </summary>
    /// <param name="range">The range of the comment.</param>
    /// <param name="comment">The comment that has the reference to the range.</param>
    /// <param name="splitPosition">The character index of the position where the segmentation has been done.</param>
    /// <param name="sr">The split result of the segmentation.</param>
    /// <returns>A structure where the two new ranges and their comments are stored.</returns>
    public static SplitRangeCommentResult SplitRangeComment(SegmentRange range, Comment comment, CharIndex splitPosition, SegmentSplitResult sr) 
    {
      Comment firstComment = null;
      SegmentRange firstRange = null, secondRange = null, rangeToRemove2ndPart = null;
      if (range.OwnerGuid == comment.CommentID)
      {
        // We can only split the comment if this range belongs to it. (Theres a Many-to-Many relation between ranges and comments).
        if (range.Range.Start < splitPosition && range.Range.End >= splitPosition)
        {
          firstComment = copyComment(comment);
          firstRange = new SegmentRange(firstComment.CommentID, range.Range.Start, sr.Part1.Text.Length - range.Range.Start.Value, sr.Part1);                    // Whole range or the partial range, in part1
          int secondRangeLength = range.Range.End.Value - sr.Part1.Text.Length - sr.EndingWS1.Length - sr.StartingWS2.Length - (sr.LastCharIsStructTag == true ? 1 : 0);
          if (secondRangeLength > 0)
          {
              secondRange = new SegmentRange(range.OwnerGuid, CharIndex.Zero, secondRangeLength, sr.Part2);      // The part after the split, with the originalComment assigned to.
          }
          else
          {
              rangeToRemove2ndPart = range;
          }
        }
        else if (range.Range.Start < splitPosition && range.Range.End < splitPosition)
        {
          // In this case, the range doesn't intersect the split.
          rangeToRemove2ndPart = range;
          firstComment = copyComment(comment);
          firstRange = new SegmentRange(firstComment.CommentID, range.Range, sr.Part1);                  // Whole range in part1
        }
        else
        {
          // The range & the comment can only fall into the second part.
          secondRange = new SegmentRange(range.OwnerGuid, range.Range.Start - splitPosition, range.Range.Length, sr.Part2);
        }
        return new SplitRangeCommentResult(true, secondRange, rangeToRemove2ndPart, firstRange, firstComment);
      }
      else
        return new SplitRangeCommentResult(false, null, null, null, null);
    }


    /// <summary>
    /// Splits a meta of a row.
    /// </summary>
    /// <param name="sr">The result fo the split.</param>
    /// <param name="firstEndlab">The end structural tag label of the split result.</param>
    /// <param name="secondStartlab">The start structural tag label of the other split result.</param>
    /// <param name="restMeta">The reference of the rest.</param>
    /// <returns>A new meta with random guid and changed whitespaces and structural tag labels data.</returns>
    public static RowMeta SplitMeta(SegmentSplitResult sr, int firstEndlab, int secondStartlab, ref RowMeta restMeta)     
    {
      RowMeta firstMeta = new RowMeta(Guid.NewGuid(), restMeta.ContextId, restMeta.StructuralPosition, restMeta.StartingWhitespaces, sr.EndingWS1, restMeta.FirstStructuralTagLabel, firstEndlab);
      restMeta = new RowMeta(Guid.NewGuid(), restMeta.ContextId, restMeta.StructuralPosition, sr.StartingWS2, restMeta.EndingWhitespaces, secondStartlab, restMeta.LastStructuralTagLabel);
      return firstMeta;
    }

    /// <summary>
    /// Creates a new comment with the data of the given comment, keeping its deleted state.
    /// </summary>
    /// <param name="comment">The comment to copy.</param>
    /// <returns>The new comment.</returns>
    private static Comment copyComment(Comment comment)
    {
      Comment firstComment = new Comment(comment.Text, comment.CreatorUser, comment.CreationTime, comment.Category, comment.Origin, comment.AppliesTo);
      if (comment.IsDeleted)
        firstComment.AsDeleted();
      return firstComment;
    }

    /// <summary>
    /// Use this method to remove a segment range SEGMENTED from both existing ranges, if there is nothing left from it. This check can be done in <see cref="SplitRangeComment(SegmentRange, Comment, CharIndex, SegmentSplitResult)"/>.
    /// </summary>
    /// <param name="restDecor">The row decoration that has the segment range to remove.</param>
    /// <param name="segmentRangeToRemove">A segment range that has no length left after the split, and must be removed from the rows decoration.</param>
    private static void removeSegmentRangeFromDecoration(RowDecorationImpl restDecor, SegmentRange segmentRangeToRemove)
    {
      List<SegmentRange> newRanges = new List<SegmentRange>();
      foreach (SegmentRange sr in restDecor.SourceSegmentRanges)
        if (sr.OwnerGuid != segmentRangeToRemove.OwnerGuid)
          newRanges.Add(sr);

      restDecor.SetSourceSegmentRanges(newRanges.ToArray());      

      newRanges = new List<SegmentRange>();
      foreach (SegmentRange sr in restDecor.TargetSegmentRanges)
        if (sr.OwnerGuid != segmentRangeToRemove.OwnerGuid)
          newRanges.Add(sr);

      restDecor.SetTargetSegmentRanges(newRanges.ToArray());     
    }
    #region long segment splitting methods
    /// <summary>
    /// Using SplitSegment methods repeatedly, this method builds a list of segment objects which are already split.
    /// </summary>
    /// <param name="row">The row to split. Only the source segment is taken from it.</param>
    /// <param name="splitPositions">The positions where the segment is intended to be split</param>
    /// <returns>A list of <see cref="ImportResultRow"/> objects, each of them containing one of the split source segments. Although these objects are complete, those are intended for only temporary use and the imported row left intact.</returns>
    public static List<ImportResultRow> GetSplittedRows(ImportResultRow row, List<CharIndex> splitPositions) 
    {
      List<ImportResultRow> splittedRows = new List<ImportResultRow>();

      // This is the segment to be split, it'll then inherit from the result's 2nd part after each loop cycle.
      Segment restSegment = row.TranslationRow.Source;
      // This decoration is being updated, since it'll be copied into the result rows, we're updating the last part of it in every cycle.
      RowDecorationImpl restDecor = row.TranslationRow.__Decoration;

      RowMeta restMeta = row.TranslationRow.Meta;

      while (splitPositions.Count > 0)
      {
        SegmentSplitResult ssr = restSegment.SplitSegment(splitPositions[0], false);
      
        // The last label to assign to all structural tags in this entire splitted row. 
        int lastLabelInRow = restMeta.FirstStructuralTagLabel + ssr.NumOfStructuralTags1;

        int endingStructuralTagLabel = lastLabelInRow;

        if (ssr.LastCharIsStructTag == true)
          endingStructuralTagLabel--;

        RowMeta firstMeta = SplitMeta(ssr, endingStructuralTagLabel, lastLabelInRow, ref restMeta);
        RowDecorationImpl firstDecor = SplitDecoration(ref restDecor, splitPositions[0], ssr);
        splittedRows.Add(new ImportResultRow(new TranslationRowImpl(ssr.Part1, Segment.Empty, firstMeta, firstDecor)));

        restSegment = ssr.Part2;
      
        AdjustSplitPositionsForSecondPart(splitPositions, ssr);
      }
      
      splittedRows.Add(new ImportResultRow(new TranslationRowImpl(restSegment, Segment.Empty, restMeta, restDecor)));

      return splittedRows;
    }

    /// <summary>
    /// Since the segment has been changed, the split positions shouldn't count the characters before, because the second part always comes after the first. This method updates the split position index.
    /// </summary>
    /// <param name="sr">The split result that is used to check how many character was deleted.</param>
    /// <param name="splitPositions">The list of split positions which are used to split the text in the rows. The list will be updated, positions will be corrected.</param>
    public static void AdjustSplitPositionsForSecondPart(List<CharIndex> splitPositions, SegmentSplitResult sr)
    {
      splitPositions.RemoveAt(0); // The first element was used on the split.

      for (int i = 0; i < splitPositions.Count; i++)
        splitPositions[i] = splitPositions[i] - sr.Part1.Text.Length - sr.EndingWS1.Length - sr.StartingWS2.Length - (sr.LastCharIsStructTag == true ? 1 : 0);

      splitPositions.RemoveAll(x => x.Value == 0);  // Because also ending WS1 and StartingWS2 have been removed, if there is a split pos exactly at the end of sourcetext1 or at the start of sourcetext2, the split would result with a 0 length string.
    }


    /// <summary>
    /// A simple method that returns the split positions for a segment taking a defined inline tag limit.
    /// We have to select split points to obtain that every part of the split text is composed of at most
    /// 'inlineTagLimit' tags and at most 'lengthLimit' characters, where inline tags count with their length including attributes.
    /// </summary>
    /// <param name="inlineTagLimit">Maximal inline tag limit.</param>
    /// <param name="lengthLimit">Maximal lenght limit.</param>
    /// <param name="segment">A translation row's segment</param>
    /// <returns>The list of split positions.</returns>
    public static List<CharIndex> GetSplitPositions(Segment segment, int inlineTagLimit, int lengthLimit)
    {
      int lengthWithInlineTagsAndAttributes = 0;
      int numberOfInlineTags = 0;
      List<CharIndex> splitPositions = new List<CharIndex>();

      for (CharIndex charPosition = CharIndex.Zero; charPosition.Value < segment.Text.Length; charPosition++)
      {
        int lengthOfElementAtThisPosition = 0; // number of characters + weight of possible inline tag
        bool isThisAnInlineTag = false;
        if (!segment.Text[charPosition].IsMarker)
        {
          // If we are at a position of a character, we simply increment the length by 1, except if we are at the beginning of a row and the character is a whitespace.
          lengthOfElementAtThisPosition = (CharType.IsWhiteSpace(segment.Text[charPosition].CharValue) && (lengthWithInlineTagsAndAttributes == 0 || lengthWithInlineTagsAndAttributes == lengthLimit)) ? 0 : 1;
        }
        else if (segment.Text[charPosition].IsInlineTag)
        {
          // If we are at an inline tag, we have to decide if we can accept or not.
          lengthOfElementAtThisPosition += LongSegmentHandler.GetTagLengthWithAttributes(segment.GetInlineTagAtPos(charPosition));
          isThisAnInlineTag = true;
          if (lengthOfElementAtThisPosition > MAX_SEGMENT_LENGTH)
          {
            throw new UserException(ExceptionMessageSources.Core, "ImportWorker.LongInlineTagError");
          }
        }

        if (numberOfInlineTags + (isThisAnInlineTag==true?1:0) > inlineTagLimit || lengthWithInlineTagsAndAttributes + lengthOfElementAtThisPosition > lengthLimit)
        {
          // If we cannot accept the element because of it exceeds the limits, we add a new position where the text should be split
          // and we re-initialize the lengthWithInlineTagsAndAttributes and numberOfInlineTags values.
          splitPositions.Add(charPosition);
          lengthWithInlineTagsAndAttributes = lengthOfElementAtThisPosition;
          numberOfInlineTags = isThisAnInlineTag == true ? 1 : 0;
        }
        else
        {
          //If we can accept the element, we simply update the lengthWithInlineTagsAndAttributes and numberOfInlineTags properties.
          lengthWithInlineTagsAndAttributes += lengthOfElementAtThisPosition;
          numberOfInlineTags += isThisAnInlineTag == true ? 1 : 0;
        }
      }

      splitPositions.RemoveAll(x => x.Value == 0); // The start index of segments is removed
      splitPositions.RemoveAll(x => x.Value == segment.Length); // if the last character is an itag it also creates a zero lenght segment.

      return splitPositions;
    }


    /// <summary>
    /// This function splits an imported row if it is longer than the given limit.
    /// </summary>
    /// <param name="row">The row which shall be split.</param>
    /// <param name="maxSegmentLength">The maximal allowed segment length.</param>
    /// <param name="maxNumberOfItags">The maximal allowed number of inline tags.</param>
    /// <returns>The list of rows which do not exceed the limit.</returns>
    public static List<ImportResultRow> SplitLongRow(ImportResultRow row, int maxSegmentLength, int maxNumberOfItags)
    {
      // The list containing the split rows.
      List<ImportResultRow> rowsToReturn = new List< ImportResultRow>();

      //If the target is empty we can easily split the source, and return the result.
      if (row.TranslationRow.Target.IsEmpty)
      {
        rowsToReturn = GetSplittedRows(row, GetSplitPositions(row.TranslationRow.Source, maxNumberOfItags, maxSegmentLength));
        return rowsToReturn;
      }

      // If we get this far, then both source and target segments exist. We return the source and target using the split rows structure
      // It will contain empty target rows in some cases, and wrong sized targets in some other cases. When we generate the returned value
      // we balance the length of the source and target rows according to the segments length.
      List<Segment> separatedTargets = new List<Segment>();

      if (LongSegmentHandler.SegmentLengthIsOverTheLimit(row.TranslationRow.Target, maxSegmentLength, maxNumberOfItags))
      {
        List<CharIndex> targetSplitPositions = GetSplitPositions(row.TranslationRow.Target, maxNumberOfItags, maxSegmentLength);
        if (targetSplitPositions.Count > 0)
        {
          Segment restTargetSegment = row.TranslationRow.Target;
          while (targetSplitPositions.Count > 0)
          {
            SegmentSplitResult targetSr = restTargetSegment.SplitSegment(targetSplitPositions[0], false);
            AdjustSplitPositionsForSecondPart(targetSplitPositions, targetSr);
            separatedTargets.Add(targetSr.Part1);
            restTargetSegment = targetSr.Part2;
          }
          separatedTargets.Add(restTargetSegment);
        }
      }
      else
      {
        separatedTargets.Add(row.TranslationRow.Target);
      }

      int sourceSegLengthWithITagsAndAttributes = LongSegmentHandler.GetSegmentLengthWithITagsAndAttributes(row.TranslationRow.Source);
      int targetLengthWithITagsAndAttributes = LongSegmentHandler.GetSegmentLengthWithITagsAndAttributes(row.TranslationRow.Target);

      // This is a temporary list where the split rows will be stored.
      List<ImportResultRow> sourceAndTargetRows = new List<ImportResultRow>();

      //Balancing operations are required, if the source is shorter than the target.
      if (sourceSegLengthWithITagsAndAttributes < targetLengthWithITagsAndAttributes)
      {
        int targetLengthPerSplit = (int)Math.Ceiling((double)sourceSegLengthWithITagsAndAttributes / separatedTargets.Count);
        List<CharIndex> splitPositions = GetSplitPositions(row.TranslationRow.Source, maxNumberOfItags, Math.Min(targetLengthPerSplit, maxSegmentLength));

        // If the source's length / count of targets approximation resulted in fewer split positions than needed, we try to improve it.
        // That's why in these cases we add split positions to places between characters. 
        if (splitPositions.Count + 1 < separatedTargets.Count)
        {
          // At this point we are sure that we have more targets than original split positions / rows. We go from the end, and try to place a split position between known splits, where the divisors wont be white space.
          for (int splitNo = splitPositions.Count - 1; splitNo >= 0; splitNo--)
          {
            CharIndex nextPos = splitNo == splitPositions.Count -1 ? row.TranslationRow.Source.Text.Length : splitPositions[splitNo + 1];
            if (nextPos.Value - splitPositions[splitNo].Value > 1) // If there's some space between them
            {
              bool hasNonWhitespace = false; 
              int nonWhitespaceFoundCounter = 0;
              for (CharIndex idx = splitPositions[splitNo]; idx< nextPos; idx++)
              {
                if (row.TranslationRow.Source.Text[idx].IsMarker || !CharType.IsWhiteSpace(row.TranslationRow.Source.Text[idx].CharValue))
                {
                  nonWhitespaceFoundCounter++;
                  if (nonWhitespaceFoundCounter > 1)
                  {
                    hasNonWhitespace = true;
                    break;
                  }
                }
              }
              if (hasNonWhitespace)
              { 
                // We can insert a new split position between these split positions.
                CharIndex halfPos = splitPositions[splitNo] + (nextPos - splitPositions[splitNo]) / 2;
                if (!splitPositions.Contains(halfPos))
                  splitPositions.Insert(splitNo + 1, halfPos);

                // Check if it is enough
                if (splitPositions.Count + 1 == separatedTargets.Count)
                  break;
              }
            }
          }
          if (splitPositions.Count + 1 < separatedTargets.Count)
            throw new UserException(ExceptionMessageSources.Core, "ImportWorker.ChopUpError");
        }

        sourceAndTargetRows = GetSplittedRows(row, splitPositions);
      }
      else
      {
        sourceAndTargetRows = GetSplittedRows(row, GetSplitPositions(row.TranslationRow.Source, maxNumberOfItags, maxSegmentLength));
      }

      for (int rowIndex = 0; rowIndex < sourceAndTargetRows.Count; rowIndex++)
      {
        rowsToReturn.Add(new ImportResultRow(new TranslationRowImpl(sourceAndTargetRows[rowIndex].TranslationRow.Source, rowIndex < separatedTargets.Count ? separatedTargets[rowIndex] : Segment.Empty, sourceAndTargetRows[rowIndex].TranslationRow.Meta, sourceAndTargetRows[rowIndex].TranslationRow.__Decoration)));
      }
      return rowsToReturn;
    }
    #endregion
  }

}
