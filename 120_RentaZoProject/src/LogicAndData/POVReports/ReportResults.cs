/*
 * Holds source-text counts (segments, characters, words, non-Asian words, Asian characters) for
 * report rows, with ways to add them and to turn one measure into a rounded percentage. ReportItem
 * copies its counts from three kinds of count entries. ProgressByUserReportItem adds a user name,
 * role and confirmed-segment count, sorts by role and then by name, and can be summed or merged in
 * place.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using ReportCalculationMode = RentaZo.Project.POVReports.ReportCalculationMode; // 214's

namespace RentaZo.Project.LogicAndData.POVReports.Legacy
{
  [Serializable]
  public class ReportItem
  {
    public int SegmentCount;
    public int SourceCharCount;
    public int SourceWordCount;

    public int SourceNonAsianWordCount;
    public int SourceAsianCharCount;

    /// <summary>
    /// Picks the count for the mode and divides it by totalCount; Math.Round rounds halves to even,
    /// so 1 of 8 segments (12.5) gives 12 and 3 of 8 (37.5) gives 38. A zero count returns 0
    /// without dividing, and an unhandled mode returns 0.
    /// </summary>
    public int GetPercent(ReportCalculationMode reportCalculationMode, int totalCount)
    {
      switch (reportCalculationMode)
      {
        case ReportCalculationMode.Segments:
          {
            if (this.SegmentCount == 0)
              return 0;
            return (int)Math.Round(this.SegmentCount * 100.0 / totalCount);
          }
        case ReportCalculationMode.Words:
          {
            if (this.SourceWordCount == 0)
              return 0;
            return (int)Math.Round(this.SourceWordCount * 100.0 / totalCount);
          }
        case ReportCalculationMode.Characters:
          {
            if (this.SourceCharCount == 0)
              return 0;
            return (int)Math.Round(this.SourceCharCount * 100.0 / totalCount);
          }
        default:
          return 0;
      }
    }

    /// <summary>
    /// Leaves all counts at zero; the addition operator starts from this.
    /// </summary>
    public ReportItem() { }

    /// <summary>
    /// The Asian and non-Asian counts are set to zero.
    /// </summary>
    public ReportItem(int segmentCount, int sourceCharCount, int sourceWordCount)
      : this(segmentCount, sourceCharCount, sourceWordCount, 0, 0)
    {
    }

    public ReportItem(int segmentCount, int sourceCharCount, int sourceWordCount,
      int sourceNonAsianWordCount, int sourceAsianCharCount)
    {
      this.SegmentCount = segmentCount;
      this.SourceCharCount = sourceCharCount;
      this.SourceWordCount = sourceWordCount;
      this.SourceNonAsianWordCount = sourceNonAsianWordCount;
      this.SourceAsianCharCount = sourceAsianCharCount;
    }

    /// <summary>
    /// Returns a new item with each of the five counts summed; neither operand is changed.
    /// </summary>
    public static ReportItem operator +(ReportItem item1, ReportItem item2)
    {
      ReportItem r = new ReportItem();
      r.SegmentCount = item1.SegmentCount + item2.SegmentCount;
      r.SourceAsianCharCount = item1.SourceAsianCharCount + item2.SourceAsianCharCount;
      r.SourceCharCount = item1.SourceCharCount + item2.SourceCharCount;
      r.SourceNonAsianWordCount = item1.SourceNonAsianWordCount + item2.SourceNonAsianWordCount;
      r.SourceWordCount = item1.SourceWordCount + item2.SourceWordCount;
      return r;
    }

    /// <summary>
    /// Each CreateFrom overload copies the same five counts from its entry type.
    /// </summary>
    public static ReportItem CreateFrom(RentaZo.Project.AnalysisInfo.AnalysisInfoEntry info)
    {
      return new ReportItem(info.SegmentCount, info.SourceCharCount, info.SourceWordCount,
        info.SourceNonAsianWordCount, info.SourceAsianCharCount);
    }

    public static ReportItem CreateFrom(RentaZo.Project.CountInfo.CountInfoEntry info)
    {
      return new ReportItem(info.SegmentCount, info.SourceCharCount, info.SourceWordCount,
        info.SourceNonAsianWordCount, info.SourceAsianCharCount);
    }

    public static ReportItem CreateFrom(StatisticsResult.CountInfoBase info)
    {
      return new ReportItem(info.SegmentCount, info.SourceCharCount, info.SourceWordCount,
        info.SourceNonAsianWordCount, info.SourceAsianCharCount);
    }
  }

  [Serializable]
  public class ProgressByUserReportItem : ReportItem, IComparable<ProgressByUserReportItem>
  {
    public string UserName;
    public byte Role;

    /// <summary>
    /// Set only by the constructor and read only by GetPercent.
    /// </summary>
    private int ConfirmedSegCount;   

    public ProgressByUserReportItem() { }

    public ProgressByUserReportItem(string userName, byte role, int confirmedSegCount, int segmentCount, int sourceCharCount, int sourceWordCount)
      :this(userName, role, confirmedSegCount, segmentCount, sourceCharCount, sourceWordCount, 0, 0)
        {
        }

    public ProgressByUserReportItem(string userName, byte role, int confirmedSegCount, int segmentCount, int sourceCharCount, int sourceWordCount,
        int sourceNonAsianWordCount, int sourceAsianCharCount)
        : base(segmentCount, sourceCharCount, sourceWordCount, sourceNonAsianWordCount, sourceAsianCharCount)
    {
      this.UserName = userName;
      this.Role = role;
      this.ConfirmedSegCount = confirmedSegCount;
    }

    /// <summary>
    /// Confirmed segments as a percentage of SegmentCount, rounded half to even: 5 of 8 (62.5)
    /// gives 62. A zero confirmed count returns 0 before dividing.
    /// </summary>
    public int GetPercent()
    {
      if (this.ConfirmedSegCount == 0)
        return 0;
      return (int)Math.Round(this.ConfirmedSegCount * 100.0 / this.SegmentCount);
    }

    /// <summary>
    /// The result carries only the five summed base counts; its name, role and confirmed count keep
    /// their default values.
    /// </summary>
    public static ProgressByUserReportItem operator +(ProgressByUserReportItem item1,
      ProgressByUserReportItem item2)
    {
      ProgressByUserReportItem r = new ProgressByUserReportItem();
      r.SegmentCount = item1.SegmentCount + item2.SegmentCount;
      r.SourceAsianCharCount = item1.SourceAsianCharCount + item2.SourceAsianCharCount;
      r.SourceCharCount = item1.SourceCharCount + item2.SourceCharCount;
      r.SourceNonAsianWordCount = item1.SourceNonAsianWordCount + item2.SourceNonAsianWordCount;
      r.SourceWordCount = item1.SourceWordCount + item2.SourceWordCount;
      return r;
    }

    #region IComparable<ProgressByUserReportItem> Members

    /// <summary>
    /// Orders by numeric Role ascending, then by UserName through culture-sensitive
    /// String.CompareTo within the same role.
    /// </summary>
    int IComparable<ProgressByUserReportItem>.CompareTo(ProgressByUserReportItem other)
    {
      if (Role == other.Role)
      {
        return UserName.CompareTo(other.UserName);
      }
      else if (Role < other.Role)
      {
        return -1;
      }
      else
      {
        return 1;
      }
    }

    #endregion

    /// <summary>
    /// Adds the other item's five base counts into this one; this item's name, role and confirmed
    /// count stay as they are.
    /// </summary>
    public void MergeWith(ProgressByUserReportItem other)
    {
      this.SegmentCount = this.SegmentCount + other.SegmentCount;
      this.SourceAsianCharCount = this.SourceAsianCharCount + other.SourceAsianCharCount;
      this.SourceCharCount = this.SourceCharCount + other.SourceCharCount;
      this.SourceNonAsianWordCount = this.SourceNonAsianWordCount + other.SourceNonAsianWordCount;
      this.SourceWordCount = this.SourceWordCount + other.SourceWordCount;
    }
  }
}
