/*
 * Immutable diagnostic record of one job; EndTime and Successful are nullable so a record can
 * leave them unset.
 */
using System;

namespace RentaZo.Common.Job
{
	public class JobDiagnosticInfo
	{
		public readonly Guid Id;
		public readonly string JobType;
		public readonly DateTime StartTime;
		public readonly DateTime? EndTime;
		public readonly bool? Successful;

		public JobDiagnosticInfo(Guid id, string jobType, DateTime startTime, DateTime? endTime, bool? successful)
		{
			Id = id;
			JobType = jobType;
			StartTime = startTime;
			EndTime = endTime;
			Successful = successful;
		}
	}
}
