using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// A report that shows the changes made by the reviewer(s).
	/// </summary>
	[DataContract]
	public class ReviewerChangeReport : ReportDetail
	{
		/// <summary>
		/// Report options.
		/// </summary>
		[DataMember]
		public ReportSettings Settings { get; private set; }
		/// <summary>
		/// Report items.
		/// </summary>
		[DataMember]
		public ReviewerChangeReportItemGroup[] ReportItemGroups { get; private set; }
		/// <summary>
		/// Groups are kept in the given order, which is the order in which they are rendered.
		/// </summary>
		public ReviewerChangeReport(ReportInfo info, ReportSettings settings, ReviewerChangeReportItemGroup[] reportItemGroups) : base(info)
		{
			this.Settings = settings;
			this.ReportItemGroups = reportItemGroups;
		}
	}
}
