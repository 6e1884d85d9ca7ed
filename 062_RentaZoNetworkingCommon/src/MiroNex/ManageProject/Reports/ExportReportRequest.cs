/*
 * Request to export one stored report, identified by its Guid, together with a date string
 * supplied by the client.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ExportReportRequest
	{
		[DataMember]
		public readonly System.Guid ReportId;

		[DataMember]
		public readonly string ClientDateString;

		public ExportReportRequest(System.Guid reportId, string clientDateString)
		{
			ReportId = reportId;
			ClientDateString = clientDateString;
		}
	}
}
