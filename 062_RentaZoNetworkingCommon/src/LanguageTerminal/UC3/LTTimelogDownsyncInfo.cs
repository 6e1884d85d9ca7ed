/*
 * Serializable bundle of a sync time, a list of timelog entries and an error message, all set by
 * the constructor and writable afterwards.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class LTTimelogDownsyncInfo
	{
		public DateTime CurrentSyncTime;
		public List<LTTimelogListInfo> Timelogs;
		public string ErrorMessage;

		public LTTimelogDownsyncInfo(DateTime currentSyncTime, List<LTTimelogListInfo> timelogs, string errorMessage)
		{
			CurrentSyncTime = currentSyncTime;
			Timelogs = timelogs;
			ErrorMessage = errorMessage;
		}
	}
}
