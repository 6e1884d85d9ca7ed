/*
 * Draws an etched horizontal separator: a dark line on the top pixel row and a light line below
 * it, across the full width, with pens created once and released in Dispose.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bridarix.Utils.GUI.CommonControls
{
  /// <summary>
  /// Common control.
  /// </summary>
  [NonLocalized]
  public class HorizontalLine : UserControl
  {
    public HorizontalLine()
    {
      Height = 2;
      InitializeComponent();
      penDark = new Pen(SystemColors.ControlDark);
      penLight = new Pen(SystemColors.ControlLightLight);
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) {
          components.Dispose();
        }
        // Nulling each pen after disposing it makes a second Dispose call skip it.
        if (penDark != null) {
          penDark.Dispose();
          penDark = null;
        }
        if (penLight != null) {
          penLight.Dispose();
          penLight = null;
        }
      }
      base.Dispose( disposing );
    }

    // Control components.
    private Pen penDark = null;
    private Pen penLight = null;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private void InitializeComponent()
    {
      this.Name = "HorizontalLine";
      this.Size = new System.Drawing.Size(100, 2);
    }
	
    protected override void OnPaint( PaintEventArgs e )
    {
      Graphics g = e.Graphics;

      // Only rows 0 and 1 are painted, so any extra height stays unpainted by this method.
      g.DrawLine(penDark, new Point(0, 0), new Point(Width, 0));
      g.DrawLine(penLight, new Point(0, 1), new Point(Width, 1));
    }

  }
}
