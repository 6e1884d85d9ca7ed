/*
 * Holds one TMAddEntryBatchRemote performance entry, with response time, user, TM name and
 * received entry count, and writes it as a tab-separated log line.
 */
using System;

namespace RentaZo.Common.Diagnostics
{
	public class TMAddEntryBatchRemoteLogEntry : PerfLogEntry
	{
		private int responseTime;
		private string userName;
		private string tmName;
		private int receivedEntryCount;

		public TMAddEntryBatchRemoteLogEntry(DateTime timeStamp, int responseTime, string userName, string tmName, int receivedEntryCount)
			: base(timeStamp, "TMAddEntryBatchRemote")
		{
			this.responseTime = responseTime;
			this.userName = userName;
			this.tmName = tmName;
			this.receivedEntryCount = receivedEntryCount;
		}

		/// <summary>
		/// Columns are timestamp, entry type, response time, user, TM name and entry count; the
		/// count carries no trailing tab and ends the line.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += responseTime.ToString() + "\t";
			result += userName + "\t";
			result += tmName + "\t";
			result += receivedEntryCount.ToString();
			return result;
		}
	}
}
