using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// Permission types of new topics.
	/// </summary>
	[ DataContract ]
	public enum TopicPermissionType
	{
		/// <summary>
		/// Owner and grant only.
		/// </summary>
		[ EnumMember ]
		GrantOnly,

		/// <summary>
		/// With inherited and grant.
		/// </summary>
		[ EnumMember ]
		Inherited,

		/// <summary>
		/// Public read-only.
		/// </summary>
		[ EnumMember ]
		Public
	}
}
