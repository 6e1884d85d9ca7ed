/*
 * Same names and values as the project settings PackageIncludeOptions, so casting between the two
 * keeps each member's meaning.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject.Enums
{
	public enum PackageIncludeOptions
	{
		[EnumMember]
		IncludeFilteredForProject = 0,
		[EnumMember]
		IncludeEntire = 1,
		[EnumMember]
		LinkRemote = 2
	}
}
