using System;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// The date and time picker that edits a DateTimeCell of a grid.
	/// </summary>
	public class DateTimeEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		public DateTimeEditingControl()
		{
			Format = DateTimePickerFormat.Custom;
			CustomFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
		}

		public DataGridView EditingControlDataGridView { get; set; }
		public int EditingControlRowIndex { get; set; }
		public bool EditingControlValueChanged { get; set; }
		public Cursor EditingPanelCursor => base.Cursor;
		public bool RepositionEditingControlOnValueChange => false;

		public object EditingControlFormattedValue
		{
			get => Value.ToString(CustomFormat);
			set { if (value is string s) Value = DateTime.Parse(s); }
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) => EditingControlFormattedValue;

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			Font = dataGridViewCellStyle.Font;
			CalendarForeColor = dataGridViewCellStyle.ForeColor;
			CalendarMonthBackground = dataGridViewCellStyle.BackColor;
		}

		// The picker keeps the keys it moves between its fields with; the grid gets the others.
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left: case Keys.Up: case Keys.Down: case Keys.Right:
				case Keys.Home: case Keys.End: case Keys.PageDown: case Keys.PageUp:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			// Tells the grid that the cell changed, so it commits the new value.
			EditingControlValueChanged = true;
			EditingControlDataGridView?.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
