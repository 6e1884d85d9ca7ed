/*
 * Adds a second special value to the multiple-assignment cell: text starting with "#&@" is kept
 * only as a group name shown as plain text, with no combo box editor and no "..." button. SetValue
 * sets the subvendor flag and groupName, and GetValue, EditType and Paint read that flag. For
 * every other value the cell behaves as its base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project.TranslationDocGrid
{
    public class MultipleUserAssignmentWithSvgCell : MultipleUserAssignmentCell
    {
        /// <summary>
        /// Set on every SetValue call with a non-null value and cleared on null; it decides which
        /// path the overridden members take.
        /// </summary>
        private bool subvendor;
        /// <summary>
        /// Meaningful only while subvendor is true; other values leave it unchanged.
        /// </summary>
        private string groupName;

        public override Type EditType
        {
            get
            {
                // In subvendor mode GetValue returns the empty string, which is non-null, so no
                // editor is offered.
                if (this.Value != null && this.subvendor)
                    return null;
                return base.EditType;
            }
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            if (value != null)
            {
                string valueStr = value.ToString();
                this.subvendor = valueStr.StartsWith("#&@");
                if (this.subvendor)
                {
                    // Replace removes every occurrence of the marker, not only the prefix:
                    // "#&@A#&@B" gives "AB".
                    this.groupName = valueStr.Replace("#&@", "");
                    // Returns true without calling base.SetValue, so the base cell's stored value
                    // stays as it was.
                    return true;
                }
            }
            else
            {
                this.subvendor = false;
            }
            // Ordinary values and null go to the base storage.
            return base.SetValue(rowIndex, value);
        }

        protected override object GetValue(int rowIndex)
        {
            if (this.subvendor == false)
            {
                return base.GetValue(rowIndex);
            }
            // A subvendor cell reports an empty string as its value, so anything reading Value
            // sees "" rather than the group name.
            return string.Empty;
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
            // Subvendor values skip the base Paint entirely, so no button is drawn.
            if (subvendor)
            {
                if ((paintParts & DataGridViewPaintParts.Border) != DataGridViewPaintParts.None)
                    this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

                Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
                Rectangle rectangle2 = cellBounds;
                rectangle2.Offset(borderWidths.X, borderWidths.Y);
                rectangle2.Width -= borderWidths.Right;
                rectangle2.Height -= borderWidths.Bottom;

                bool cellSelected = (elementState & DataGridViewElementStates.Selected) != 0;

                //  If the cell needs to draw the background, it constructs a SolidBrush using the background color it should paint
                SolidBrush cellBackground;
                if ((paintParts & DataGridViewPaintParts.SelectionBackground) != DataGridViewPaintParts.None && cellSelected)
                    cellBackground = new SolidBrush(cellStyle.SelectionBackColor);
                else
                    cellBackground = new SolidBrush(cellStyle.BackColor);

                if ((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.None && cellBackground.Color.A == 255 && rectangle2.Width > 0 && rectangle2.Height > 0)
                    graphics.FillRectangle(cellBackground, rectangle2);
                cellBackground.Dispose();

                //  If the cell needs to paint the contents,
                //  it adjusts the bounds for the content area by the 
                //  DataGridViewCellStyleInheritanceCollection.Padding
                if (cellStyle.Padding != Padding.Empty)
                {
                    Padding padding = cellStyle.Padding;
                    rectangle2.Offset(padding.Left, cellStyle.Padding.Top);
                    rectangle2.Width -= cellStyle.Padding.Horizontal;
                    rectangle2.Height -= cellStyle.Padding.Vertical;
                }

                if ((paintParts & DataGridViewPaintParts.ContentForeground) != DataGridViewPaintParts.None)
                {
                    // The group name uses the whole padded width, since no button area is
                    // reserved.
                    Rectangle textArea = new Rectangle(rectangle2.Left, rectangle2.Top, rectangle2.Width, rectangle2.Height);
                    TextRenderer.DrawText(graphics, this.groupName, cellStyle.Font, textArea,
                        cellSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                }
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value,
                 formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }
    }
}
