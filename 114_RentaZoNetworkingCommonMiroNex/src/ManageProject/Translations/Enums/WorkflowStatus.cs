/*
 * Data contract enum of workflow positions spaced by 1000, from TrNotStarted at 1000 to Completed
 * at 7000, rising in declaration order; Unknown is 0.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums
{
	[DataContract]
	public enum WorkflowStatus
	{
		[EnumMember]Unknown = 0,
		[EnumMember]TrNotStarted = 1000,
		[EnumMember]TrInProgress = 2000,
		[EnumMember]R1NotStarted = 3000,
		[EnumMember]R1InProgress = 4000,
		[EnumMember]R2NotStarted = 5000,
		[EnumMember]R2InProgress = 6000,
		[EnumMember]Completed = 7000,
	}
}
