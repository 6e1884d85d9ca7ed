/*
 * Holds client jobs and reports true as soon as any job's status shows execution unfinished.
 */
#nullable enable
using System.Collections.Generic;

namespace RentaZo.Controls.Job
{
	public class ClientJobInfoList : List<ClientJobInfo>
	{
		public bool HasCurrentlyExecutingJob()
		{
			foreach (var jobInfo in this)
				if (!jobInfo.JobInfo!.IsExecutionFinished)
					return true;
			return false;
		}
	}
}
