/*
 * Holds one TMLookupSeg entry and writes it as a tab-separated line with two ";"-joined list
 * columns, the required TM names and the hit counts; the hit counts end the line.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	public class TMLookupSegLogEntry : PerfLogEntry
	{
		private int responseTime;
		private string userName;
		private List<string> requiredTMs;
		private int returnedDataSize;
		/// <summary>
		/// Like requiredTMs, this list is kept by reference and enumerated in ToString, so neither
		/// may be null.
		/// </summary>
		private List<int> hitCounts;

		public TMLookupSegLogEntry(DateTime timeStamp, int responseTime, string userName, List<string> requiredTMs, int returnedDataSize, List<int> hitCounts)
			: base(timeStamp, "TMLookupSeg")
		{
			this.responseTime = responseTime;
			this.userName = userName;
			this.requiredTMs = requiredTMs;
			this.returnedDataSize = returnedDataSize;
			this.hitCounts = hitCounts;
		}

		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += responseTime.ToString() + "\t";
			result += userName + "\t";
			foreach (string name in this.requiredTMs)
				result += name + ";";
			// Trims the trailing ";"; with no TMs there is nothing to trim.
			result = (this.requiredTMs.Count > 0 ? result.Substring(0, result.Length - 1) : result) + "\t";
			result += returnedDataSize.ToString() + "\t";
			// Example: hit counts [3, 0, 1] append "3;0;1"; no tab follows, since this is the last
			// column.
			foreach (int count in hitCounts)
				result += count.ToString() + ";";
			// An empty hit-count list leaves nothing to trim.
			if (hitCounts.Count > 0)
				result = result.Substring(0, result.Length - 1);
			return result;
		}
	}
}
