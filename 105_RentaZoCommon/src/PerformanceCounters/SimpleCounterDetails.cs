/*
 * Counter details that hold only the resource name and nothing else.
 */
using System;

namespace RentaZo.Common.PerformanceCounters
{
	[Serializable]
	public class SimpleCounterDetails : CounterDetailsBase
	{
		public SimpleCounterDetails(string resourceName)
			: base(resourceName)
		{
		}
	}
}
