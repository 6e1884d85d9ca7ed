/*
 * Online task list for the client, with a flag for incomplete package tasks and a count of hidden
 * missed-deadline tasks.
 */
using System;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class WebTransOnlineTasksClientData
	{
		public OnlineTaskInfo[] OnlineTaskInfos;
		public bool HasIncompletePackageTasks;
		public int HiddenMissedDeadlineTaskCount;
	}
}
