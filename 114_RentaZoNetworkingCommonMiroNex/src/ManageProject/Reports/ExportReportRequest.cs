using System.Runtime.Serialization;
using System;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Request params for exporting a report.
	/// </summary>
	[DataContract]
	public class ExportReportRequest
	{
		[DataMember]
		public Guid ReportId { get; private set; }
		/// <summary>
		/// Client-side string.
		/// </summary>
		[DataMember]
		public string ClientDateString { get; private set; }
		/// <summary>
		/// The date string is passed through untouched and is not parsed here.
		/// </summary>
		public ExportReportRequest(Guid reportId, string clientDateString)
		{
			ReportId = reportId;
			this.ClientDateString = clientDateString;
		}
	}
}
