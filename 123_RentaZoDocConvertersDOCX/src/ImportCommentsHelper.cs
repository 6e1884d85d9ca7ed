/*
 * Converts "cmt" inline tags in the source segments of translation rows into comment decorations
 * on those rows. Rows are processed in order, and a dictionary keyed by comment id carries
 * comments whose open tag lies in one segment and whose close tag lies in a later one. For each
 * row, the comments are gathered into descriptors and the source is rebuilt without the
 * comment-text attributes. Each descriptor becomes a Comment on the decoration, and range comments
 * also get a SegmentRange. Depending on where its tags sit, a comment applies either to the whole
 * document or to a range of characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverters.OpenXML.Common;
using Bridarix.Utils;

namespace RentaZo.DocConverters.DOCX
{
  internal static class ImportCommentsHelper
  {
    /// <summary>
    /// Intermediate form of one comment. StartPos and Length matter only when AppliesTo is
    /// SourceRange.
    /// </summary>
    private class CommentDescriptor
    {
      public CharIndex StartPos;
      public int Length;
      public CommentAppliesTo AppliesTo;
      public CommentOrigin Origin;
      public string Comment;
      public string Creator;
      public TimeStamp CreationTime;
    }

    /// <summary>
    /// Replaces each row in place with a rebuilt row. The rows must be visited in list order,
    /// because the shared dictionary passes open-but-unclosed comments from one segment to the
    /// next.
    /// </summary>
    internal static void GetRowsWithComments(List<TranslationRowImpl> rows,
                                            DOCXConverterConfiguration configuration)
    {
      // Map of the comments which apply to the Ids of the cmt tags but do not contain them.
      var overlappingComments = new Dictionary<string, CommentDescriptor>();

      for (int i = 0; i < rows.Count; ++i)
      {
        rows[i] = GetRowWithComments(rows[i], overlappingComments, configuration);
      }
    }

    /// <summary>
    /// Joins the merged plain text of each child on its own line, then trims only the outer ends.
    /// For example, children "A" and "B" give "A", a newline, then "B".
    /// </summary>
    internal static string GetComment(TransUnitElement commentTU)
    {
      StringBuilder sb = new StringBuilder();
      foreach (ITransUnitObject tuo in commentTU.Childs)
        sb.AppendLine(tuo.GetMergedSimpleText());
      return sb.ToString().Trim();
    }

    /// <summary>
    /// Builds a new row from the stripped source, keeping the original target and meta and the
    /// row's decoration, then attaches the comments found in the original source.
    /// </summary>
    private static TranslationRowImpl GetRowWithComments(TranslationRowImpl row,
                                                        Dictionary<string, CommentDescriptor> overlappingComments,
                                                        DOCXConverterConfiguration configuration)
    {
      // Get the comments of the row.
      var comments = GetCommentDescriptors(row.Source, overlappingComments);

      // Create the source segment without the comment tags and without the
      // comment tag attributes.
      Segment sourceSegment = GetSourceSegment(row.Source);

      // Create the new row with the modified source.
      var result = new TranslationRowImpl(sourceSegment, row.Target, row.Meta, row.__Decoration);

      // Add the comments to the row.
      foreach (var comment in comments)
      {
        // The category comes from the converter configuration and is narrowed to a byte. All other
        // fields come from the descriptor.
        Comment renraTorment = new Comment(comment.Comment,
                                          comment.Creator,
                                          comment.CreationTime,
                                          (byte)configuration.CommentCategory,
                                          comment.Origin,
                                          comment.AppliesTo);
        result.__Decoration.AddComment(renraTorment);

        if (comment.AppliesTo == CommentAppliesTo.SourceRange)
        {
          // The range is keyed by the new comment's id, so the range and the comment stay linked.
          result.__Decoration.AddOrReplaceSegmentRangeOfOneOwner(
            true,
            new List<SegmentRange> { new SegmentRange(renraTorment.CommentID, comment.StartPos, comment.Length, result.Source) }
          );
        }
      }

      return result;
    }

    /// <summary>
    /// Collects the comment descriptors for one segment. It first resolves comments carried over
    /// from earlier segments, then scans this segment's open "cmt" tags. It updates
    /// overlappingComments for the following segments.
    /// </summary>
    private static List<CommentDescriptor> GetCommentDescriptors(Segment segment,
                                                                Dictionary<string, CommentDescriptor> overlappingComments)
    {
      var result = new List<CommentDescriptor>();

      // Check if an overlapping comment ends in this segment.
      var removableOverlappingCommends = new List<string>();
      foreach (KeyValuePair<string, CommentDescriptor> comment in overlappingComments)
      {
        // SingleOrDefault throws if this segment holds more than one close tag with the same id.
        InlineTag endTag = (from t in segment.ITags
                            where t.Name.Equals("cmt")
                                  && t.TagType == InlineTagTypes.Close
                                  && t.GetAttr("id").ValueString.Equals(comment.Key)
                            select t).SingleOrDefault();

        // The close tag is still ahead, so the comment counts as a document comment for this
        // segment. Its id stays in the dictionary, so it is reported again for each later segment
        // until its close tag appears.
        if (endTag == null)
        {
          result.Add(new CommentDescriptor()
          {
            Comment = comment.Value.Comment,
            Creator = comment.Value.Creator,
            CreationTime = comment.Value.CreationTime,
            AppliesTo = CommentAppliesTo.Document,
            Origin = comment.Value.Origin
          });

          continue;
        }

        // Calc the end tag position.
        CharIndex endTagPos = GetTagPosition(segment, endTag);

        // A close tag in the last position means the comment covers the whole segment, which is
        // treated as a document comment.
        if (endTagPos == segment.Length - 1)
        {
          result.Add(new CommentDescriptor()
          {
            Comment = comment.Value.Comment,
            Creator = comment.Value.Creator,
            CreationTime = comment.Value.CreationTime,
            AppliesTo = CommentAppliesTo.Document,
            Origin = comment.Value.Origin
          });
        }
        else
        {
          // Otherwise the range runs from the start up to, but not including, the close tag. For
          // example, a close tag at index 5 gives StartPos 0 and Length 5, which covers positions
          // 0 to 4.
          result.Add(new CommentDescriptor()
          {
            Comment = comment.Value.Comment,
            Creator = comment.Value.Creator,
            CreationTime = comment.Value.CreationTime,
            AppliesTo = CommentAppliesTo.SourceRange,
            StartPos = CharIndex.Zero,
            Length = GetTagPosition(segment, endTag).Value,
            Origin = comment.Value.Origin
          });
        }
        removableOverlappingCommends.Add(comment.Key);
      }

      // Remove from the list the recently added comments.
      foreach (string removableComment in removableOverlappingCommends)
      {
        // Ids are removed in a second pass because a dictionary cannot be changed while it is
        // being enumerated.
        overlappingComments.Remove(removableComment);
      }

      // Check in the segment the comment tags.
      int tagPos = 0;
      // tagPos counts the inline tags met so far and indexes ITags. This relies on ITags holding
      // the tags in the same order as their positions in the segment.
      for (CharIndex cIndex = CharIndex.Zero; cIndex < segment.Length; cIndex++)
      {
        if (segment[cIndex].IsInlineTag)
        {
          InlineTag it = segment.ITags[tagPos++];

          if (it.Name.Equals("cmt")
            && it.TagType == InlineTagTypes.Open)
          {
            string commentId = it.GetAttr("id").ValueString;

            // Is there a start tag with the same id?
            InlineTag endTag = (from t in segment.ITags
                                where t.Name.Equals("cmt")
                                      && t.TagType == InlineTagTypes.Close
                                      && t.GetAttr("id").ValueString.Equals(commentId)
                                select t).SingleOrDefault();
            if (endTag == null)
            {
              CommentDescriptor commentDesc = null;

              // An open tag at position 0 with no close tag yields a document comment. If it has
              // no "comment" attribute, nothing is recorded at all.
              if (cIndex == 0)
              {
                // This is a comment that spans multiple segments. Check the comment attributes
                // if there is a comment description.
                if (it.GetAttr("comment") != null)
                {
                  commentDesc = new CommentDescriptor()
                  {
                    Comment = it.GetAttr("comment").ValueString,
                    Creator = it.GetAttr("creator").ValueString,
                    CreationTime = new TimeStamp(DateTime.Parse(it.GetAttr("creationtime").ValueString)),
                    AppliesTo = CommentAppliesTo.Document,
                    Origin = CommentOrigin.SourceFile
                  };
                }
              }
              else
              {
                // This is a new comment that spawns to multiple segments.
                if (it.GetAttr("comment") != null)
                {
                  // The range starts after the open tag and runs to the end of the segment. With
                  // length 10 and the tag at 3, StartPos is 4 and Length is 6, which covers
                  // positions 4 to 9.
                  commentDesc = CreateCommentDescriptor(it, cIndex + 1, segment.Length - cIndex.Value - 1);
                }
              }

              if (commentDesc != null)
              {
                // Dictionary.Add throws if the id is already being carried from an earlier
                // segment.
                overlappingComments.Add(commentId, commentDesc);
                result.Add(commentDesc);
              }
            }
            else
            {
              // We have a start and an end tag. First check if we have to
              // create a new ovelapping comment descriptor and continue.
              CharIndex endTagPos = GetTagPosition(segment, endTag);

              // An open tag at 0 and a close tag at the last position wrap the whole segment, so
              // the comment is recorded as a document comment.
              if (cIndex == 0 && endTagPos == segment.Length - 1)
              {
                // The comment covers the entire content of the segment. This
                // is treated as a file comment.
                if (it.GetAttr("comment") != null)
                {
                  result.Add(new CommentDescriptor()
                  {
                    Comment = it.GetAttr("comment").ValueString,
                    Creator = it.GetAttr("creator").ValueString,
                    CreationTime = new TimeStamp(DateTime.Parse(it.GetAttr("creationtime").ValueString)),
                    AppliesTo = CommentAppliesTo.Document,
                    Origin = CommentOrigin.SourceFile
                  });
                }
              }
              else
              {
                // A range comment.
                if (it.GetAttr("comment") != null)
                {
                  // The range lies strictly between the two tags. An open tag at 2 and a close tag
                  // at 7 give StartPos 3 and Length 4, which covers positions 3 to 6.
                  result.Add(CreateCommentDescriptor(it, cIndex + 1, endTagPos.Value - cIndex.Value - 1));
                }
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Builds a source-file range comment from the tag's attributes. DateTime.Parse uses the
    /// current culture and throws FormatException on text it cannot read.
    /// </summary>
    private static CommentDescriptor CreateCommentDescriptor(InlineTag tag,
                                                            CharIndex startpos,
                                                            int len)
    {
      return new CommentDescriptor()
      {
        Comment = tag.GetAttr("comment").ValueString,
        Creator = tag.GetAttr("creator").ValueString,
        CreationTime = new TimeStamp(DateTime.Parse(tag.GetAttr("creationtime").ValueString)),
        AppliesTo = CommentAppliesTo.SourceRange,
        StartPos = startpos,
        Length = len,
        Origin = CommentOrigin.SourceFile
      };
    }

    /// <summary>
    /// Gets the segment position of the given inline tag.
    /// </summary>
    /// <param name="segment"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    private static CharIndex GetTagPosition(Segment segment, InlineTag tag)
    {
      // Counts inline tags while walking the positions and matches by reference, so only the exact
      // tag instance is found. In "a", tag1, "b", tag2, tag2 is at index 3.
      int tagPos = 0;

      for (CharIndex cIndex = CharIndex.Zero; cIndex < segment.Length; ++cIndex)
      {
        if (segment[cIndex].IsInlineTag)
        {
          if (ReferenceEquals(segment.ITags[tagPos], tag))
          {
            return cIndex;
          }
          ++tagPos;
        }
      }
      // Reached only when the tag does not belong to this segment.
      throw new ApplicationException("Tag not found.");
    }

    /// <summary>
    /// Rebuilds the segment position by position, with each position's track info. The result has
    /// the same length, so all character indexes carry over unchanged.
    /// </summary>
    private static Segment GetSourceSegment(Segment originalSegment)
    {
      var trackInfo = SegmentBuilder.CreateTrackInfoArrayForSegment(originalSegment, CharIndex.Zero, originalSegment.Length);
      var segmentBuilder = new SegmentBuilder();
      for (CharIndex cIndex = CharIndex.Zero; cIndex < originalSegment.Length; ++cIndex)
      {
        var currentTrackInfo = trackInfo[cIndex.Value];
        if (originalSegment[cIndex].IsStructuralTag)
        {
          segmentBuilder.AppendStructuralTag(originalSegment[cIndex].Flags, currentTrackInfo);
        }
        else if (originalSegment[cIndex].IsInlineTag)
        {
          InlineTag iTag = originalSegment.GetInlineTagAtPos(cIndex);
          // "cmt" tags are kept, id included, so open and close tags still pair up. Only the
          // comment text, creator and creation time are stripped, since those now live in the
          // decoration.
          if (iTag.Name.Equals("cmt"))
          {
            // No comment tags and no comment tag attributes.
            var cleanTag = new InlineTag(
              iTag.TagType,
              iTag.Name,
              (from t in iTag.Attributes
               where (t.Name.Equals("comment") == false
                      && t.Name.Equals("creator") == false
                      && t.Name.Equals("creationtime") == false)
               select t).ToArray()
              );
            segmentBuilder.AppendInlineTag(
              cleanTag,
              originalSegment[cIndex].Flags,
              currentTrackInfo
            );
          }
          else
          {
            segmentBuilder.AppendInlineTag(
              originalSegment.GetInlineTagAtPos(cIndex),
              originalSegment[cIndex].Flags,
              currentTrackInfo
            );
          }
        }
        else
        {
          segmentBuilder.AppendFormattedChar(originalSegment[cIndex], currentTrackInfo);
        }
      }

      return segmentBuilder.ToSegment();
    }
  }
}
