namespace RentaZo.Networking.BLL.EMailNotification
{
	/// <summary>
	/// A document's workflow step as 238's Document.WorkFlowStatus column holds it (a byte), written from
	/// WorkflowStatusChanged: each participant's step and its completion, in workflow order (translator, reviewer 1,
	/// reviewer 2), so that the steps that mail a participant lie between Translator and Reviewer2Completed; 0 is no step.
	/// </summary>
	public enum WorkFlowStatusType : byte
	{
		Translator = 1,
		TranslatorCompleted = 2,
		Reviewer1 = 3,
		Reviewer1Completed = 4,
		Reviewer2 = 5,
		Reviewer2Completed = 6
	}
}
