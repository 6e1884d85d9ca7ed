/*
 * Serializable forum kinds; Generic is 0, so it is the value an unset ForumType holds.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	/// <summary>
	/// Discussion forum types.
	/// </summary>
	[DataContract]
	public enum ForumType
	{
		[EnumMember]
		Generic		= 0,
		[EnumMember]
		Projects	= 1,
		[EnumMember]
		TermBases	= 2,
	}

}
