using System;

namespace RentaZo.Controls.WPF.Common.DatePicker
{
	/// <summary>
	/// The date range that a resource list's "custom date" filter item uses (in no part of the first commit;
	/// written from 147's HeavyResourceControl and 158's CorpusManipulatorControl). Unset, both ends are
	/// DateTime.MinValue, which the lists show as the default text (their year below 1000).
	/// </summary>
	public class DatePickerViewModel
	{
		public DateTime DateFrom { get; set; }

		public DateTime DateTo { get; set; }
	}
}
