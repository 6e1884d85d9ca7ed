using System;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// One measured lookup of a TM batch lookup: the row, the TM, the hit count and the time in milliseconds.
	/// </summary>
	public class TMBatchLookupDiagnosticResult
	{
		public TMBatchLookupDiagnosticScopeItem ScopeItem { get; }
		public Guid TMGuid { get; }
		public string TMName { get; }
		public int NumberOfHits { get; }
		public long LookupTime { get; }

		public TMBatchLookupDiagnosticResult(TMBatchLookupDiagnosticScopeItem scopeItem, Guid tmGuid, string tmName, int numberOfHits, long lookupTime)
		{
			ScopeItem = scopeItem;
			TMGuid = tmGuid;
			TMName = tmName;
			NumberOfHits = numberOfHits;
			LookupTime = lookupTime;
		}
	}
}
