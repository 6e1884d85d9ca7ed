/*
 * Change tracking setting for a template; Off is 0 and the default, and AlwaysOn is 3.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public enum ChangeTrackingState
	{
		[EnumMember]
		Off,
		[EnumMember]
		On,
		[EnumMember]
		AlwaysOff,
		[EnumMember]
		AlwaysOn,
	}
}
