using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.PerformanceCounters
{
	/// <summary>
	/// The not-too-detailed counter type containing the username of the user polluting the server:-)
	/// </summary>
	[Serializable]
	public class DetailedCounterDetails : CounterDetailsBase
	{
		[DataMember]
		public string CounterType { get; private set; }

		[DataMember]
		public string InitiatorUser { get; private set; }

		public DetailedCounterDetails(string counterType, string resourceName, string initiatorUser)
			: base(resourceName)
		{
			CounterType = counterType;
			InitiatorUser = initiatorUser;
		}
	}
}
