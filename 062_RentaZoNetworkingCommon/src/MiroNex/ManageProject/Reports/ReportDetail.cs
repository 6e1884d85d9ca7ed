/*
 * Base class for report payloads; it stores the shared report info that every derived report
 * passes up.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReportDetail
	{
		[DataMember]
		public readonly ReportInfo Info;

		public ReportDetail(ReportInfo info)
		{
			Info = info;
		}
	}
}
