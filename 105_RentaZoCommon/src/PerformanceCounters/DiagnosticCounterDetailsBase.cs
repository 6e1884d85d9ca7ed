using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.PerformanceCounters
{
	/// <summary>
	/// Base class for counter details belonging to diagnostic performance counters.
	/// </summary>
	[Serializable]
	[KnownType(typeof(TMBatchLookupDiagnosticCounterDetails))]
	[KnownType(typeof(CorpusBatchLookupDiagnosticCounterDetails))]
	public abstract class DiagnosticCounterDetailsBase : CounterDetailsBase
	{
		public DiagnosticCounterDetailsBase(string resourceName)
			: base(resourceName)
		{
		}
	}
}
