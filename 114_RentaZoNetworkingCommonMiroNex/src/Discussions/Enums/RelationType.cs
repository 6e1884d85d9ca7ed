/*
 * Serialized relation categories numbered 0 through 6 in declaration order; Project, at 0, is what
 * an unset field holds.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	/// <summary>
	/// Topic relation types
	/// </summary>
	[DataContract]
	public enum RelationType
	{
		[EnumMember]
		Project		= 0,
		[EnumMember]
		Document	= 1,
		[EnumMember]
		Row			= 2,
		[EnumMember]
		TermBase	= 3,
		[EnumMember]
		Entry		= 4,
		[EnumMember]
		Term		= 5,
		[EnumMember]
		LQA			= 6,
	}

}
