using System;
using System.Drawing;
using RentaZo.Common;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Derived from the public class System.Windows.Forms.DataGridViewTextBoxCell to support the multiline feature in DataGridviewCell.
    /// </summary>
    public class DataGridViewMultilineTextBoxCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Overrides the public method GetPreferredSize defined in the DataGridViewTextBoxCell to display the value on multiple line.
        /// </summary>
        /// <param name="graphics">Defines the drawing area for the DataGridViewTextBoxCell. This is useful while dealing with parital rows.</param>
        /// <param name="cellStyle">the DataGridView CellStyle to change the current cell style to the default style of the specified data grid view</param>
        /// <param name="rowIndex">row index</param>
        /// <param name="constraintSize">constraint size</param>
        /// <returns>the value which is being displayed on DataGridView TextBox Cell</returns>
        protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            // Returning (-1, -1) tells the grid to use no preferred size when the cell is detached
            // or has no value.
            object cellValue = GetValue(rowIndex);
            if (this.DataGridView == null)
            {
                return new Size(-1, -1);
            }
            if (cellStyle == null)
            {
                // Only checked after the detached case, so a detached cell with a null style
                // returns (-1, -1) instead of throwing.
                throw new ArgumentNullException("cellStyle");
            }

            if (cellValue == null)
            {
                return new Size(-1, -1);
            }
            TextRenderer.MeasureText(cellValue.ToString(), cellStyle.Font);
            // Measures the whole text without wrapping, so embedded line breaks set the height and
            // the longest line sets the width.
            Size size = TextRenderer.MeasureText(cellValue.ToString(), cellStyle.Font);
            // Padding is added on each side; for example 100x30 text with padding 2 on all sides
            // gives 104x34.
            return new Size(cellStyle.Padding.Left + size.Width + cellStyle.Padding.Right, cellStyle.Padding.Top + size.Height + cellStyle.Padding.Bottom);
        }

        /// <summary>
        /// Overrides the public method Paint defined in the DataGridViewTextBoxCell to display the value on multiple line.
        /// </summary>
        /// <param name="graphics">Defines the drawing area for the DataGridView Textbox Cell. This is useful while dealing with parital rows.</param>
        /// <param name="clipBounds">clip bounds</param>
        /// <param name="cellBounds">cell bounds</param>
        /// <param name="rowIndex">row index</param>
        /// <param name="cellState">the DataGridViewCell cell state which controls the color of the text and the cell</param>
        /// <param name="value">the value which is being displayed on TextBox Cell</param>
        /// <param name="formattedValue">the formatted value of value which is being displayed on TextBox Cell</param>
        /// <param name="errorText">the error text</param>
        /// <param name="cellStyle">the DataGridView CellStyle to change the current cell style to the default style of the specified data grid view</param>
        /// <param name="advancedBorderStyle">the DataGridViewAdvancedBorderStyle which holds the border styles of the DataGridView Textbox Cell</param>
        /// <param name="paintParts">the DataGridViewPaintParts</param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (cellStyle == null)
            {
                throw new ArgumentNullException("cellStyle");
            }
            // Selection decides both the background brush and the text color, so it is read once.
            bool selected = (cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
            using (Pen pen = new Pen(DataGridView.GridColor))
            {
                using (Brush brush = selected ? new SolidBrush(cellStyle.SelectionBackColor) : new SolidBrush(cellStyle.BackColor))
                {
                    // The full background is painted before the early return, so empty cells are
                    // still cleared.
                    graphics.FillRectangle(brush, cellBounds);
                    // Draws only the bottom grid line at Bottom - 1 so it stays inside the cell
                    // bounds; other borders are not drawn.
                    graphics.DrawLine(pen, cellBounds.Left, cellBounds.Bottom - 1, cellBounds.Right - 1, cellBounds.Bottom - 1);
                    // Non-string values, and not just null or empty ones, draw nothing but the
                    // background.
                    if (string.IsNullOrEmpty(value as string)) // If there is nothing to display or the value is an empty string return.
                    {
                        return;
                    }
                    // The string that has to be displayed on the cell.                        
                    string cellValue = value as string;
                    // The text area is the cell minus padding; padding wider than the cell gives a
                    // negative size.
                    Rectangle rectangle = new Rectangle(cellBounds.Left + cellStyle.Padding.Left, cellBounds.Top + cellStyle.Padding.Top, cellBounds.Width - (cellStyle.Padding.Left + cellStyle.Padding.Right), cellBounds.Height - (cellStyle.Padding.Top + cellStyle.Padding.Bottom));
                    // If selected , display the cell in highlight style.                    
                    TextRenderer.DrawText(graphics, cellValue, cellStyle.Font, rectangle, selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor, TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
                }
            }
        }
    }
}
