/*
 * Holds one WorkingSet entry with the current and peak working set sizes, written as a
 * tab-separated line.
 */
using System;

namespace RentaZo.Common.Diagnostics
{
	public class WorkingSetLogEntry : PerfLogEntry
	{
		private long workingSetSize;
		private long peakWorkingSetSize;

		public WorkingSetLogEntry(DateTime timeStamp, long workingSetSize, long peakWorkingSetSize)
			: base(timeStamp, "WorkingSet")
		{
			this.workingSetSize = workingSetSize;
			this.peakWorkingSetSize = peakWorkingSetSize;
		}

		/// <summary>
		/// Sizes print as plain integers in whatever unit the caller passed; no scaling is applied.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += workingSetSize.ToString() + "\t";
			result += peakWorkingSetSize.ToString();
			return result;
		}
	}
}
