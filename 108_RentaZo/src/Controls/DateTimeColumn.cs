using System;
using System.Windows.Forms;

namespace RentaZo.Controls
{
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
				// Only DateTimeCell itself, or a subclass of it, passes this check.
				if (value != null && !typeof(DateTimeCell).IsAssignableFrom(value.GetType()))
					throw new InvalidCastException("Must be a DateTimeCell");

				base.CellTemplate = value;
			}
		}
	}
}
