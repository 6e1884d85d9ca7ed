/*
 * A grid text-box cell that holds DateTime values, shows and parses them with the current
 * culture's short date and short time patterns joined by a space, and edits them through
 * DateTimeEditingControl. New rows start at the current time.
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
			this.Style.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			DateTimeEditingControl control = DataGridView.EditingControl as DateTimeEditingControl;
			// The editor's value is copied only for a real row with a stored value, and that value
			// must be a DateTime for the cast to succeed.
			if (this.RowIndex != -1 && this.Value != null)
				control.Value = (DateTime)this.Value;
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
				return DateTime.Now;
			}
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			// The text must match the same pattern the constructor sets as the display format,
			// otherwise ParseExact throws a FormatException.
			return DateTime.ParseExact(formattedValue.ToString(), CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, Thread.CurrentThread.CurrentCulture.DateTimeFormat);
		}

	}
}
