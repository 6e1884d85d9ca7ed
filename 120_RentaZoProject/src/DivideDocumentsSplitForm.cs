using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Project
{
  /// <summary>
  /// Asks into how many parts one range of a divided document is split (written from its caller, DivideDocumentForm's
  /// Split link; no part holds it). A range can give at most one part per segment.
  /// </summary>
  public class DivideDocumentsSplitForm : Form
  {
    private readonly NumericUpDown udParts;

    public DivideDocumentsSplitForm(List<DividedDocumentDetailedRangeInfo> ranges, int selectedIndex)
    {
      if (ranges == null)
        throw new ArgumentNullException("ranges");
      DividedDocumentDetailedRangeInfo range = ranges[selectedIndex];

      this.Text = "Split part";
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.StartPosition = FormStartPosition.CenterParent;
      this.MinimizeBox = false;
      this.MaximizeBox = false;
      this.ShowInTaskbar = false;
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

      TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
      layout.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = string.Format("Part {0} (segments {1})", range.RangeIndex, range.SegmentRangeText) }, 0, 0);
      layout.SetColumnSpan(layout.GetControlFromPosition(0, 0), 2);
      layout.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = "Number of parts:" }, 0, 1);
      // At least two pieces, at most one piece per segment of the range.
      int max = Math.Max(2, range.RowCount);
      this.udParts = new NumericUpDown { Minimum = 2, Maximum = max, Value = 2, Anchor = AnchorStyles.Left };
      layout.Controls.Add(this.udParts, 1, 1);

      Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
      Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Left };
      btnOK.Enabled = range.RowCount >= 2;
      layout.Controls.Add(btnOK, 0, 2);
      layout.Controls.Add(btnCancel, 1, 2);
      this.Controls.Add(layout);
      this.AcceptButton = btnOK;
      this.CancelButton = btnCancel;
    }

    /// <summary>The number of parts the range is split into.</summary>
    public int NumberOfParts
    {
      get { return (int)this.udParts.Value; }
    }
  }
}
