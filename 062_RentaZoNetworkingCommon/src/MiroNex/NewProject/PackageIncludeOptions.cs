/*
 * Repeats the Settings.Options enum of this name member for member, so the numeric values 0 to 2
 * match.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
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
