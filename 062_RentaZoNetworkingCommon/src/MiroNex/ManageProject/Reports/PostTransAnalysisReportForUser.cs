/*
 * Pairs one user name with the post-translation analysis summary for that user; the report holds
 * these in ReportsByUsers.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class PostTransAnalysisReportForUser
	{
		[DataMember]
		public readonly PostTransAnalysisReportSummary Summary;

		[DataMember]
		public readonly string User;

		public PostTransAnalysisReportForUser(PostTransAnalysisReportSummary summary, string user)
		{
			Summary = summary;
			User = user;
		}
	}
}
