using System;

namespace RentaZo.Common.PerformanceCounters
{
	/// <summary>
	/// Used to send back the current value of the counter back to the client.
	/// </summary>
	[Serializable]
	public class RealTimePerformanceCounterInfo
	{
		public RealTimePerformanceCounterType CounterType { get; private set; }

		/// <summary>
		/// The actual value of the counter
		/// </summary>
		public double ActualValue { get; private set; }

		public RealTimePerformanceCounterInfo(RealTimePerformanceCounterType counterType, double actualValue)
		{
			CounterType = counterType;
			ActualValue = actualValue;
		}

		/// <summary>
		/// Since there can be multiple counters per resource, we put this method here to provide that the unique id always
		/// contains the same information, no matter where it's used from.
		/// </summary>
		public static string GetUniqueId(Guid resourceId, PerformanceCounterType counterType)
		{
			return string.Format("{0}-{1}", resourceId, counterType);
		}
	}
}
