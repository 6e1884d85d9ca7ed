/*
 * Project category enum; all three members are marked EnumMember for serialization.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects.Enums
{
	[DataContract]

	public enum ProjectType
	{
		[EnumMember]
		Active,

		[EnumMember]
		Recycled,

		[EnumMember]
		Archived
	}
}
