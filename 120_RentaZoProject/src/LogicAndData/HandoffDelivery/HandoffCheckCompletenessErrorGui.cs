/*
 * Display row for a completeness error, with the segment ranges already rendered as one string;
 * rows sort by document name, then by language.
 */
using System;

#nullable disable
namespace RentaZo.Project.LogicAndData.HandoffDelivery;

#nullable disable
public class HandoffCheckCompletenessErrorGui : IComparable<HandoffCheckCompletenessErrorGui>
{
  public string DocumentName { get; set; }

  public string LanguageShortName { get; set; }

  public string SegmentRanges { get; set; }

  public HandoffCheckCompletenessErrorGui(
    string documentName,
    string languageShortName,
    string segmentRanges)
  {
    this.DocumentName = documentName;
    this.LanguageShortName = languageShortName;
    this.SegmentRanges = segmentRanges;
  }

  /// <summary>
  /// Both names on this instance must be non-null, since CompareTo is called on them; the string
  /// comparison is culture-sensitive.
  /// </summary>
  int IComparable<HandoffCheckCompletenessErrorGui>.CompareTo(
    HandoffCheckCompletenessErrorGui other)
  {
    return this.DocumentName.CompareTo(other.DocumentName) != 0 ? this.DocumentName.CompareTo(other.DocumentName) : this.LanguageShortName.CompareTo(other.LanguageShortName);
  }
}
