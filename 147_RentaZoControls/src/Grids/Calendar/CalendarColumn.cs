using System;
using System.Windows.Forms;

namespace RentaZo.Controls.Grids.Calendar
{
	/// <summary>
	/// A grid column whose cells show a date and edit it with a date picker. Written from its
	/// callers (160's ELMConfigPage: licence assigned/expiry/returned and permission expiry
	/// columns bound to nullable local dates); in no part.
	/// </summary>
	public class CalendarColumn : DataGridViewColumn
	{
		public CalendarColumn() : base(new CalendarCell())
		{
		}

		/// <summary>The format the column's dates are shown in (a DateTime format string).</summary>
		public string DateTimeFormat
		{
			get { return DefaultCellStyle.Format; }
			set { DefaultCellStyle.Format = value; }
		}

		public override DataGridViewCell CellTemplate
		{
			get { return base.CellTemplate; }
			set
			{
				if (value != null && !(value is CalendarCell))
					throw new InvalidCastException("Must be a CalendarCell");
				base.CellTemplate = value;
			}
		}
	}

	/// <summary>A date cell of <see cref="CalendarColumn"/>.</summary>
	public class CalendarCell : DataGridViewTextBoxCell
	{
		public CalendarCell()
		{
			this.Style.Format = "d";
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			CalendarEditingControl ctl = (CalendarEditingControl)DataGridView.EditingControl;
			object value = this.Value;
			ctl.Value = value is DateTime ? (DateTime)value : DateTime.Now;
		}

		public override Type EditType
		{
			get { return typeof(CalendarEditingControl); }
		}

		public override Type ValueType
		{
			get { return typeof(DateTime?); }
		}

		public override object DefaultNewRowValue
		{
			get { return null; }
		}
	}

	/// <summary>The date picker that edits a <see cref="CalendarCell"/>.</summary>
	public class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		private bool valueChanged;

		public CalendarEditingControl()
		{
			this.Format = DateTimePickerFormat.Short;
		}

		public object EditingControlFormattedValue
		{
			get { return this.Value.ToShortDateString(); }
			set
			{
				if (value is string s && DateTime.TryParse(s, out DateTime date))
					this.Value = date;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
			this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
		}

		public int EditingControlRowIndex { get; set; }

		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{
			switch (key & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Down:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageDown:
				case Keys.PageUp:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		public DataGridView EditingControlDataGridView { get; set; }

		public bool EditingControlValueChanged
		{
			get { return valueChanged; }
			set { valueChanged = value; }
		}

		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			valueChanged = true;
			this.EditingControlDataGridView?.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
