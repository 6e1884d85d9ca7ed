/*
 * Wraps a detailed counter's details for display. The resource and initiator names pass through
 * unchanged, and the counter type becomes a localized label.
 */
using RentaZo.Common.PerformanceCounters;
using RentaZo.Common;

namespace RentaZo.Networking.Client.PerformanceCounters
{
	public class DetailedPerformanceCounterDetailsDisplayInfo : PerformanceCounterDetailsDisplayInfoBase
	{
		private readonly DetailedCounterDetails details;
		private readonly RealTimePerformanceCounterType counterType;
		public DetailedPerformanceCounterDetailsDisplayInfo(DetailedCounterDetails details, RealTimePerformanceCounterType counterType)
		{
			this.details = details;
			this.counterType = counterType;
		}

		public string CounterType
		{
			// The resource key is the fixed prefix followed by the string form of
			// details.CounterType, not the counterType field.
			get { return RentaZoResourceManager.Instance.GetString(string.Format("ServerPerformanceCounter.DetailedCounterType.{0}", details.CounterType)); }
		}

		public string ResourceName
		{
			get { return details.ResourceName; }
		}

		public string InitiatorUser
		{
			get { return details.InitiatorUser; }
		}
	}
}
