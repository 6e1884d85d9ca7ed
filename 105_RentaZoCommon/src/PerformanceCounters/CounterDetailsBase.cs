using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.PerformanceCounters
{
	/// <summary>
	/// Base class for performance counter details. In case of "detailed" or "diagnostic" performance counters, this
	/// class contains additional data about the current value. E.g. "detailed" TM performance counters may contain
	/// the username of the user initiating the translation memory entry add operation; "diagnostic" batch TM counters
	/// may contain the bilingual segment as source and target.
	/// The derived concrete types belonging to the different types of performance counters will contain the actual
	/// detail data.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SimpleCounterDetails))]
	[KnownType(typeof(DetailedCounterDetails))]
	[KnownType(typeof(DiagnosticCounterDetailsBase))]
	public abstract class CounterDetailsBase
	{
		/// <summary>
		/// The name of the resource to which the current value of the counter belongs.
		/// </summary>
		[DataMember]
		public string ResourceName { get; private set; }

		public CounterDetailsBase(string resourceName)
		{
			ResourceName = resourceName;
		}
	}
}
