/*
 * Data contract enum naming where a document moves next: not started at 0, the next workflow step,
 * or workflow completed.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
	[DataContract]
	public enum NextWorkflowStatus
	{
		[EnumMember]
		TranslationNotStarted = 0,

		[EnumMember]
		NextWorkflowStep = 1,

		[EnumMember]
		WorkflowCompleted = 2,
	}
}
