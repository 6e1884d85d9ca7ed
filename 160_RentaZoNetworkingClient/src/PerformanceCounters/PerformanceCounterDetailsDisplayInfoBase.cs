/*
 * Empty abstract base class from which both display wrapper classes derive.
 */
namespace RentaZo.Networking.Client.PerformanceCounters
{
	public abstract class PerformanceCounterDetailsDisplayInfoBase
	{
		protected PerformanceCounterDetailsDisplayInfoBase()
		{
		}
	}
}
