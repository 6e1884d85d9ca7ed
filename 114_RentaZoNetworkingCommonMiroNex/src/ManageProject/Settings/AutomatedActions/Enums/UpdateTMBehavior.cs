/*
 * Data contract enum choosing which TM is updated: Master by default at 0, Working, or neither.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
	[DataContract]
	public enum UpdateTMBehavior
	{
		[EnumMember]
		Master = 0,

		[EnumMember]
		Working = 1,

		[EnumMember]
		DoNotUpdate = 2,
	}
}
