using System;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// One measured batch of a corpus lookup: the first and last rows it served, the corpus, and the
	/// average hit count and time (milliseconds) per segment.
	/// </summary>
	public class CorpusBatchLookupDiagnosticResult
	{
		public CorpusBatchLookupDiagnosticScopeItem FirstScopeItem { get; }
		public CorpusBatchLookupDiagnosticScopeItem LastScopeItem { get; }
		public Guid CorpusGuid { get; }
		public string CorpusName { get; }
		public double AverageNumberOfHits { get; }
		public double LookupTime { get; }

		public CorpusBatchLookupDiagnosticResult(CorpusBatchLookupDiagnosticScopeItem firstScopeItem, CorpusBatchLookupDiagnosticScopeItem lastScopeItem,
			Guid corpusGuid, string corpusName, double averageNumberOfHits, double lookupTime)
		{
			FirstScopeItem = firstScopeItem;
			LastScopeItem = lastScopeItem;
			CorpusGuid = corpusGuid;
			CorpusName = corpusName;
			AverageNumberOfHits = averageNumberOfHits;
			LookupTime = lookupTime;
		}
	}
}
