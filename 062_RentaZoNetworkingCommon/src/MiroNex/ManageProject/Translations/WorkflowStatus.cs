/*
 * Document workflow status with explicit values spaced by 1000 that rise in listed order, so
 * numeric comparison follows that order; Unknown at 0 is the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum WorkflowStatus
	{
		/// Not set or unknown
		[EnumMember]
        Unknown               = 0,
		[EnumMember]
		TrNotStarted          = 1000,
		[EnumMember]
		TrInProgress          = 2000,
		[EnumMember]
		R1NotStarted          = 3000,
		[EnumMember]
		R1InProgress          = 4000,
		[EnumMember]
		R2NotStarted          = 5000,
		[EnumMember]
		R2InProgress          = 6000,
		[EnumMember]
		Completed             = 7000,
	};
}
