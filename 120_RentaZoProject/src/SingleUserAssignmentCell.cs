/*
 * Combo-box grid cell that paints group rows with only their border and a solid background, with
 * no value or drop-down. Every other row gets the standard combo-box painting.
 */
using System.Drawing;
using System.Windows.Forms;
namespace RentaZo.Project
{
	public class SingleUserAssignmentCell : DataGridViewComboBoxCell
	{
		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			// Group rows only get their border and background painted.
			var row = this.DataGridView.Rows[rowIndex] as TranslationDocDataGridViewRow;
			if(row.IsGroupRow)
			{
				if((paintParts & DataGridViewPaintParts.Border) != DataGridViewPaintParts.None)
				{
					this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
				}
				// Shrink the cell by its border widths so the fill stays inside the border. Right
				// and Bottom are left+right and top+bottom, so a 1-pixel border on a 100x20 cell
				// at (0,0) gives (1,1) with size 98x18.
				Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
				Rectangle valBounds = cellBounds;
				valBounds.Offset(borderWidths.X, borderWidths.Y);
				valBounds.Width -= borderWidths.Right;
				valBounds.Height -= borderWidths.Bottom;

				bool cellSelected = (elementState & DataGridViewElementStates.Selected) != 0;
				SolidBrush cachedBrush;
				if (((paintParts & DataGridViewPaintParts.SelectionBackground) != DataGridViewPaintParts.None) && cellSelected)
				{
					cachedBrush = new SolidBrush(cellStyle.SelectionBackColor);
				}
				else
				{
					cachedBrush = new SolidBrush(cellStyle.BackColor);
				}
				// The fill happens only when the background part is requested, the colour is fully
				// opaque (alpha 255) and the inner area is not empty. A translucent back colour
				// leaves the cell unfilled.
				if (((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.None) && (cachedBrush.Color.A == 0xff) && (valBounds.Width > 0) && (valBounds.Height > 0))
				{
					graphics.FillRectangle(cachedBrush, valBounds);
				}
				cachedBrush.Dispose();
			}
			else
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
			}
		}
	}
}
