using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// The supported topic statuses.
	/// </summary>
	[ DataContract ]
	public enum TopicStatus
	{
		/// <summary>
		/// The topic status is open.
		/// </summary>
		[ EnumMember ]
		Open,

		/// <summary>
		/// The topic status is resolved.
		/// </summary>
		[ EnumMember ]
		Resolved,

		/// <summary>
		/// The topic status is closed.
		/// </summary>
		[ EnumMember ]
		Closed
	}
}
