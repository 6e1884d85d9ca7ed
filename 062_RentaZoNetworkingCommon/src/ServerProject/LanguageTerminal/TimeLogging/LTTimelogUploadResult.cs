/*
 * Serializable upload result: a result string plus the time log entries that were rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTTimelogUploadResult
	{
		public readonly string Result;
		public readonly LTTimelogCreateError[] RejectedLogs;

		public LTTimelogUploadResult(string result, IEnumerable<LTTimelogCreateError> rejectedLogs)
		{
			this.Result = result;
			// The sequence is copied into an array here. A null sequence throws
			// ArgumentNullException, so pass an empty sequence when nothing was rejected.
			this.RejectedLogs = rejectedLogs.ToArray();
		}
	}
}
