/*
 * Extends the professional tool strip renderer so that a checked ToolStripSplitButtonEx is painted
 * over after the base background. The overlay is a two-band vertical gradient, a border, a split
 * line and a filled drop-down arrow, all in colors from the table passed in. While the cursor is
 * over the button, the gradient uses the pressed colors instead of the checked ones.
 */
using System;
using RentaZo.Controls.CommonControls;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo
{
	/// <summary>
  /// A modern Visual Studio-like renderer. Takes the colors from the passed
  /// color table, but repaints the gradient button borders and several other things.
  /// </summary>
  public class RentaZoToolStripProfessionalRenderer : ToolStripProfessionalRenderer
  {
    private RentaZoToolStripColorTable ctb;
    public RentaZoToolStripProfessionalRenderer(RentaZoToolStripColorTable ctb) : base(ctb)
    {
      this.ctb = ctb;
    }
    protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
    {
      base.OnRenderSplitButtonBackground(e);
      ToolStripSplitButtonEx tsse = e.Item as ToolStripSplitButtonEx;
      if (tsse != null && tsse.Checked)
      {
        // The rectangle is one pixel smaller in width and height because DrawRectangle includes
        // the right and bottom edges, and this keeps the border inside the item.
        Rectangle rBack = new Rectangle(0, 0, tsse.Width - 1, tsse.Height - 1);
        // Hover is found by mapping the item's bounds to screen coordinates and testing the cursor
        // position, not from the item's own state.
        bool hover = tsse.GetCurrentParent().RectangleToScreen(tsse.Bounds).Contains(Cursor.Position);
        fillWithDoubleGradient(hover, e.Graphics, rBack);
        using (Pen borderPen = new Pen(ctb.ButtonCheckedHighlightBorder))
        using (Brush arrowBrush = new SolidBrush(ctb.ButtonCheckedHighlightBorder))
        {
          e.Graphics.DrawRectangle(borderPen, rBack);
          // the split line
          e.Graphics.DrawLine(borderPen, new Point(tsse.Height - 2, 0), new Point(tsse.Height - 2, tsse.Height));
          // the arrow
          Point[] arrow = new Point[3]
          {
              new Point(tsse.Height + 2, tsse.Height / 2 - 1),
              new Point(tsse.Width - 3, tsse.Height / 2 - 1),
              new Point((tsse.Height + 2 + tsse.Width - 3) / 2, tsse.Height / 2 + 2)
          };
          // For a 40×22 button the split line sits at x = 20 and the arrow points are (24,10),
          // (37,10) and (30,13), a downward triangle to the right of that line.
          e.Graphics.FillPolygon(arrowBrush, arrow);
        }
      }
    }

    private void fillWithDoubleGradient(bool hover, Graphics g, Rectangle bounds)
    {
      // A zero-size rectangle cannot back a LinearGradientBrush, so empty bounds draw nothing.
      if (bounds.Width == 0 || bounds.Height == 0)
      {
        return;
      }

      Color c1 = hover ? ctb.ButtonPressedGradientBegin : ctb.ButtonCheckedGradientBegin;
      Color c2 = hover ? ctb.ButtonPressedGradientMiddle : ctb.ButtonCheckedGradientMiddle;
      Color c3 = hover ? ctb.ButtonPressedGradientEnd : ctb.ButtonCheckedGradientEnd;

      // For a height of 21, the upper band is 10 pixels and the lower band is 11, placed flush
      // with the bottom so that together they cover every row.
      Rectangle upper = bounds;
      upper.Height = bounds.Height / 2;

      Rectangle lower = bounds;
      lower.Height = bounds.Height / 2 + 1;
      lower.Y = bounds.Bottom - lower.Height;

      // The solid middle color underneath hides any seam left between the two gradient bands.
      using (Brush fillBack = new SolidBrush(c2))
        g.FillRectangle(fillBack, bounds);

      using (Brush fillUpper = new LinearGradientBrush(upper, c1, c2, LinearGradientMode.Vertical))
        g.FillRectangle(fillUpper, upper);

      using (Brush fillLower = new LinearGradientBrush(lower, c2, c3, LinearGradientMode.Vertical))
      {
        // The brush was built on the full lower rectangle, so shrinking the fill by one top row
        // does not change where the gradient starts and ends.
        lower.Y += 1;
        lower.Height -= 1;
        g.FillRectangle(fillLower, lower);
      }
    }    
  }
}
