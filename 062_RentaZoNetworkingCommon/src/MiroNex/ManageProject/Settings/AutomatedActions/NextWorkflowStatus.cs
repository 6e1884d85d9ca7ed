/*
 * Where an action moves the workflow next; TranslationNotStarted is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum NextWorkflowStatus
	{
		[EnumMember]
		TranslationNotStarted,
		[EnumMember]
		NextWorkflowStep,
		[EnumMember]
		WorkflowCompleted
	}
}
