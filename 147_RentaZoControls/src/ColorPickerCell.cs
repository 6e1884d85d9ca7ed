/*
 * A DataGridView button cell that keeps one Color in the cell instance and paints it as a filled
 * rectangle over the standard button. SetValue takes a Color or a color name and GetValue hands
 * the stored color back. Paint reads the field directly, so what is drawn is whatever SetValue
 * last stored.
 */
using System.Drawing;

namespace RentaZo.Controls
{
  class ColorPickerCell: System.Windows.Forms.DataGridViewButtonCell
  {
    const float phi = 1.618f;

    private Color colorValue;
    public Color ColorValue
    {
      get { return colorValue; }
      set { colorValue = value; }
    }

    /// <summary>
    /// rowIndex is ignored. A string goes through Color.FromName, so an unknown name stores a color
    /// whose ARGB parts are all zero. Any other type returns false and keeps the previous color.
    /// </summary>
    protected override bool SetValue(int rowIndex, object value)
    {
      if (value is Color) {
        ColorValue = (Color)value;
        return true;
      } else if (value is string) {
        ColorValue = Color.FromName((string)value);
        return true;
      }
      return false;
    }

    protected override object GetValue(int rowIndex)
    {
      return ColorValue;
    }

    public override System.Type FormattedValueType
    {
      get { return typeof(Color); }
    }

    protected override void Paint(Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, System.Windows.Forms.DataGridViewElementStates elementState, object value, object formattedValue, string errorText, System.Windows.Forms.DataGridViewCellStyle cellStyle, System.Windows.Forms.DataGridViewAdvancedBorderStyle advancedBorderStyle, System.Windows.Forms.DataGridViewPaintParts paintParts)
    {
      base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

      //drawing the color square
      int w = cellBounds.Width;
      int h = cellBounds.Height;
      // The square is inset 8 px from the left and 3 px from the top. For a 100x20 cell it is
      // 100-(int)20.2=80 wide and 20-(int)8.09=12 high.
      System.Drawing.Rectangle colorQuad = new System.Drawing.Rectangle(cellBounds.X + 8, cellBounds.Y + 3, cellBounds.Width - (int)(cellBounds.Width * phi / 8), cellBounds.Height - (int)(cellBounds.Height * phi / 4));
      using (var cellBrush = new SolidBrush(colorValue))
        graphics.FillRectangle(cellBrush, colorQuad);
    }
  }
}
