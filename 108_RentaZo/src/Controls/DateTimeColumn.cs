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
				// Only DateTimeCell itself, or a base type of it, passes this check; subclasses of
				// DateTimeCell are rejected.
				if (value != null && !value.GetType().IsAssignableFrom(typeof(DateTimeCell)))
					throw new InvalidCastException("Must be a DateTimeCell");

				base.CellTemplate = value;
			}
		}
	}
}
