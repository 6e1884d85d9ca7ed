using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Complete post-translation analysis report on project level.
	/// </summary>
	[DataContract]
	public class PostTransAnalysisReport : ReportDetail
	{
		/// <summary>
		/// Report creation options.
		/// </summary>
		[DataMember]
		public ReportSettings Settings { get; private set; }
		/// <summary>
		/// Report summary.
		/// </summary>
		[DataMember]
		public PostTransAnalysisReportSummary Summary { get; private set; }
		/// <summary>
		/// Usernames versus item is created.
		/// </summary>
		[DataMember]
		public PostTransAnalysisReportForUser[] ReportsByUsers { get; private set; }
		/// <summary>
		/// Settings, summary and per-user array are stored as given; an empty or null user array is
		/// not replaced.
		/// </summary>
		public PostTransAnalysisReport(ReportInfo info, ReportSettings settings, PostTransAnalysisReportSummary summary, PostTransAnalysisReportForUser[] reportsByUsers) : base(info)
		{
			this.Settings = settings;
			this.Summary = summary;
			this.ReportsByUsers = reportsByUsers;
		}
	}
}
