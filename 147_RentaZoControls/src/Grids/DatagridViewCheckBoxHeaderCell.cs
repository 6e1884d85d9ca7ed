using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace RentaZo.Controls
{
	/// <summary>
	/// A column header with a three-state check box that checks or clears the column's check box cells at once
	/// (in no part of the first commit; written from 147's HeavyResourceControl, whose project column has one).
	/// A click sets every row's cell to the new state before the grid raises ColumnHeaderMouseClick; the owner
	/// sets the state back from its rows with SetState.
	/// </summary>
	public class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
	{

		public CheckState IsChecked { get; private set; } = CheckState.Unchecked;

		private bool enabled = true;

		/// <summary>Whether the box takes clicks (the owner checks it before acting on one); a disabled box is drawn greyed.</summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				DataGridView?.InvalidateCell(this);
			}
		}

		public void SetState(CheckState state)
		{
			IsChecked = state;
			DataGridView?.InvalidateCell(this);
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState,
			object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
			Size glyph = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedNormal);
			Point location = new Point(cellBounds.X + (cellBounds.Width - glyph.Width) / 2, cellBounds.Y + (cellBounds.Height - glyph.Height) / 2);
			CheckBoxRenderer.DrawCheckBox(graphics, location, IsChecked == CheckState.Checked ? (enabled ? CheckBoxState.CheckedNormal : CheckBoxState.CheckedDisabled)
				: IsChecked == CheckState.Indeterminate ? (enabled ? CheckBoxState.MixedNormal : CheckBoxState.MixedDisabled)
				: (enabled ? CheckBoxState.UncheckedNormal : CheckBoxState.UncheckedDisabled));
		}
	}
}
