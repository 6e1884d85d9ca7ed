/*
 * Holds one TMUnload entry, with the TM name, loaded TM count and memory delta, as a tab-separated
 * log line.
 */
using System;

namespace RentaZo.Common.Diagnostics
{
	public class TMUnloadLogEntry : PerfLogEntry
	{
		private string tmName;
		private int loadedTMCount;
		private long memoryDelta;

		public TMUnloadLogEntry(DateTime timeStamp, string tmName, int loadedTMCount, long memoryDelta)
			: base(timeStamp, "TMUnload")
		{
			this.tmName = tmName;
			this.loadedTMCount = loadedTMCount;
			this.memoryDelta = memoryDelta;
		}

		/// <summary>
		/// Unlike TMLoadLogEntry there is no time column; the TM name follows the entry type
		/// directly.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += tmName + "\t";
			result += loadedTMCount.ToString() + "\t";
			result += memoryDelta.ToString();
			return result;
		}
	}
}
