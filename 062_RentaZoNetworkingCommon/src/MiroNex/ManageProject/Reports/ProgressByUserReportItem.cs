/*
 * Progress row for one user and assignment role, adding the user name, the role and a confirmed
 * segment count to the base counts.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ProgressByUserReportItem : ReportItem
	{
		/// <summary>
		/// Marker name for a row without an assigned user. The constructor never substitutes it, so
		/// whoever builds the row must pass it as userName.
		/// </summary>
		public const string UnassignedUserName = "#unassigned#";

		[DataMember]
		public readonly string UserName;

		[DataMember]
		public readonly AssignmentRole Role;

		[DataMember]
		public readonly int ConfirmedSegCount;

		public ProgressByUserReportItem(string userName, AssignmentRole role, int confirmedSegCount, int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int percent) : base(segmentCount, sourceCharCount, sourceWordCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, percent)
		{
			UserName = userName;
			Role = role;
			ConfirmedSegCount = confirmedSegCount;
		}
	}
}
