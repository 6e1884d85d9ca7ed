/*
 * Summary of a post-translation analysis report, holding one ReportItem per category named by its
 * fields: all rows, X-translated, auto-propagated, the match bands from 101 down, fragments and no
 * match.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class PostTransAnalysisReportSummary
	{
		[DataMember]
		public readonly ReportItem All;

		[DataMember]
		public readonly ReportItem XTranslated;

		[DataMember]
		public readonly ReportItem AutoProp;

		[DataMember]
		public readonly ReportItem Hit101;

		[DataMember]
		public readonly ReportItem Hit100;

		[DataMember]
		public readonly ReportItem Hit95_99;

		[DataMember]
		public readonly ReportItem Hit85_94;

		[DataMember]
		public readonly ReportItem Hit75_84;

		[DataMember]
		public readonly ReportItem Hit50_74;

		[DataMember]
		public readonly ReportItem Fragments;

		[DataMember]
		public readonly ReportItem NoMatch;

		/// <summary>
		/// The eleven ReportItem parameters run in a different order from AnalysisReportSummary and
		/// share one type. A misplaced argument therefore compiles unnoticed.
		/// </summary>
		public PostTransAnalysisReportSummary(ReportItem all, ReportItem xTranslated, ReportItem autoProp, ReportItem hit101, ReportItem hit100, ReportItem hit95_99, ReportItem hit85_94, ReportItem hit75_84, ReportItem hit50_74, ReportItem fragments, ReportItem noMatch)
		{
			All = all;
			XTranslated = xTranslated;
			AutoProp = autoProp;
			Hit101 = hit101;
			Hit100 = hit100;
			Hit95_99 = hit95_99;
			Hit85_94 = hit85_94;
			Hit75_84 = hit75_84;
			Hit50_74 = hit50_74;
			Fragments = fragments;
			NoMatch = noMatch;
		}
	}
}
