using System;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// This class represents either a DateTime, or NaN, which means 
	/// "The date on which this action took place is not known"
	/// </summary>
	public class DateOrNan
	{
		public DateTime Date;

		public DateOrNan(DateTime date)
		{
			this.Date = date;
		}

		public override string ToString()
		{
			// DateTime.MinValue stands for an unknown date and prints as "N/A".
			if (this.Date == DateTime.MinValue)
				return "N/A";
			return this.Date.Date.ToString("d");
		}

		/// <summary>
		/// Compares only the calendar date, so two times on the same day compare equal; other must
		/// not be null.
		/// </summary>
		public int CompareTo(DateOrNan other)
		{
			return this.Date.Date.CompareTo(other.Date.Date);
		}
	}
}
