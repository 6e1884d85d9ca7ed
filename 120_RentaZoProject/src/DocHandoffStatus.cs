namespace RentaZo.Project
{
	/// <summary>
	/// A document role's handoff state, stored as a byte in WorkflowInfo (TranslatorHandoffStatus and the reviewers'):
	/// none, needed once a user is assigned (the value 1 the assignment sets), handed off, then partially or fully delivered.
	/// (In no part of the first commit; written from its callers, TranslationsTabViewModelHelper and LocalTranslationDocViewModel.)
	/// </summary>
	public enum DocHandoffStatus : byte
	{
		NotApplicable = 0,
		HandoffNeeded = 1,
		HandedOff = 2,
		PartiallyDelivered = 3,
		Delivered = 4
	}
}
