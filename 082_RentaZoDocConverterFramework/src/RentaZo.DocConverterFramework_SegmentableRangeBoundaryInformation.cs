using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Xml;

  /// <summary>
  /// Segmentation can only happen within defined boundaries that are stored within this class.
  /// The range of -1 is a special one: it means that translatable attributes can be segmented too, and they
  /// can be segmented on their own, independently of text elements.
  /// </summary>
  /// <remarks>This class is not thread safe because the external clients are not supposed to call methods in parallel
  /// to the ones that are used internally from the API. Everything is called from the CreateSegmentableRangeBoundaryInformation,
  /// that is not designed to be called in parallel. That's why I don't need locking anywhere.</remarks>
  public class SegmentableRangeBoundaryInformation
  {
    /// <summary>
    /// Cleared by AddRange; while true, sorting and the overlap check are skipped.
    /// </summary>
    private bool rangesAreSorted = false;

    /// <summary>
    /// Information about a segmentation range. The range: [start-end]
    /// </summary>
    public class RangeInformation
    {
      /// <summary>The starting label of the range - inclusive.</summary>
      public int StartingLabel { get; private set; }

      /// <summary>The ending label of the range (before this label) - inclusive</summary>
      public int EndingLabel { get; private set; }

      internal RangeInformation(int startingLabel, int endingLabel)
      {
        if (startingLabel > endingLabel)
        {
          // Ranges are inclusive and must not be reversed; a single-label range such as [5..5] is
          // allowed.
          throw new Exception("This is not right.");
        }

        if (startingLabel < -1)
        {
          throw new Exception("This is not right.");
        }

        // -1 marks translatable attributes only, so it may appear only as the whole range
        // [-1..-1].
        if (startingLabel == -1 && endingLabel != -1)
        {
          throw new Exception("-1 ranges belong to translatable attributes, but in those cases the end values should also be -1.");
        }

        StartingLabel = startingLabel;
        EndingLabel = endingLabel;
      }
    }

    private static string SkeletonStorageFileName = "SegRangeInfo.xml";
    private const string Tag_SegmentationInformation = "SegmentationInformation";
    private const string Tag_SegmentableRanges = "SegmentableRanges";
    private const string Tag_Range = "Range";
    private const string Att_start = "start";
    private const string Att_end = "end";

    /// <summary>The maximal label that was added. If all ranges represent the entire range: [-1 .. -1] then
    /// this value is -1.</summary>
    internal int MaxAddedLabel { get { return maxAddedLabel; } }

    private List<RangeInformation> ranges = new List<RangeInformation>();
    /// <summary>
    /// Int32.MinValue means no range has been added yet; the value only grows and is not reset by
    /// CopyFrom.
    /// </summary>
    private int maxAddedLabel = Int32.MinValue;

    internal SegmentableRangeBoundaryInformation() { }

    internal void Save(string skeletonStorageFolder)
    {
      // Ranges are written sorted and checked, so an overlap fails the save instead of being
      // stored.
      this.SortAcordingToStartingLabelAndCheckSanity();

      XmlDocument xmlDoc = new XmlDocument();
      XmlElement mainElement = xmlDoc.CreateElement(string.Empty, Tag_SegmentationInformation, string.Empty);
      XmlElement ranges = xmlDoc.CreateElement(string.Empty, Tag_SegmentableRanges, string.Empty);

      mainElement.AppendChild(ranges);
      xmlDoc.AppendChild(mainElement);

      foreach (RangeInformation r in this.ranges)
      {
        XmlElement ri = xmlDoc.CreateElement(string.Empty, Tag_Range, string.Empty);
        XmlAttribute xa1 = xmlDoc.CreateAttribute(Att_start);
        xa1.Value = r.StartingLabel.ToString();
        ri.Attributes.Append(xa1);

        XmlAttribute xa2 = xmlDoc.CreateAttribute(Att_end);
        xa2.Value = r.EndingLabel.ToString();
        ri.Attributes.Append(xa2);

        ranges.AppendChild(ri);
      }

      xmlDoc.Save(Path.Combine(skeletonStorageFolder, SkeletonStorageFileName));
    }

    /// <summary>Sorts the ranges to start according to the starting labels and checks that they don't have overlaps.</summary>
    public void SortAcordingToStartingLabelAndCheckSanity()
    {
      if (this.rangesAreSorted)
      {
        return;
      }

      this.ranges.Sort((x, y) => { return x.StartingLabel.CompareTo(y.StartingLabel); });

      this.rangesAreSorted = true;
      // Starting below -1 lets a first range [-1..-1] pass; a later range must start strictly
      // after the previous end, so [3..5] then [5..8] throws.
      int endingOfRangeBefore = -2;

      foreach (RangeInformation r in ranges)
      {
        if (r.StartingLabel <= endingOfRangeBefore)
        {
          throw new Exception("The range starts too early.");
        }

        endingOfRangeBefore = r.EndingLabel;
      }
    }

    public static SegmentableRangeBoundaryInformation Load(string skeletonStorageFolder)
    {
      string filename = null;

      if (skeletonStorageFolder != null)
      {
        if (File.Exists(Path.Combine(skeletonStorageFolder, SkeletonStorageFileName)))
        {
          filename = Path.Combine(skeletonStorageFolder, SkeletonStorageFileName);
        }
      }

      // A missing folder or missing file gives null rather than an empty object, so callers can
      // tell when no range data was stored.
      if (filename == null)
      {
        return null;
      }

      SegmentableRangeBoundaryInformation mainObject = new SegmentableRangeBoundaryInformation();

      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.Load(filename);
      XmlNodeList ranges = xmlDoc.GetElementsByTagName(Tag_Range);

      foreach (var elem in ranges)
      {
        XmlElement ri = elem as XmlElement;
        // AddRange runs the same checks as for new ranges, so invalid stored values throw here; a
        // missing attribute makes int.Parse throw.
        mainObject.AddRange(int.Parse(ri.GetAttribute(Att_start)), int.Parse(ri.GetAttribute(Att_end)));
      }

      return mainObject;
    }

    /// <summary>Adds one segmentable range to the collection of ranges.
    /// The range is an inclusive range [firstLabel .. lastLabel]</summary>
    public void AddRange(int firstLabel, int lastLabel)
    {
      this.ranges.Add(new RangeInformation(firstLabel, lastLabel));
      this.maxAddedLabel = Math.Max(maxAddedLabel, lastLabel);
      this.rangesAreSorted = false;
    }

    /// <summary>Copies the attributes from the given original object.</summary>
    internal void CopyFrom(SegmentableRangeBoundaryInformation orig)
    {
      if (this == orig)
      {
        return;
      }

      // The sorted flag and maxAddedLabel are copied along with the ranges, so the copy does not
      // sort again.
      this.rangesAreSorted = orig.rangesAreSorted;
      this.maxAddedLabel = orig.maxAddedLabel;

      this.ranges.Clear();
      foreach (RangeInformation ri in orig.ranges)
      {
        this.ranges.Add(new RangeInformation(ri.StartingLabel, ri.EndingLabel));
      }
    }

    /// <summary>The ith range (the one with 0-based index). The ranges are sorted by range start. The ranges are call by value (completely
    /// immutable).</summary>
    public RangeInformation GetSortedRange(int idx)
    {
      // Sorted order holds only after SortAcordingToStartingLabelAndCheckSanity or a Save has run
      // since the last AddRange.
      return this.ranges[idx];
    }

    /// <summary>Gets the number of ranges.</summary>
    public int RangeCount { get { return this.ranges.Count; } }

    /// <summary>
    /// Decides if two consecutive labels belong to the same range, that is not allowed
    /// to be segmented.
    /// </summary>
    public bool BelongToSameRange(int startLabel, int endLabel)
    {
      if (startLabel < -1 || endLabel < -1)
      {
        throw new Exception("Such labels are not supported");
      }

      // Attribute labels are never kept together with another label.
      if (startLabel == -1 || endLabel == -1)
      {
        return false;
      }

      if (startLabel == endLabel)
      {
        return true;
      }

      // With no ranges stored, the whole document counts as one range, so any two labels belong
      // together.
      if (this.ranges.Count == 0)
      {
        return true;
      }

      this.SortAcordingToStartingLabelAndCheckSanity();
      // The binary search needs sorted, non-overlapping ranges; a startLabel outside every range
      // throws inside the search.
      RangeInformation ri = this.findRangeForLabel(startLabel, 0, this.ranges.Count - 1);

      if (ri.StartingLabel > endLabel)
      {
        return false;
      }

      if (ri.EndingLabel < endLabel)
      {
        return false;
      }

      return true;
    }

    private SegmentableRangeBoundaryInformation.RangeInformation findRangeForLabel(int label, int startPos, int endPos)
    {
      if (startPos == endPos)
      {
        if (this.ranges[startPos].StartingLabel <= label && this.ranges[startPos].EndingLabel >= label)
        {
          return this.ranges[startPos];
        }

        throw new Exception("Something is not right, this range should be the one.");
      }

      int middle = (startPos + endPos) / 2;

      // Because ranges are sorted and do not overlap, the first range ending at or after the label
      // is the only one that can contain it.
      if (this.ranges[middle].EndingLabel >= label)
      {
        return this.findRangeForLabel(label, startPos, middle);
      }

      return this.findRangeForLabel(label, middle + 1, endPos);
    }
  }
}
