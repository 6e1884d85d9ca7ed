/*
 * Report detail for an analysis report, adding its analysis settings and summary to the report
 * info that the base class stores.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class AnalysisReport : ReportDetail
	{
		[DataMember]
		public readonly AnalysisReportSettings Settings;

		[DataMember]
		public readonly AnalysisReportSummary Summary;

		public AnalysisReport(ReportInfo info, AnalysisReportSettings settings, AnalysisReportSummary summary) : base(info)
		{
			Settings = settings;
			Summary = summary;
		}
	}
}
