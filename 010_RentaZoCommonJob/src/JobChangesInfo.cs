/*
 * Serializable pair of arrays: the IDs of changed jobs and their JobInfo objects.
 */
using System;

namespace RentaZo.Common.Job
{
	[Serializable]
	public class JobChangesInfo
	{
		public Guid[] IdsOfJobsChanged { get; set; }
		public JobInfo[] JobsChanged { get; set; }

		public JobChangesInfo()
		{
			
		}
	}
}
