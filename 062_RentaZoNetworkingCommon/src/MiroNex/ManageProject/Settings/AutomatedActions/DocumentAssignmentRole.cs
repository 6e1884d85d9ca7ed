/*
 * Serializable document role; NotDefined is last (value 4), so the zero default is Translator, not
 * NotDefined.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum DocumentAssignmentRole
	{
		[EnumMember]
		Translator,
		[EnumMember]
		Reviewer1,
		[EnumMember]
		Reviewer2,
		[EnumMember]
		ProjectManager,
		[EnumMember]
		NotDefined
	}
}
