using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Project-user-specific report for post-translation analysis report on project level.
	/// </summary>
	[DataContract]
	public class PostTransAnalysisReportForUser
	{
		/// <summary>
		/// Report summary.
		/// </summary>
		[DataMember]
		public PostTransAnalysisReportSummary Summary { get; private set; }
		/// <summary>
		/// Username.
		/// </summary>
		[DataMember]
		public string User { get; private set; }
		/// <summary>
		/// Pairs one user with that user's own summary; the user name is not checked for null or
		/// empty.
		/// </summary>
		public PostTransAnalysisReportForUser(PostTransAnalysisReportSummary summary, string user)
		{
			this.Summary = summary;
			this.User = user;
		}
	}
}
