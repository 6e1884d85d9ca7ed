/*
 * Per-project lookups by Guid, returning a project directory path and performance counter info.
 */
using System;
using RentaZo.Common.PerformanceCounters;

namespace RentaZo.Networking.Common.ServerProject
{
	public interface IServerProjectManagerInternal
	{
		string GetProjectDir(Guid projectGuid);
		PerformanceCounterInfoCollection GetProjectPerformanceCounters(Guid serverProjectGuid);
	}
}
