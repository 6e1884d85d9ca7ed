/*
 * One user's row in a progress report: it adds a user name, an AssignmentRole and a
 * confirmed-segment count to the counts and percent inherited from ReportItem.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Progress-by-user information.
	/// </summary>
	[DataContract]
	public class ProgressByUserReportItem : ReportItem
	{
		/// <summary>
		/// Public const, so its text is compiled into calling assemblies; they must be rebuilt to
		/// see a changed value.
		/// </summary>
		public const string UnassignedUserName = "#unassigned#";
		/// <summary>
		/// Username.
		/// </summary>
		[DataMember]
		public string UserName { get; private set; }
		[DataMember]
		public AssignmentRole Role { get; private set; }
		[DataMember]
		public int ConfirmedSegCount { get; private set; }
		/// <summary>
		/// The last seven arguments go to ReportItem unchanged and in order, so segmentCount here
		/// becomes SegmentCount on the base and percent becomes Percent.
		/// </summary>
		public ProgressByUserReportItem(string userName, AssignmentRole role, int confirmedSegCount, int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int percent) : base(segmentCount, sourceCharCount, sourceWordCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, percent)
		{
			this.UserName = userName;
			this.Role = role;
			this.ConfirmedSegCount = confirmedSegCount;
		}
	}
}
