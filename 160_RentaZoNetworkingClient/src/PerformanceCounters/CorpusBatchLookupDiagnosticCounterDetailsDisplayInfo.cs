/*
 * Wraps a corpus batch lookup counter's details for display, passing the resource name through and
 * rounding the numeric values. When the project GUID is empty, the project and document properties
 * both show "n/a" instead of the details' values.
 */
using System;
using RentaZo.Common.PerformanceCounters;
using RentaZo.Common;

namespace RentaZo.Networking.Client.PerformanceCounters
{
	public class CorpusBatchLookupDiagnosticCounterDetailsDisplayInfo : PerformanceCounterDetailsDisplayInfoBase
	{
		private readonly CorpusBatchLookupDiagnosticCounterDetails details;

		public CorpusBatchLookupDiagnosticCounterDetailsDisplayInfo(CorpusBatchLookupDiagnosticCounterDetails details)
		{
			this.details = details;
		}

		public string ResourceName
		{
			get { return details.ResourceName; }
		}

		public string ProjectName
		{
			get { return (details.ProjectGuid != Guid.Empty) ? details.ProjectName : "n/a"; }
		}

		public string DocumentNameAndTargetLang
		{
			get 
			{
				// Row indexes are shown one-based, so FirstRowIndex 0 and LastRowIndex 9 appear as
				// "rows: 1 - 10".
				return (details.ProjectGuid != Guid.Empty) 
					? string.Format("{0} ({1}) [rows: {2} - {3}]",
						details.DocumentName, details.DocumentTargetLang, 
						details.FirstRowIndex + 1, details.LastRowIndex + 1) 
					: "n/a"; 
			}
		}

		public double AverageNumberOfHits
		{
			get { return Math.Round(details.AverageNumberOfHits, 1); }
		}

		public double LookupTime
		{
			// Keeps four decimals, so 0.123456 is shown as 0.1235.
			get { return Math.Round(details.LookupTime, 4); }
		}
	}
}
