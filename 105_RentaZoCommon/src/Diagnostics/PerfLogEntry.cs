using System;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Represents one line in the performance log.
	/// </summary>
	public class PerfLogEntry
	{
		/// <summary>
		/// Formatted time stamp.
		/// </summary>
		protected string timeStamp;

		/// <summary>
		/// Sets TimeStamp and EntryType props.
		/// </summary>
		/// <param name="timeStamp">Time stamp.</param>
		/// <param name="entryType">Entry type.</param>
		public PerfLogEntry(DateTime timeStamp, string entryType)
		{
			// The stamp is taken from the timeStamp argument.
			DateTime ts = timeStamp;
			string yearStr = ts.Year.ToString();
			string monthStr = ts.Month.ToString();
			if (ts.Month < 10)
				monthStr = "0" + monthStr;
			string dayStr = ts.Day.ToString();
			if (ts.Day < 10)
				dayStr = "0" + dayStr;
			string hourStr = ts.Hour.ToString();
			if (ts.Hour < 10)
				hourStr = "0" + hourStr;
			string minStr = ts.Minute.ToString();
			if (ts.Minute < 10)
				minStr = "0" + minStr;
			string secStr = ts.Second.ToString();
			if (ts.Second < 10)
				secStr = "0" + secStr;
			// Format is yyyy-MM-dd!HH:mm:ss; the "!" separates date from time so the date can be
			// cut out later.
			this.timeStamp = yearStr + "-" + monthStr + "-" + dayStr + "!" + hourStr + ":" + minStr + ":" + secStr;

			this.entryType = entryType;
		}

		/// <summary>
		/// Returns the unformatted time stamp.
		/// </summary>
		public DateTime TimeStamp
		{
			get
			{
				// Returns the date part only, at midnight, so entries on the same day compare
				// equal.
				return DateTime.Parse(timeStamp.Substring(0, timeStamp.IndexOf('!')));
			}
		}

		/// <summary>
		/// Type identifier of the log entry.
		/// </summary>
		protected string entryType;
		/// <summary>
		/// Returns the entry type.
		/// </summary>
		public string EntryType
		{
			get
			{
				return this.entryType;
			}
		}
	}
}
