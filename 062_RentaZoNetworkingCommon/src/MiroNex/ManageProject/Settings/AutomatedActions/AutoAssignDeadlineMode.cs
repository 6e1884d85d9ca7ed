using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	/// <summary>
	/// The due date mode to use for auto-assignment.
	/// </summary>
	[DataContract]
	public enum AutoAssignDeadlineMode
	{
		/// <summary>
		///		Set the due date to a constant time.
		/// </summary>
		[EnumMember] Fixed,

		/// <summary>
		/// Set the due date to an amount (in hours) of business hours in the future.
		/// </summary>
		[EnumMember] WorkingHoursFromNow,

		/// <summary>
		/// Set the due date to a certain time of the Nth day from a fixed point in time.
		/// </summary>
		[EnumMember] StartOfBusinessWeekdays,

		/// <summary>
		/// Set the due date to a certain time of the Nth week from a fixed point in time.
		/// </summary>
		[EnumMember] StartOfBusinessWeeks,

		/// <summary>
		/// Set the due date a certain number of business days in the future.
		/// </summary>
		[EnumMember] DailyCapacity
	}
}
