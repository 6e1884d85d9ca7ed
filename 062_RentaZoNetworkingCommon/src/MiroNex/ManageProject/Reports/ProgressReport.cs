/*
 * Report detail for a progress report, holding the settings, an overall summary by segment status
 * and one row per user and role.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ProgressReport : ReportDetail
	{
		[DataMember]
		public readonly ReportSettings Settings;

		[DataMember]
		public readonly ProgressReportSummary Summary;

		[DataMember]
		public readonly ProgressByUserReportItem[] ProgressByUsers;

		public ProgressReport(ReportInfo info, ReportSettings settings, ProgressReportSummary summary, ProgressByUserReportItem[] progressByUsers) : base(info)
		{
			Settings = settings;
			Summary = summary;
			ProgressByUsers = progressByUsers;
		}
	}
}
