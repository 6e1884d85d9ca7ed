/*
 * DataGridView cell and column types for DateTime values. Cells show and parse text using the
 * current culture's short date pattern followed by its short time pattern. Editing goes through
 * DateTimeEditingControl, which the grid creates from EditType. The column accepts only
 * DateTimeCell templates.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace RentaZo.Controls
{
	public class DateTimeCell : DataGridViewTextBoxCell
	{
		public DateTimeCell()
			: base()
		{
			// For example, under en-US this gives "M/d/yyyy h:mm tt"; ParseFormattedValue builds
			// the same pattern, so displayed text parses back.
			this.Style.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern
				+" "+
				CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			DateTimeEditingControl ctl = DataGridView.EditingControl as DateTimeEditingControl;

			//Set the value of the editing control to the current cell value.
			if ((base.RowIndex != -1) && (base.Value != null))
			{
				ctl.Value = (DateTime)base.Value;
			}
		}


		public override Type EditType
		{
			get
			{
				return typeof(DateTimeEditingControl);
			}
		}

		public override Type ValueType
		{
			get
			{
				return typeof(DateTime);
			}
		}

		public override object DefaultNewRowValue
		{
			get
			{
				// New rows start at the current local time.
				return DateTime.Now;
			}
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			// Uses ParseExact, so text that does not match the combined pattern exactly throws a
			// FormatException instead of being guessed.
			return DateTime.ParseExact(formattedValue.ToString(), CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern
				+ " " +	CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, Thread.CurrentThread.CurrentCulture.DateTimeFormat);
		}
	}

	public class DateTimeColumn : DataGridViewColumn
	{
		public DateTimeColumn()
			: base(new DateTimeCell())
		{

		}

		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				// Ensure that the cell used for the template is a DateTimeCell.
				if (value != null && !typeof(DateTimeCell).IsAssignableFrom(value.GetType()))
				{
					throw new InvalidCastException("Must be a DateTimeCell");
				}
				base.CellTemplate = value;
			}
		}
	}
}
