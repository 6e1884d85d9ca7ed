/*
 * Report detail for reviewer changes, holding the settings and the named groups of per-editor
 * change rows.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReviewerChangeReport : ReportDetail
	{
		[DataMember]
		public readonly ReportSettings Settings;

		[DataMember]
		public readonly ReviewerChangeReportItemGroup[] ReportItemGroups;

		public ReviewerChangeReport(ReportInfo info, ReportSettings settings, ReviewerChangeReportItemGroup[] reportItemGroups) : base(info)
		{
			Settings = settings;
			ReportItemGroups = reportItemGroups;
		}
	}
}
