/*
 * Unit for a deadline: Hours (0, the default) or Days (1).
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public enum PutUpForFirstAcceptSettingsDeadlineMode
	{
		[EnumMember]
		Hours, 
		[EnumMember]
		Days
	}
}
