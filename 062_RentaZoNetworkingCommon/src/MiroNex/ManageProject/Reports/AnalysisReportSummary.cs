/*
 * Summary of an analysis report, holding one AnalysisReportItem per category named by its fields.
 * The categories are all rows, no TM hit, the TM match bands up to 101, repetitions, X-translated
 * and fragments.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class AnalysisReportSummary
	{
		[DataMember]
		public readonly AnalysisReportItem TMAll;

		[DataMember]
		public readonly AnalysisReportItem TMNoHits;

		[DataMember]
		public readonly AnalysisReportItem TMHits50_74;

		[DataMember]
		public readonly AnalysisReportItem TMHits75_84;

		[DataMember]
		public readonly AnalysisReportItem TMHits85_94;

		[DataMember]
		public readonly AnalysisReportItem TMHits95_99;

		[DataMember]
		public readonly AnalysisReportItem TMHits100;

		[DataMember]
		public readonly AnalysisReportItem TMHits101;

		[DataMember]
		public readonly AnalysisReportItem TMRepetition;

		[DataMember]
		public readonly AnalysisReportItem XTranslated;

		[DataMember]
		public readonly AnalysisReportItem Fragments;

		/// <summary>
		/// The eleven parameters share one type and map one-to-one to fields in the same order. A
		/// misplaced argument therefore compiles, and no value is checked for null.
		/// </summary>
		public AnalysisReportSummary(AnalysisReportItem tMAll, AnalysisReportItem tMNoHits, AnalysisReportItem tMHits50_74, AnalysisReportItem tMHits75_84, AnalysisReportItem tMHits85_94, AnalysisReportItem tMHits95_99, AnalysisReportItem tMHits100, AnalysisReportItem tMHits101, AnalysisReportItem tMRepetition, AnalysisReportItem xTranslated, AnalysisReportItem fragments)
		{
			TMAll = tMAll;
			TMNoHits = tMNoHits;
			TMHits50_74 = tMHits50_74;
			TMHits75_84 = tMHits75_84;
			TMHits85_94 = tMHits85_94;
			TMHits95_99 = tMHits95_99;
			TMHits100 = tMHits100;
			TMHits101 = tMHits101;
			TMRepetition = tMRepetition;
			XTranslated = xTranslated;
			Fragments = fragments;
		}
	}
}
