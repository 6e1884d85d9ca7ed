using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// A group of reviewer change report items for rendering a report on the groups.
	/// </summary>
	[DataContract]
	public class ReviewerChangeReportItemGroup
	{
		/// <summary>
		/// Group name.
		/// </summary>
		[DataMember]
		public string GroupName { get; private set; }
		/// <summary>
		/// Report items in the group.
		/// </summary>
		[DataMember]
		public ReviewerChangeReportItem[] ReportItems { get; private set; }
		/// <summary>
		/// The item array is stored by reference as given, and may be empty.
		/// </summary>
		public ReviewerChangeReportItemGroup(string groupName, ReviewerChangeReportItem[] reportItems)
		{
			this.GroupName = groupName;
			this.ReportItems = reportItems;
		}
	}
}
