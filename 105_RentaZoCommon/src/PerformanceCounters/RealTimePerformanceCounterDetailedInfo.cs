using System;
using System.Collections.Generic;

namespace RentaZo.Common.PerformanceCounters
{
	/// <summary>
	/// Used to send back the current value of the counter back to the client, together with the optional details.
	/// </summary>
	[Serializable]
	public class RealTimePerformanceCounterDetailedInfo : RealTimePerformanceCounterInfo
	{
		public List<CounterDetailsBase> CounterDetails { get; private set; }

		public RealTimePerformanceCounterDetailedInfo(
			RealTimePerformanceCounterType counterType,
			double actualValue,
			List<CounterDetailsBase> counterDetails = null)
			: base(counterType, actualValue)
		{
			CounterDetails = counterDetails;
		}
	}
}
