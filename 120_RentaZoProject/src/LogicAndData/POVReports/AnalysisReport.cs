/*
 * Keeps an analysis report's match counts in one ReportItem per match band, plus totals and
 * repetitions. MergeWith folds another report's counts into this one with ReportItem's + operator.
 */
using System;

namespace RentaZo.Project.LogicAndData.POVReports.Legacy
{
	[Serializable()]
	public class AnalysisReport : ReportBase
	{
		public AnalysisReportSettings Settings;
		
		public ReportItem TMAll = new ReportItem();
		public ReportItem TMNoHits = new ReportItem();
		public ReportItem TMHits50_74 = new ReportItem();
		public ReportItem TMHits75_84 = new ReportItem();
		public ReportItem TMHits85_94 = new ReportItem();
		public ReportItem TMHits95_99 = new ReportItem();
		public ReportItem TMHits100 = new ReportItem();
		public ReportItem TMHits101 = new ReportItem();
		public ReportItem TMRepetition = new ReportItem();

		public void MergeWith(AnalysisReport other)
		{
			// A report that never had a calculation adds nothing, so this report's flag and counts
			// stay as they were.
			if (!other.IsAnyCalculationPerformed)
				return;

			// Once any merged report holds data, this one counts as calculated too, even if it had
			// none of its own before.
			IsAnyCalculationPerformed = true;

			TMAll += other.TMAll;
			TMNoHits += other.TMNoHits;
			TMHits50_74 += other.TMHits50_74;
			TMHits75_84 += other.TMHits75_84;
			TMHits85_94 += other.TMHits85_94;
			TMHits95_99 += other.TMHits95_99;
			TMHits100 += other.TMHits100;
			TMHits101 += other.TMHits101;
			TMRepetition += other.TMRepetition;
		}
	}
}
