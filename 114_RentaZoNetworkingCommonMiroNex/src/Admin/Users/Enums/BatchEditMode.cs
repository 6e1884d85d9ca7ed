/*
 * Modes a batch edit applies to a value: leave unchanged, add if missing, or replace.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users.Enums
{
	[DataContract]
	public enum BatchEditMode
	{
		[EnumMember]
		LeaveUnchanged,

		[EnumMember]
		AddIfMissing,

		[EnumMember]
		Replace
	}
}
