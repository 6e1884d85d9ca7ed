/*
 * Treats a value starting with the marker "#&@" as a group label rather than a combo choice.
 * SetValue records this in per-cell fields and bypasses base storage. GetValue then reports an
 * empty string, EditType offers no editor, and Paint draws the label text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RentaZo.Project.TranslationDocGrid
{
	/// <summary>
	/// Special rendering of single-user assignment cell with svendor/subvendor SVG.
	/// </summary>
	public class SingleUserAssignmentWithSvgCell : SingleUserAssignmentCell
	{
		/// <summary>
		/// Set by SetValue whenever a marked value arrives. EditType, GetValue and Paint all switch
		/// on it.
		/// </summary>
		private bool subvendor;

		/// <summary>
		/// The incoming text with every marker occurrence removed.
		/// </summary>
		private string groupName;

		public override Type EditType 
		{ 
			get
			{
				if(this.Value != null && subvendor)
					return null;

				return base.EditType;
			}
		}

		protected override bool SetValue(int rowIndex, object value)
		{
			if(value != null)
			{
				var curr = value.ToString();
				// For example, "#&@Team A" sets the flag and stores "Team A". Returning true
				// without calling base leaves the previously stored base value in place.
				subvendor = curr.StartsWith("#&@");
				if(subvendor)
				{
					groupName = curr.Replace("#&@", "");
					return true;
				}
			}
			else
			{
				subvendor = false;
			}

			return base.SetValue(rowIndex, value);
		}

		protected override object GetValue(int rowIndex)
		{
			// Because this is non-null, EditType's null check passes for marked cells.
			if(subvendor)
				return string.Empty;

			return base.GetValue(rowIndex);
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			#region svendor/subvendor

			if(subvendor)
			{
				if((paintParts & DataGridViewPaintParts.Border) != DataGridViewPaintParts.None)
				{
					this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
				}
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
				if (((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.None) && (cachedBrush.Color.A == 0xff) && (valBounds.Width > 0) && (valBounds.Height > 0))
				{
					graphics.FillRectangle(cachedBrush, valBounds);
				}
				cachedBrush.Dispose();
				// Padding is applied after the fill, so the padding area stays filled while the
				// text is inset.
				if (cellStyle.Padding != Padding.Empty)
				{
					valBounds.Offset(cellStyle.Padding.Left, cellStyle.Padding.Top);
					valBounds.Width -= cellStyle.Padding.Horizontal;
					valBounds.Height -= cellStyle.Padding.Vertical;
				}
                // This is the paint that we want to modify/override.
                if ((paintParts & DataGridViewPaintParts.ContentForeground) != DataGridViewPaintParts.None)
                {
                    // The label is cut with an ellipsis when too wide and centred vertically. It
                    // uses the selection fore colour while the cell is selected.
                    Rectangle bounds = new Rectangle(valBounds.Left, valBounds.Top, valBounds.Width, valBounds.Height);
                    TextRenderer.DrawText(
						graphics, 
						groupName, 
						cellStyle.Font, 
						bounds, 
						cellSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor, 
						TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                }
			}

			#endregion svendor/subvendor
			else
			{
				// The parent paint still reduces group rows to border and background.
				base.Paint (graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
			}

		}
	}
}
