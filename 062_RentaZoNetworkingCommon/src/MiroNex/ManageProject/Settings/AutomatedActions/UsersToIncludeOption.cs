/*
 * Which users an action includes; AllEditing is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum UsersToIncludeOption
	{
		[EnumMember]
		AllEditing,
		[EnumMember]
		CurrentlyAssigned,
		[EnumMember]
		UserList
	}
}
