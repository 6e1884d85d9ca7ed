/*
 * Holds one TMLookupBatchInternal entry and writes it as a line whose TM column joins the names
 * with ";".
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	public class TMLookupBatchInternalLogEntry : PerfLogEntry
	{
		private int responseTime;
		/// <summary>
		/// The list is kept by reference, so later changes by the caller show up in ToString.
		/// </summary>
		private List<string> requiredTMs;
		private int receivedSegmentCount;

		public TMLookupBatchInternalLogEntry(DateTime timeStamp, int responseTime, List<string> requiredTMs, int receivedSegmentCount)
			: base(timeStamp, "TMLookupBatchInternal")
		{
			this.responseTime = responseTime;
			this.requiredTMs = requiredTMs;
			this.receivedSegmentCount = receivedSegmentCount;
		}

		/// <summary>
		/// Example: TMs ["A","B"] and count 5 end the line with "\tA;B\t5"; an empty list leaves an
		/// empty column between the two tabs.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += responseTime.ToString() + "\t";
			foreach (string name in this.requiredTMs)
				result += name + ";";
			// The trailing separator is removed only when a TM name was written.
			if (this.requiredTMs.Count > 0)
				result = result.Substring(0, result.Length - 1);
			result += "\t";
			result += receivedSegmentCount.ToString();
			return result;
		}
	}
}
