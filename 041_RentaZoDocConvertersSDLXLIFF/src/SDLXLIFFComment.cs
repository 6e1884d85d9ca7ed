/*
 * Holds one comment (text, user, date, severity) and moves such comments between SDLXLIFF markup
 * and section metadata. ReadSDLXliffCommentCatalog turns a cmt-defs XML string into a catalog
 * keyed by comment id. WriteComments and WriteComment write a catalog back in the same
 * cmt-def/Comments/Comment shape. The segment, range and trans-unit methods look up a marker's id
 * in the FileInfoList catalog and attach every stored comment for it to a SectionMeta, either to
 * the whole segment, to the row or to a computed character span; ids missing from the catalog go
 * to the WarningHandler instead. State comments are built from configuration text and need no
 * catalog.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
  public class SDLXliffComment
  {
    public enum SeverityLevels : int { Low, Medium, High}

    public SDLXliffComment.SeverityLevels Severity { get; private set; }
    /// <summary>
    /// Maps the severity to the numeric category that Comment stores and IsEqual compares: Low 0,
    /// Medium 1, High 2. A value cast from an integer outside the enum throws.
    /// </summary>
    public byte SeverityValue 
    {
      get
      {
        switch (Severity)
        {
          case SeverityLevels.Low:
            return 0;
          case SeverityLevels.Medium:
            return 1;
          case SeverityLevels.High:
            return 2;
          default:
            throw new ArgumentException("Unexpected comment Severity value.");
        }
      }
    }
    public TimeStamp Date { get; private set;  }
    public string User { get; private set;  }
    public string Comment { get; private set; }

    public SDLXliffComment(string comment, string user, TimeStamp date, SeverityLevels severity)
    {
      this.Comment = comment;
      this.User = user;
      this.Date = date;
      this.Severity = severity;
    }

    /// <summary>
    /// Expects a cmt-defs root whose children are cmt-def elements with an id, each with a first
    /// child wrapping the Comment elements; any other root name yields an empty catalog. When an id
    /// repeats, only its first cmt-def is read. A missing date becomes DateTime.MinValue and a
    /// missing severity becomes Low. Severity names match case-insensitively, and an unknown name
    /// or an unparsable date throws from Enum.Parse or DateTime.Parse.
    /// </summary>
    public static Dictionary<string, List<SDLXliffComment>> ReadSDLXliffCommentCatalog(string cmtDefs)
    {
      Dictionary<string, List<SDLXliffComment>> cmtDictionary = new Dictionary<string, List<SDLXliffComment>>();

      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.LoadXml(cmtDefs);
      XmlNode root = doc.DocumentElement;
      string cmtDefId = null;

      if (root.Name.Equals("cmt-defs") && root.NodeType == XmlNodeType.Element)
      {
        foreach (var item in root.ChildNodes)
        {
          var cmtDef = item as XmlElement;
          cmtDefId = cmtDef.GetAttribute("id");
          if (!cmtDictionary.ContainsKey(cmtDefId))
          {
            cmtDictionary.Add(cmtDefId, new List<SDLXliffComment>());
            foreach (var comment in cmtDef.FirstChild.ChildNodes)
            {
              var cmt = comment as XmlElement;
              cmtDictionary[cmtDefId].Add(
                new SDLXliffComment(
                  cmt.InnerText,
                  cmt.GetAttribute("user"),
                  cmt.HasAttribute("date") ? new TimeStamp(DateTime.Parse(cmt.GetAttribute("date"), System.Globalization.CultureInfo.InvariantCulture)) : new TimeStamp(DateTime.MinValue),
                  cmt.HasAttribute("severity") ? (SeverityLevels)Enum.Parse(typeof(SeverityLevels), cmt.GetAttribute("severity"), true) : SeverityLevels.Low));
            }
          }
        }
      }

      return cmtDictionary;
    }

    /// <summary>
    /// No cmt-defs element is written here, so output meant for ReadSDLXliffCommentCatalog needs
    /// the caller to open and close it around this call.
    /// </summary>
    public static void WriteComments(XmlTextWriter writer, Dictionary<string, List<SDLXliffComment>> cmtCatalog)
    {
      foreach (var item in cmtCatalog)
      {
        writer.WriteStartElement("cmt-def");
        writer.WriteAttributeString("id", item.Key);
        
        writer.WriteStartElement("Comments");
        foreach (SDLXliffComment comment in item.Value)
        {
          comment.WriteComment(writer);
        }
        writer.WriteEndElement();

        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Severity is written as the enum name, which ReadSDLXliffCommentCatalog parses back.
    /// </summary>
    public void WriteComment(XmlTextWriter writer)
    {
      writer.WriteStartElement("Comment");
      writer.WriteAttributeString("severity", this.Severity.ToString());
      writer.WriteAttributeString("user", this.User);
      var date = this.Date.AsUtcDateTime().ToString("o", System.Globalization.CultureInfo.InvariantCulture);
      // The round-trip format of a UTC time ends in "Z". Dropping the last character and
      // appending "+00:00" writes the offset as a number instead.
      writer.WriteAttributeString("date", date.Substring(0, date.Length - 1) + "+00:00");
      writer.WriteAttributeString("version", "1.0");
      writer.WriteString(this.Comment);
      // WriteFullEndElement keeps an explicit closing tag even when the comment text is empty.
      writer.WriteFullEndElement();
    }

    /// <summary>
    /// Segment-level markers attach their catalog comments to the whole segment side. Range markers
    /// are grouped by id. A lone marker gets its own span, while several markers sharing an id are
    /// split into source and target sides, and a side with more than one marker is merged into one
    /// covering span. A missing id gives one warning per segment marker and one per range-id group.
    /// </summary>
    internal static void AddSegmentAndSelectionLevelCommentsToMeta(List<SDLXLIFFMrkComment> comments, FileInfoList fileInfoList, SectionMeta meta, TagPositionStorageForSectionCreation tagPositionStorage, int startingWsCount, TranslatableSection section, WarningHandler warningHandler)
    {
      foreach (var segmentLevelComment in comments.Where(el => el.IsSegmentComment))
      {
        if (fileInfoList.ContainsCommentId(segmentLevelComment.ID))
        {
          List<SDLXliffComment> commentsWithId = fileInfoList.ReturnCommentsWithId(segmentLevelComment.ID);
          foreach (var cmt in commentsWithId)
          {
            // No span is passed, so addCommentToMeta takes its whole-segment branch; the Source or
            // Target value of a segment marker passes its switch unchanged.
            addCommentToMeta(meta, cmt, segmentLevelComment.AppliesTo);
          }
        }
        else
        {
          warningHandler.AddMissingCommentId(segmentLevelComment.ID);
        }
      }
      foreach (var groupOfCommentsWithSameId in comments.Where(el => !el.IsSegmentComment).GroupBy(el => el.ID))
      {
        if (fileInfoList.ContainsCommentId(groupOfCommentsWithSameId.First().ID))
        {
          if (groupOfCommentsWithSameId.Count() == 1)
          {
            AddSingleCommentToMeta(groupOfCommentsWithSameId.First(), fileInfoList, meta, section, tagPositionStorage, startingWsCount);
          }
          else
          {
            var commentsOriginatingFromSource = groupOfCommentsWithSameId.Where(el => el.AppliesTo == CommentAppliesTo.SourceRange);
            if (commentsOriginatingFromSource.Count() > 0)
            {
              if (commentsOriginatingFromSource.Count() == 1)
              {
                AddSingleCommentToMeta(commentsOriginatingFromSource.First(), fileInfoList, meta, section, tagPositionStorage, startingWsCount);
              }
              else
              {
                AddMultipleCommentsWithSameIdToMeta(commentsOriginatingFromSource, fileInfoList, meta, section, tagPositionStorage, startingWsCount);
              }
            }
            var commentsOriginatingFromTarget = groupOfCommentsWithSameId.Where(el => el.AppliesTo == CommentAppliesTo.TargetRange);
            if (commentsOriginatingFromTarget.Count() > 0)
            {
              if (commentsOriginatingFromTarget.Count() == 1)
              {
                AddSingleCommentToMeta(commentsOriginatingFromTarget.First(), fileInfoList, meta, section, tagPositionStorage, startingWsCount);
              }
              else
              {
                AddMultipleCommentsWithSameIdToMeta(commentsOriginatingFromTarget, fileInfoList, meta, section, tagPositionStorage, startingWsCount);
              }
            }
          }
        }
        else
        {
          warningHandler.AddMissingCommentId(groupOfCommentsWithSameId.First().ID);
        }
      }
    }

    internal static void AddSingleCommentToMeta(SDLXLIFFMrkComment cmt, FileInfoList fileInfoList, SectionMeta meta, TranslatableSection section, TagPositionStorageForSectionCreation tagPositionStorage, int startingWsCount)
    {
      List<SDLXliffComment> commentsWithId = fileInfoList.ReturnCommentsWithId(cmt.ID);
      int startPosInSegment, length;
      calculateStartPointAndLengthOfComment(cmt, section, tagPositionStorage, startingWsCount, out startPosInSegment, out length);
      foreach (var comment in commentsWithId)
      {
        addCommentToMeta(meta, comment, cmt.AppliesTo, startPosInSegment, length);
      }
    }

    /// <summary>
    /// Merges the markers into the smallest span covering them all: the lowest start up to the
    /// highest start plus length. For spans (start 2, length 3) and (4, 5) the ends are 5 and 9, so
    /// the comments go at 2 with length 9 − 2 = 7. Min and First need a non-empty sequence, which
    /// both callers supply.
    /// </summary>
    internal static void AddMultipleCommentsWithSameIdToMeta(IEnumerable<SDLXLIFFMrkComment> cmts, FileInfoList fileInfoList, SectionMeta meta, TranslatableSection section, TagPositionStorageForSectionCreation tagPositionStorage, int startingWsCount)
    {
      List<int> lengthList = new List<int>();
      List<int> startPosInSegmentList = new List<int>();
      foreach (var cmt in cmts)
      {
        int startPosInSegment, length;
        calculateStartPointAndLengthOfComment(cmt, section, tagPositionStorage, startingWsCount, out startPosInSegment, out length);
        lengthList.Add(length);
        startPosInSegmentList.Add(startPosInSegment);
      }
      var calculatedLength = calculateLongestCommentsEndPoint(lengthList, startPosInSegmentList);
      var currentStartPosInSegm = startPosInSegmentList.Min();
      var trueCalcLength = calculatedLength - currentStartPosInSegm;
      List<SDLXliffComment> commentsWithId = fileInfoList.ReturnCommentsWithId(cmts.First().ID);
      foreach (var comment in commentsWithId)
      {
        addCommentToMeta(meta, comment, cmts.First().AppliesTo, currentStartPosInSegm, trueCalcLength);
      }
    }

    /// <summary>
    /// A positive length adds a range comment at that offset. Zero or less, as for an empty-range
    /// marker or a span clamped away, attaches the comment to the whole side, turning SourceRange
    /// into SourceSegment and TargetRange into Target.
    /// </summary>
    private static void addCommentToMeta(SectionMeta meta, SDLXliffComment cmt, CommentAppliesTo appliesTo, int startPosInSegment = 0, int length = 0)
    {
      if (length > 0)
      {
        meta.AddComment(
          new Comment(cmt.Comment, cmt.User, cmt.Date, cmt.SeverityValue, CommentOrigin.User, appliesTo),
          false, (CharIndex)startPosInSegment, length);
      }
      else
      {
        switch (appliesTo)
        {
          case CommentAppliesTo.SourceRange:
            appliesTo = CommentAppliesTo.SourceSegment;
            break;
          case CommentAppliesTo.TargetRange:
            appliesTo = CommentAppliesTo.Target;
            break;
        }
        meta.AddComment(
          new Comment(cmt.Comment, cmt.User, cmt.Date, cmt.SeverityValue, CommentOrigin.User, appliesTo),
          true);
      }
    }

    /// <summary>
    /// Source lengths are used only for SourceRange; any other value reads the target lengths. Each
    /// position is reduced by the interpreted tag positions before it and by startingWsCount. In
    /// the length, the processed length and startingWsCount cancel. Example: processed 10, start 5,
    /// end 12, startingWsCount 1, and 2 and 3 interpreted positions before them give 12 and 18, so
    /// length 6 and startPosInSegment 5 − 2 − 1 = 2.
    /// </summary>
    private static void calculateStartPointAndLengthOfComment(SDLXLIFFMrkComment cmt, TranslatableSection section, TagPositionStorageForSectionCreation tagPositionStorage, int startingWsCount, out int startPosInSegment, out int length)
    {
      int processedSectionPartLength = cmt.AppliesTo == CommentAppliesTo.SourceRange ? section.AlreadyProcessedLengthSource : section.AlreadyProcessedLengthTarget;
      int currentSectionPartLength = cmt.AppliesTo == CommentAppliesTo.SourceRange ? section.Source.Length : section.Target.Length;
      var startPositionWithoutInterpretedTags = getPositionWithoutInterpretedTags(processedSectionPartLength, cmt.StartPosition, startingWsCount, tagPositionStorage.CountInterpretedPositionsBeforeIndex(cmt.StartPosition, cmt.AppliesTo == CommentAppliesTo.SourceRange));
      var endPositionWithoutInterpretedTags = getPositionWithoutInterpretedTags(processedSectionPartLength, cmt.EndPosition, startingWsCount, tagPositionStorage.CountInterpretedPositionsBeforeIndex(cmt.EndPosition, cmt.AppliesTo == CommentAppliesTo.SourceRange));
      length = endPositionWithoutInterpretedTags - startPositionWithoutInterpretedTags;
      startPosInSegment = getPositionWithoutInterpretedTags(0, cmt.StartPosition, startingWsCount, tagPositionStorage.CountInterpretedPositionsBeforeIndex(cmt.StartPosition, cmt.AppliesTo == CommentAppliesTo.SourceRange));
      keepCommentInSectionBoundaries(ref startPosInSegment, ref length, processedSectionPartLength, currentSectionPartLength);
    }

    private static int getPositionWithoutInterpretedTags(int position, int cmtPosition, int startingWsCount, int interpretedTagsBeforePosition)
    {
      return position + cmtPosition - interpretedTagsBeforePosition - startingWsCount;
    }

    /// <summary>
    /// Only index pairs present in both lists count, and starting from 0 keeps the result from
    /// going negative.
    /// </summary>
    private static int calculateLongestCommentsEndPoint(List<int> lengthList, List<int> startPosList)
    {
      int maxEndPoint = 0;
      for (int i = 0; i < Math.Min(lengthList.Count, startPosList.Count); i++)
      {
        maxEndPoint = Math.Max((lengthList[i] + startPosList[i]), maxEndPoint);
      }
      return maxEndPoint;
    }

    /// <summary>
    /// The window is currentSectionPartLength − processedSectionPartLength characters. A start
    /// below 0 moves to 0 and the length shrinks by the overshoot, not below 0: start −3, length 5
    /// becomes start 0, length 2. A start past the window moves to its end, and an overrunning span
    /// is trimmed: window 10, start 8, length 5 gives length 2.
    /// </summary>
    private static void keepCommentInSectionBoundaries(ref int startPosInSegment, ref int length, int processedSectionPartLength, int currentSectionPartLength)
    {
      if (startPosInSegment < 0)
      { // Comment bounds start  before processed section boundaries.
        length = Math.Max(0, length + startPosInSegment);
        startPosInSegment = 0;
      }
      if (startPosInSegment > currentSectionPartLength - processedSectionPartLength)
      { // Comment's startPosition outside current section boundaries.
        startPosInSegment = currentSectionPartLength - processedSectionPartLength;
      }
      if (startPosInSegment + length > currentSectionPartLength - processedSectionPartLength)
      { // Comment bounds continue after current section boundaries.
        length = currentSectionPartLength - processedSectionPartLength - startPosInSegment;
      }
    }

    /// <summary>
    /// A null or empty id means no trans-unit comment and returns without a warning; otherwise each
    /// catalog comment for the id is attached to the whole row.
    /// </summary>
    internal static void AddTransUnitLevelCommentToMeta(string cmtId, SectionMeta meta, FileInfoList fileInfoList, WarningHandler warningHandler)
    {
      if (string.IsNullOrEmpty(cmtId))
        return;

      if (fileInfoList.ContainsCommentId(cmtId))
      {
        List<SDLXliffComment> commentsWithId = fileInfoList.ReturnCommentsWithId(cmtId);

        foreach (var comment in commentsWithId)
        {
          meta.AddComment(
            new Comment(comment.Comment, comment.User, comment.Date, comment.SeverityValue, CommentOrigin.User, CommentAppliesTo.Row),
            true);
        }

      }
      else
      {
        warningHandler.AddMissingCommentId(cmtId);
      }
    }

    /// <summary>
    /// Adds one row comment when the segment's confirmation state matches an enabled option,
    /// wrapping that option's text in ###. Because the wrapped text is never empty, the early
    /// return happens only when no branch matched.
    /// </summary>
    internal static void AddSDLXLIFFStateCommentToMeta(SDLXLIFFSegment seg, SDLXLIFFConfig config, SectionMeta meta, string converterName)
    {
      string cmtText = null;
      if (config.SdlXliffOptions.AddCommentApproved && seg.MetaData.Conf == "ApprovedTranslation")
      {
        cmtText = "###" + config.SdlXliffOptions.CommentApproved + "###";
      }
      else if (config.SdlXliffOptions.AddCommentRejected && seg.MetaData.Conf == "RejectedTranslation")
      {
        cmtText = "###" + config.SdlXliffOptions.CommentRejected + "###";
      }
      else if (config.SdlXliffOptions.AddCommentApprovedSignOff && seg.MetaData.Conf == "ApprovedSignOff")
      {
        cmtText = "###" + config.SdlXliffOptions.CommentApprovedSignOff + "###";
      }
      else if (config.SdlXliffOptions.AddCommentRejectedSignOff && seg.MetaData.Conf == "RejectedSignOff")
      {
        cmtText = "###" + config.SdlXliffOptions.CommentRejectedSignOff + "###";
      }
      if (string.IsNullOrEmpty(cmtText))
        return;

      // The author is the converter name and the time is the conversion moment in UTC; severity 3
      // lies outside the 0–2 range SeverityValue yields.
      meta.AddComment(
        new Comment(
          cmtText,
          converterName,
          new TimeStamp(DateTime.Now.ToUniversalTime()),
          3,
          CommentOrigin.User,
          CommentAppliesTo.Row),
        true);
    }

    /// <summary>
    /// Compares text and user by ordinal string equality, SeverityValue against Category, and the
    /// timestamps' Time values; any difference returns false.
    /// </summary>
    public bool IsEqual(CommentEntry commentEntry)
    {
      if (this.Comment != commentEntry.Text ||
        this.User != commentEntry.CreatorUser ||
        this.SeverityValue != commentEntry.Category ||
        this.Date.Time != commentEntry.CreationTime.Time)
        return false;

      return true;
    }
  }
}
