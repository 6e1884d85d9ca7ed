/*
 * Holds one TMLookupBatchRemote entry with response time, user, required TMs, segment count and
 * the received and returned data sizes, written as one tab-separated line.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	public class TMLookupBatchRemoteLogEntry : PerfLogEntry
	{
		private int responseTime;
		private string userName;
		/// <summary>
		/// Stored by reference and enumerated in ToString, so the list must not be null.
		/// </summary>
		private List<string> requiredTMs;
		private int receivedSegmentCount;
		private int receivedDataSize;
		private int returnedDataSize;

		public TMLookupBatchRemoteLogEntry(DateTime timeStamp, int responseTime, string userName, List<string> requiredTMs, int receivedSegmentCount, int receivedDataSize, int returnedDataSize)
			: base(timeStamp, "TMLookupBatchRemote")
		{
			this.responseTime = responseTime;
			this.userName = userName;
			this.requiredTMs = requiredTMs;
			this.receivedSegmentCount = receivedSegmentCount;
			this.receivedDataSize = receivedDataSize;
			this.returnedDataSize = returnedDataSize;
		}

		/// <summary>
		/// Example: user "u", TMs ["A","B"], segment count 3 and sizes 10 and 20 give
		/// "...\tu\tA;B\t3\t10\t20".
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += responseTime.ToString() + "\t";
			result += userName + "\t";
			foreach (string name in this.requiredTMs)
				result += name + ";";
			// Trailing ";" removed here when the TM list is not empty.
			result = (this.requiredTMs.Count > 0 ? result.Substring(0, result.Length - 1) : result) + "\t";
			// The segment count and both sizes follow the TM column in constructor order.
			result += receivedSegmentCount.ToString() + "\t";
			result += receivedDataSize.ToString() + "\t";
			result += returnedDataSize.ToString();
			return result;
		}
	}
}
