/*
 * Report detail for a post-translation analysis report, holding the settings, an overall summary
 * and one summary per user.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class PostTransAnalysisReport : ReportDetail
	{
		[DataMember]
		public readonly ReportSettings Settings;

		[DataMember]
		public readonly PostTransAnalysisReportSummary Summary;

		/// <summary>
		/// Each entry pairs a user name with that user's summary; the array is stored as passed.
		/// </summary>
		[DataMember]
		public readonly PostTransAnalysisReportForUser[] ReportsByUsers;

		public PostTransAnalysisReport(ReportInfo info, ReportSettings settings, PostTransAnalysisReportSummary summary, PostTransAnalysisReportForUser[] reportsByUsers) : base(info)
		{
			Settings = settings;
			Summary = summary;
			ReportsByUsers = reportsByUsers;
		}
	}
}
