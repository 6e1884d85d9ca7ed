using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common.Enums
{
	/// <summary>
	/// User or group
	/// </summary>
	[DataContract]
	public enum UserOrGroup
	{
		/// <summary>
		/// Serialized by name. User is 0 and is the default value.
		/// </summary>
		[EnumMember]
		User,

		[EnumMember]
		Group
	}
}
