using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
  /// <summary>
  /// Moves the first and last segment of one range of a divided document; the neighbouring ranges shrink or grow to
  /// match and keep at least one segment each (written from its caller, DivideDocumentForm's Shrink/Grow link; no part
  /// holds it). ModifiedRanges holds the new list, with counts and content percent taken again.
  /// </summary>
  public class DivideDocumentsShrinkGrowForm : Form
  {
    private readonly RowStatistics[] rowByRow;
    private readonly List<DividedDocumentDetailedRangeInfo> ranges;
    private readonly int selectedIndex;
    private readonly CalculationBase calculateBy;
    private readonly NumericUpDown udStart;
    private readonly NumericUpDown udEnd;

    public DivideDocumentsShrinkGrowForm(RowStatistics[] rowByRow, List<DividedDocumentDetailedRangeInfo> ranges, int selectedIndex, CalculationBase calculateBy)
    {
      if (rowByRow == null)
        throw new ArgumentNullException("rowByRow");
      if (ranges == null)
        throw new ArgumentNullException("ranges");
      this.rowByRow = rowByRow;
      // A copy: the caller clears its list before it reads ModifiedRanges.
      this.ranges = new List<DividedDocumentDetailedRangeInfo>(ranges);
      this.selectedIndex = selectedIndex;
      this.calculateBy = calculateBy;
      DividedDocumentDetailedRangeInfo range = ranges[selectedIndex];

      this.Text = "Shrink or grow part";
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.StartPosition = FormStartPosition.CenterParent;
      this.MinimizeBox = false;
      this.MaximizeBox = false;
      this.ShowInTaskbar = false;
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

      // The first range always starts at segment 1 and the last one ends at the last segment; a neighbour keeps at
      // least one segment.
      int minStart = selectedIndex > 0 ? ranges[selectedIndex - 1].StartingSegment + 1 : 1;
      int maxEnd = selectedIndex < ranges.Count - 1 ? ranges[selectedIndex + 1].EndingSegment - 1 : rowByRow.Length;

      TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
      Label lblRange = new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = string.Format("Part {0} (segments {1})", range.RangeIndex, range.SegmentRangeText) };
      layout.Controls.Add(lblRange, 0, 0);
      layout.SetColumnSpan(lblRange, 2);
      layout.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = "First segment:" }, 0, 1);
      this.udStart = new NumericUpDown { Minimum = minStart, Maximum = range.EndingSegment, Value = range.StartingSegment, Anchor = AnchorStyles.Left, Enabled = selectedIndex > 0 };
      layout.Controls.Add(this.udStart, 1, 1);
      layout.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = "Last segment:" }, 0, 2);
      this.udEnd = new NumericUpDown { Minimum = range.StartingSegment, Maximum = maxEnd, Value = range.EndingSegment, Anchor = AnchorStyles.Left, Enabled = selectedIndex < ranges.Count - 1 };
      layout.Controls.Add(this.udEnd, 1, 2);
      // The range keeps at least one segment: its start never passes its end.
      this.udStart.ValueChanged += (s, e) => this.udEnd.Minimum = this.udStart.Value;
      this.udEnd.ValueChanged += (s, e) => this.udStart.Maximum = this.udEnd.Value;

      Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
      Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Left };
      layout.Controls.Add(btnOK, 0, 3);
      layout.Controls.Add(btnCancel, 1, 3);
      this.Controls.Add(layout);
      this.AcceptButton = btnOK;
      this.CancelButton = btnCancel;
    }

    /// <summary>
    /// The ranges with the chosen bounds: the selected range and its neighbours are made again from the rows, the
    /// others are kept; all are renumbered from 1 and their content percent is taken again.
    /// </summary>
    public List<DividedDocumentDetailedRangeInfo> ModifiedRanges
    {
      get
      {
        int newStart = (int)this.udStart.Value;
        int newEnd = (int)this.udEnd.Value;
        List<DividedDocumentDetailedRangeInfo> result = new List<DividedDocumentDetailedRangeInfo>();
        for (int i = 0; i < this.ranges.Count; i++)
        {
          DividedDocumentDetailedRangeInfo r = this.ranges[i];
          if (i == this.selectedIndex - 1)
            result.Add(this.makeRange(r.StartingSegment, newStart - 1));
          else if (i == this.selectedIndex)
            result.Add(this.makeRange(newStart, newEnd));
          else if (i == this.selectedIndex + 1)
            result.Add(this.makeRange(newEnd + 1, r.EndingSegment));
          else
            result.Add(r);
        }

        double total = this.total(0, this.rowByRow.Length - 1);
        for (int i = 0; i < result.Count; i++)
        {
          result[i].RangeIndex = i + 1;
          result[i].ContentPercent = total > 0 ? this.total(result[i].StartingSegment - 1, result[i].EndingSegment - 1) / total * 100 : 0;
        }
        return result;
      }
    }

    private DividedDocumentDetailedRangeInfo makeRange(int startingSegment, int endingSegment)
    {
      // Segment numbers are 1-based and inclusive; the row counts take 0-based indexes.
      return new DividedDocumentDetailedRangeInfo(0, startingSegment, endingSegment,
        this.rowByRow.NumOfRowsNoLocked(startingSegment - 1, endingSegment - 1),
        this.rowByRow.NumOfCharacters(startingSegment - 1, endingSegment - 1),
        this.rowByRow.NumOfWords(startingSegment - 1, endingSegment - 1));
    }

    private double total(int first, int last)
    {
      switch (this.calculateBy)
      {
        case CalculationBase.Segment:
          return this.rowByRow.NumOfRowsNoLocked(first, last);
        case CalculationBase.Character:
          return this.rowByRow.NumOfCharacters(first, last);
        default:
          return this.rowByRow.NumOfWords(first, last);
      }
    }
  }
}
