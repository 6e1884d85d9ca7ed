/*
 * Which TM an action updates; Master is 0, so DoNotUpdate is never the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum UpdateTMBehavior
	{
		[EnumMember]
		Master,
		[EnumMember]
		Working,
		[EnumMember]
		DoNotUpdate
	}
}
