using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Enums
{
	/// <summary>
	/// All types of linguist project roles.
	/// </summary>
	[DataContract]
	public enum AssignmentRole
	{
		/// <summary>
		/// Roles are spaced by 1000, so values are not ordinal indexes.
		/// </summary>
		[EnumMember]
		Translator = 1000,
		[EnumMember]
		Reviewer1 = 2000,
		[EnumMember]
		Reviewer2 = 3000
	}
}
