/*
 * Which user name is recorded; UseProjectDefault is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum UsernameBehavior
	{
		[EnumMember]
		UseProjectDefault,
		[EnumMember]
		UseNameStoredWithRow
	}
}
