/*
 * Display row for all conflicts of one view and language. The constructor seeds the list with the
 * first conflicting document, callers can add more through ProblemDocInfos, and Problems turns the
 * list into sorted message lines. Rows sort by view name, then by language.
 */
using System;
using System.Collections.Generic;

#nullable disable
namespace RentaZo.Project.LogicAndData.HandoffDelivery;

#nullable disable
public class HandoffCheckConflictGui : IComparable<HandoffCheckConflictGui>
{
  public string ViewName { get; set; }

  public string LanguageShortName { get; set; }

  public List<HandoffCheckConflictErrorDocumentInfo> ProblemDocInfos { get; set; }

  public List<string> Problems
  {
    get
    {
      // Sorts the backing list in place on every read, so reading Problems also reorders
      // ProblemDocInfos by segment start and end.
      this.ProblemDocInfos.Sort();
      List<string> problems = new List<string>();
      foreach (HandoffCheckConflictErrorDocumentInfo problemDocInfo in this.ProblemDocInfos)
      {
        string str = problemDocInfo.DocumentIsView ? "view" : "document";
        // A single-segment range gives a line such as "Segment 5 also assigned in view X"; a range
        // from 3 to 7 gives "Segments 3-7 also assigned in document X".
        if (problemDocInfo.SegmentStartIndex == problemDocInfo.SegmentEndIndex)
          problems.Add(string.Format("Segment {0} also assigned in {1} {2}", (object) problemDocInfo.SegmentStartIndex, (object) str, (object) problemDocInfo.DocumentName));
        else
          problems.Add(string.Format("Segments {0}-{1} also assigned in {2} {3}", (object) problemDocInfo.SegmentStartIndex, (object) problemDocInfo.SegmentEndIndex, (object) str, (object) problemDocInfo.DocumentName));
      }
      return problems;
    }
  }

  public HandoffCheckConflictGui(
    string viewName,
    string languageShortName,
    string otherDocName,
    bool otherDocIsView,
    int segmentStartIndex,
    int segmentEndIndex)
  {
    this.ViewName = viewName;
    this.LanguageShortName = languageShortName;
    this.ProblemDocInfos = new List<HandoffCheckConflictErrorDocumentInfo>();
    this.ProblemDocInfos.Add(new HandoffCheckConflictErrorDocumentInfo(otherDocName, otherDocIsView, segmentStartIndex, segmentEndIndex));
  }

  int IComparable<HandoffCheckConflictGui>.CompareTo(HandoffCheckConflictGui other)
  {
    return this.ViewName.CompareTo(other.ViewName) != 0 ? this.ViewName.CompareTo(other.ViewName) : this.LanguageShortName.CompareTo(other.LanguageShortName);
  }
}
