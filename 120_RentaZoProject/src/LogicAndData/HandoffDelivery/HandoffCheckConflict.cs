/*
 * Describes a conflict found by a handoff check: a segment range of a view in one language that is
 * also assigned in another document or view. A flag tells which of the two kinds the other one is.
 * The fields are filled only by the constructor.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.HandoffDelivery;

[Serializable]
#nullable disable
public struct HandoffCheckConflict
{
  private string viewName;
  private string otherDocumentName;
  private bool otherDocumentIsView;
  private string languageShortName;
  private int segmentStartIndex;
  private int segmentEndIndex;

  public string ViewName
  {
    get => this.viewName;
    private set => this.viewName = value;
  }

  public string OtherDocumentName
  {
    get => this.otherDocumentName;
    private set => this.otherDocumentName = value;
  }

  public bool OtherDocumentIsView
  {
    get => this.otherDocumentIsView;
    private set => this.otherDocumentIsView = value;
  }

  public string LanguageShortName
  {
    get => this.languageShortName;
    private set => this.languageShortName = value;
  }

  public int SegmentStartIndex
  {
    get => this.segmentStartIndex;
    private set => this.segmentStartIndex = value;
  }

  public int SegmentEndIndex
  {
    get => this.segmentEndIndex;
    private set => this.segmentEndIndex = value;
  }

  public HandoffCheckConflict(
    string viewName,
    string otherDocumentName,
    bool otherDocumentIsView,
    string languageShortName,
    int segmentStartIndex,
    int segmentEndIndex)
  {
    // Zeroing the struct first allows the property setters to run. Each property is then assigned
    // exactly once, so the order of the assignments below does not change the result.
    this = new HandoffCheckConflict();
    this.LanguageShortName = languageShortName;
    this.OtherDocumentIsView = otherDocumentIsView;
    this.OtherDocumentName = otherDocumentName;
    this.SegmentEndIndex = segmentEndIndex;
    this.SegmentStartIndex = segmentStartIndex;
    this.ViewName = viewName;
  }
}
