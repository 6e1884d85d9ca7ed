/*
 * Holds one TMAddEntry performance entry and renders it as a tab-separated line of timestamp,
 * type, response time, user and TM name.
 */
using System;

namespace RentaZo.Common.Diagnostics
{
	public class TMAddEntryLogEntry : PerfLogEntry
	{
		private int responseTime;
		private string userName;
		private string tmName;

		public TMAddEntryLogEntry(DateTime timeStamp, int responseTime, string userName, string tmName)
			: base(timeStamp, "TMAddEntry")
		{
			this.responseTime = responseTime;
			this.userName = userName;
			this.tmName = tmName;
		}

		/// <summary>
		/// A null user or TM name yields an empty column, since null concatenates as an empty
		/// string.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += responseTime.ToString() + "\t";
			result += userName + "\t";
			result += tmName;
			return result;
		}
	}
}
