/*
 * Job result that returns an array of real-time performance counter values, each with optional
 * details, to the caller.
 */
using System;

using RentaZo.Common.Job;

namespace RentaZo.Common.PerformanceCounters
{
	[Serializable]
	[JobResultType]
	public class GetRealTimePerformanceCounterValuesJobResult
	{
		public RealTimePerformanceCounterDetailedInfo[] CounterInfo { get; private set; }

		public GetRealTimePerformanceCounterValuesJobResult(RealTimePerformanceCounterDetailedInfo[] counterInfo)
		{
			CounterInfo = counterInfo;
		}
	}
}
