/*
 * Named group of reviewer change rows; a ReviewerChangeReport holds an array of these.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReviewerChangeReportItemGroup
	{
		[DataMember]
		public readonly string GroupName;

		[DataMember]
		public readonly ReviewerChangeReportItem[] ReportItems;

		public ReviewerChangeReportItemGroup(string groupName, ReviewerChangeReportItem[] reportItems)
		{
			GroupName = groupName;
			ReportItems = reportItems;
		}
	}
}
