/*
 * Reports progress of a manual lookup: the number of termbases processed, starting at 0, and any
 * exception caught, starting as null.
 */
using System;

namespace RentaZo.Termbase.Common
{
	public class ManualTermbaseLookupStatus
	{
		public int ProcessedTBs { get; set; } = 0;
		public Exception Exception {get; set; } = null;
	}
}
