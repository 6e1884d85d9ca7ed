/*
 * Data contract enum of package include options: IncludeFilteredForProject at 0, IncludeEntire at
 * 1 and LinkRemote at 2.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options.Enums
{
	[DataContract]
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
