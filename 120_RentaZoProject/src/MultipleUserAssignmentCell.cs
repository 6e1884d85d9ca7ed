/*
 * Extends the combo box cell for assignment columns so that a value equal to the localized
 * MultipleUserAssignment.UserName text becomes a read-only cell showing that text with a small
 * "..." push button on its right. Paint draws that button and records its rectangle in
 * buttonBounds. OnMouseMove uses that rectangle to track hover and repaint, and OnMouseClick hands
 * clicks inside it to the owning TranslationDocDataGridView. Group rows get only border and
 * background, and every other value uses the standard combo box drawing and formatting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    public class MultipleUserAssignmentCell : DataGridViewComboBoxCell
    {
        /// <summary>
        /// Grid-client rectangle of the drawn button, set by Paint and read by the mouse handlers;
        /// empty means there is no button to hit.
        /// </summary>
        private Rectangle buttonBounds = Rectangle.Empty;
        /// <summary>
        /// True while the pointer is over the button, which Paint turns into the hot or pressed
        /// look.
        /// </summary>
        private bool mouseInButtonBounds;

        public override Type EditType
        {
            get
            {
                // A null EditType keeps the grid from opening a combo box editor on the marker
                // value; the value must equal the resource string exactly, with case significant.
                if (this.Value != null && this.Value.ToString().Equals(RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName")))
                    return null;
                return base.EditType;
            }
        }

        protected override void Paint(Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates elementState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Requires the rows to be TranslationDocDataGridViewRow; for any other row type the
            // cast gives null and the IsGroupRow read throws.
            TranslationDocDataGridViewRow groupRow = this.DataGridView.Rows[rowIndex] as TranslationDocDataGridViewRow;

            bool cellSelected;
            SolidBrush cellBackground;
            if (groupRow.IsGroupRow == true)
            {
                // Group rows get border and background only, with no text or button, so the cell
                // looks empty on them.
                if ((paintParts & DataGridViewPaintParts.Border) != DataGridViewPaintParts.None)
                    this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

                Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
                Rectangle rectangle2 = cellBounds;
                rectangle2.Offset(borderWidths.X, borderWidths.Y);
                rectangle2.Width -= borderWidths.Right;
                rectangle2.Height -= borderWidths.Bottom;

                cellSelected = (elementState & DataGridViewElementStates.Selected) != 0;
                if ((paintParts & DataGridViewPaintParts.SelectionBackground) != DataGridViewPaintParts.None && cellSelected)
                {
                    cellBackground = new SolidBrush(cellStyle.SelectionBackColor);
                }
                else
                {
                    cellBackground = new SolidBrush(cellStyle.BackColor);
                }
                if ((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.None)
                {
                    // Only fully opaque colours are filled; a translucent back colour leaves the
                    // area unpainted.
                    if (cellBackground.Color.A == 255 && rectangle2.Width > 0 && rectangle2.Height > 0)
                        graphics.FillRectangle(cellBackground, rectangle2);
                }
                cellBackground.Dispose();
                if (cellStyle.Padding != Padding.Empty)
                {
                    Padding padding = cellStyle.Padding;
                    rectangle2.Offset(padding.Left, cellStyle.Padding.Top);
                    rectangle2.Width -= cellStyle.Padding.Horizontal;
                    rectangle2.Height -= cellStyle.Padding.Vertical;
                }
            }

            else if (this.Value != null && this.Value.ToString().Equals(RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName")))
            {
                // For the marker value, the standard border, selection-aware background and
                // padding steps are repeated by hand so the text and button can replace the combo
                // box look.
                if ((paintParts & DataGridViewPaintParts.Border) != DataGridViewPaintParts.None)
                    this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

                Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
                Rectangle rectangle = cellBounds;
                rectangle.Offset(borderWidths.X, borderWidths.Y);
                rectangle.Width -= borderWidths.Right;
                rectangle.Height -= borderWidths.Bottom;

                cellSelected = (elementState & DataGridViewElementStates.Selected) != 0;
                if ((paintParts & DataGridViewPaintParts.SelectionBackground) != DataGridViewPaintParts.None && cellSelected)
                {
                    cellBackground = new SolidBrush(cellStyle.SelectionBackColor);
                }
                else
                {
                    cellBackground = new SolidBrush(cellStyle.BackColor);
                }
                if ((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.None)
                {
                    if (cellBackground.Color.A == 255 && rectangle.Width > 0 && rectangle.Height > 0)
                        graphics.FillRectangle(cellBackground, rectangle);
                }
                cellBackground.Dispose();
                if (cellStyle.Padding != Padding.Empty)
                {
                    Padding padding = cellStyle.Padding;
                    rectangle.Offset(padding.Left, cellStyle.Padding.Top);
                    rectangle.Width -= cellStyle.Padding.Horizontal;
                    rectangle.Height -= cellStyle.Padding.Vertical;
                }

                // value is the raw cell value, not the formatted one, which GetFormattedValue
                // blanks for this marker.
                string text = value as string;
                if (text != null && rectangle.Width > 0 && rectangle.Height > 0 && (paintParts & DataGridViewPaintParts.ContentForeground) != DataGridViewPaintParts.None)
                {
                    // The text stops cellBounds.Height + 2 pixels short of the padded right edge,
                    // leaving room for the button; in a 22-pixel-high cell that is 24 pixels.
                    Rectangle rectangle1 = new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width - cellBounds.Height - 2, rectangle.Height);
                    TextRenderer.DrawText(graphics, text, cellStyle.Font, rectangle1, cellSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                    // The button is a square of height minus 2, inset by one pixel: for a cell at
                    // x 100 with width 120 and height 22, its left edge is 220 - 22 + 1 = 199 and
                    // its width 20, ending one pixel inside the right edge.
                    buttonBounds = new Rectangle(cellBounds.Right - cellBounds.Height + 1, cellBounds.Top + 1, cellBounds.Height - 2, cellBounds.Height - 2);
                    // Pressed needs both hover and the left mouse button held at paint time; hover
                    // alone gives Hot.
                    var buttonState = mouseInButtonBounds ? (Control.MouseButtons & MouseButtons.Left) != MouseButtons.None ? PushButtonState.Pressed : PushButtonState.Hot : PushButtonState.Normal;
                    ButtonRenderer.DrawButton(graphics, buttonBounds, "...", SystemFonts.DefaultFont, false, buttonState);
                }
            }
            else
            {
                // Clearing the rectangle stops a stale button area from reacting to clicks once
                // the value changes away from the marker.
                buttonBounds = Rectangle.Empty;
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value,
                formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseClick(e);

            // The pointer position is taken from Control.MousePosition and converted to
            // grid-client coordinates, the same space as the cellBounds used to place the button,
            // rather than from the cell-relative location in e.
            if (this.buttonBounds.Contains(this.DataGridView.PointToClient(Control.MousePosition)))
            {
                // Requires the owning grid to be a TranslationDocDataGridView; any other grid
                // gives null and the call throws.
                TranslationDocDataGridView tdgv = this.DataGridView as TranslationDocDataGridView;
                tdgv.HandleAssignmentDetailsButtonClick();
            }
        }

        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseMove(e);

            bool inButtonBounds = this.buttonBounds.Contains(this.DataGridView.PointToClient(System.Windows.Forms.Control.MousePosition));
            // Repaints only when the pointer crosses the button edge, not on every move.
            if (this.mouseInButtonBounds != inButtonBounds)
            {
                this.mouseInButtonBounds = inButtonBounds;

                //  refresh cell contents if necessary
                this.DataGridView.InvalidateCell(this.ColumnIndex, this.RowIndex);
            }
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            base.OnMouseLeave(rowIndex);
            // Leaving the cell clears hover, so the next paint draws the button as Normal.
            this.mouseInButtonBounds = false;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            // Null and the marker value both format as an empty string; other values use the combo
            // box's normal formatting.
            if (value != null && !value.ToString().Equals(RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName")))
            {
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
