/*
 * How package content is included; IncludeFilteredForProject is 0, IncludeEntire 1 and LinkRemote
 * 2.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public enum PackageIncludeOptions
	{
		[EnumMember]
		IncludeFilteredForProject,
		[EnumMember]
		IncludeEntire,
		[EnumMember]
		LinkRemote
	}
}
