using System;
using System.Collections.Generic;
using PostTransAnalysisReportForUser = RentaZo.Project.POVReports.PostTransAnalysisReportForUser; // 214's

namespace RentaZo.Project.LogicAndData.POVReports.Legacy
{
	/// <summary>
	/// Report that aggregates report items per user
	/// </summary>
	[Serializable]
	public class PostTransAnalysisReport : ReportBase
	{
		public const string summaryReportKey = "#summary#";
		public Dictionary<string, PostTransAnalysisReportForUser> ReportItems = new Dictionary<string,PostTransAnalysisReportForUser>();

		/// <summary>
		/// Merges the parameter information into this report.
		/// </summary>
		/// <param name="other">Other report to merge</param>
		public void MergeWith(PostTransAnalysisReport other)
		{
			// A report on which no calculation was run is ignored, so it cannot set
			// IsAnyCalculationPerformed on this report.
			if(! other.IsAnyCalculationPerformed)
			{
				return;
			}
			this.IsAnyCalculationPerformed = true;
			bool containsForMostType;
			foreach(KeyValuePair<string, PostTransAnalysisReportForUser> otherItem in other.ReportItems)
			{
				containsForMostType = false;
				// Keys are matched by a linear scan. A matching per-user entry is merged in place.
				// An entry with a new key is added by reference, not copied, so it stays shared
				// with the other report.
				foreach(KeyValuePair<string, PostTransAnalysisReportForUser> thisItem in this.ReportItems)
				{
					if(otherItem.Key == thisItem.Key)
					{
						thisItem.Value.Add(otherItem.Value); // 214's name of the merge
						containsForMostType = true;
						break;
					}
				}
				if(! containsForMostType)
				{
					this.ReportItems.Add(otherItem.Key, otherItem.Value);
				}
			}
		}
	}
}
