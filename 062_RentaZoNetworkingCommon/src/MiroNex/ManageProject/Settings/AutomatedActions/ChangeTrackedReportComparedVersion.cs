/*
 * Picks which two versions a change-tracked report compares; implicit values follow the listed
 * order from 0.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ChangeTrackedReportComparedVersion
	{
		[EnumMember]
		Reviewer1VsTranslator,
		[EnumMember]
		Reviewer2VsTranslator,
		[EnumMember]
		Reviewer2VsReviewer1
	}
}
