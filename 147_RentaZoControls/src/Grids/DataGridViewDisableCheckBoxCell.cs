using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace RentaZo.Controls
{
	/// <summary>
	/// A check box cell that can be disabled (held by no part; written from its callers, DataGridViewDisableCheckBoxColumn
	/// and the lists that disable single check boxes): a disabled cell is drawn greyed out and does not toggle.
	/// </summary>
	public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
	{
		public bool Enabled { get; set; } = true;

		public override object Clone()
		{
			DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell)base.Clone();
			cell.Enabled = Enabled;
			return cell;
		}

		protected override void OnContentClick(DataGridViewCellEventArgs e)
		{
			if (Enabled)
				base.OnContentClick(e);
		}

		protected override void OnKeyUp(KeyEventArgs e, int rowIndex)
		{
			if (Enabled)
				base.OnKeyUp(e, rowIndex);
		}

		protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
		{
			if (Enabled)
				base.OnMouseUp(e);
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState,
			object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			if (Enabled)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
				paintParts & ~DataGridViewPaintParts.ContentForeground);
			bool isChecked = value is bool b ? b : value is CheckState s && s == CheckState.Checked;
			Size size = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedDisabled);
			Point location = new Point(cellBounds.X + (cellBounds.Width - size.Width) / 2, cellBounds.Y + (cellBounds.Height - size.Height) / 2);
			CheckBoxRenderer.DrawCheckBox(graphics, location, isChecked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled);
		}
	}
}
