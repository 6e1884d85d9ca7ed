/*
 * Base for report contracts, holding the ReportInfo that derived reports such as ProgressReport
 * pass up through base(info).
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// General report practice.
	/// </summary>
	[DataContract]
	public class ReportDetail
	{
		[DataMember]
		public ReportInfo Info { get; private set; }
		public ReportDetail(ReportInfo info)
		{
			this.Info = info;
		}
	}
}
