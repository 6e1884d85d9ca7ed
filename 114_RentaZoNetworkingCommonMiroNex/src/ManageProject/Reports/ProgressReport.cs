using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Progress report of entire project.
	/// </summary>
	[DataContract]
	public class ProgressReport : ReportDetail
	{
		/// <summary>
		/// Report options.
		/// </summary>
		[DataMember]
		public ReportSettings Settings { get; private set; }
		/// <summary>
		/// Report summary.
		/// </summary>
		[DataMember]
		public ProgressReportSummary Summary { get; private set; }
		/// <summary>
		/// Data by username/project role.
		/// </summary>
		[DataMember]
		public ProgressByUserReportItem[] ProgressByUsers { get; private set; }
		/// <summary>
		/// Settings, summary and per-user rows are stored as given, with no null or empty check.
		/// </summary>
		public ProgressReport(ReportInfo info, ReportSettings settings, ProgressReportSummary summary, ProgressByUserReportItem[] progressByUsers) : base(info)
		{
			this.Settings = settings;
			this.Summary = summary;
			this.ProgressByUsers = progressByUsers;
		}
	}
}
