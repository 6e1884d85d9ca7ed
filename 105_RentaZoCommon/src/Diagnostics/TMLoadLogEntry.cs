/*
 * Holds one TMLoad entry, with the load time, TM name, loaded TM count and memory delta, for the
 * performance log.
 */
using System;

namespace RentaZo.Common.Diagnostics
{
	public class TMLoadLogEntry : PerfLogEntry
	{
		private int loadTime;
		private string tmName;
		private int loadedTMCount;
		private long memoryDelta;

		public TMLoadLogEntry(DateTime timeStamp, int loadTime, string tmName, int loadedTMCount, long memoryDelta)
			: base(timeStamp, "TMLoad")
		{
			this.loadTime = loadTime;
			this.tmName = tmName;
			this.loadedTMCount = loadedTMCount;
			this.memoryDelta = memoryDelta;
		}

		/// <summary>
		/// Fields follow timestamp and type in constructor order, tab-separated; memoryDelta is a
		/// long, so a negative change prints with its minus sign.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += loadTime.ToString() + "\t";
			result += tmName + "\t";
			result += loadedTMCount.ToString() + "\t";
			result += memoryDelta.ToString();
			return result;
		}
	}
}
