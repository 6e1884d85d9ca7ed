/*
 * One document or view in which a conflicting segment range is also assigned, kept as an entry in
 * a conflict display row's list.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.HandoffDelivery;

#nullable disable
public class HandoffCheckConflictErrorDocumentInfo : 
  IComparable<HandoffCheckConflictErrorDocumentInfo>
{
  public string DocumentName { get; set; }

  public bool DocumentIsView { get; set; }

  public int SegmentStartIndex { get; set; }

  public int SegmentEndIndex { get; set; }

  public HandoffCheckConflictErrorDocumentInfo(
    string documentName,
    bool documentIsView,
    int segmentStartIndex,
    int segmentEndIndex)
  {
    this.DocumentName = documentName;
    this.DocumentIsView = documentIsView;
    this.SegmentStartIndex = segmentStartIndex;
    this.SegmentEndIndex = segmentEndIndex;
  }

  /// <summary>
  /// Orders entries by start index, then by end index, so (3,7) comes before (3,9) and both come
  /// before (5,5); equal ranges compare as 0.
  /// </summary>
  int IComparable<HandoffCheckConflictErrorDocumentInfo>.CompareTo(
    HandoffCheckConflictErrorDocumentInfo other)
  {
    return this.SegmentStartIndex.CompareTo(other.SegmentStartIndex) != 0 ? this.SegmentStartIndex.CompareTo(other.SegmentStartIndex) : this.SegmentEndIndex.CompareTo(other.SegmentEndIndex);
  }
}
