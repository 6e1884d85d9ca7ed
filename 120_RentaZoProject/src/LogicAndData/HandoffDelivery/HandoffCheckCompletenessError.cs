/*
 * Records a completeness problem that a handoff check found for one document and language,
 * optionally narrowed to a segment range given by start and end indices. The fields are set only
 * by the constructors.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.HandoffDelivery;

[Serializable]
#nullable disable
public struct HandoffCheckCompletenessError
{
  private string documentName;
  private string languageShortName;
  private int segmentStartIndex;
  private int segmentEndIndex;

  public string DocumentName
  {
    get => this.documentName;
    private set => this.documentName = value;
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

  public HandoffCheckCompletenessError(
    string documentName,
    string languageShortName,
    int segmentStartIndex,
    int segmentEndIndex)
  {
    // Zeroing the struct first lets the private setters be called before every field has been
    // assigned.
    this = new HandoffCheckCompletenessError();
    this.DocumentName = documentName;
    this.LanguageShortName = languageShortName;
    this.SegmentEndIndex = segmentEndIndex;
    this.SegmentStartIndex = segmentStartIndex;
  }

  /// <summary>
  /// Passes -1 as both segment indices when the caller has no range to give.
  /// </summary>
  public HandoffCheckCompletenessError(string documentName, string languageShortName)
    : this(documentName, languageShortName, -1, -1)
  {
  }
}
