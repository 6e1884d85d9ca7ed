/*
 * Serializable log query: optional date bounds and an event filter.
 */
using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class GetLogRequest
	{
		public DateTime? FilterDateFrom;
		public DateTime? FilterDateUntil;
		public CALLogEvents[] FilterEvents;
	}
}
