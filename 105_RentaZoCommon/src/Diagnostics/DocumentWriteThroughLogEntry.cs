/*
 * Carries the figures of one document write-through performance entry and renders them as one
 * tab-separated log line. The entry type string passed to the base is the name
 * PerfLogConfigHandler.MayCreateEntry looks up in the configured EntryTypes list.
 */
using System;

namespace RentaZo.Common.Diagnostics
{
	public class DocumentWriteThroughLogEntry : PerfLogEntry
	{
		private int responseTime;
		private string userName;
		private string documentName;
		private int receivedDataSize;
		private int returnedDataSize;

		public DocumentWriteThroughLogEntry(DateTime timeStamp, int responseTime, string userName, string documentName, int receivedDataSize, int returnedDataSize)
			: base(timeStamp, "DocumentWriteThrough")
		{
			this.responseTime = responseTime;
			this.userName = userName;
			this.documentName = documentName;
			this.receivedDataSize = receivedDataSize;
			this.returnedDataSize = returnedDataSize;
		}

		/// <summary>
		/// Column order is formatted timestamp, entry type, response time, user, document, received
		/// size, returned size; a null user or document name becomes an empty column.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			result += timeStamp + "\t";
			result += entryType + "\t";
			result += responseTime.ToString() + "\t";
			result += userName + "\t";
			result += documentName + "\t";
			result += receivedDataSize.ToString() + "\t";
			result += returnedDataSize.ToString();
			return result;
		}
	}
}
