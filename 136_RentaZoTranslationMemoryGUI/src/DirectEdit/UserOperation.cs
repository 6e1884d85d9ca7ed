namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// What the user is doing when the direct-edit window asks to commit its changes (written from its callers, TMDirectEditControlEx's
	/// OnClose, onCommit and confirmCommit; no part holds it). Closing the application (Exit, also read as CloseApp) asks without a
	/// Cancel button; switching to or from the duplicates view and a manual commit each ask with their own text.
	/// </summary>
	public enum UserOperation
	{
		Other,
		CommitManual,
		CloseTMEditor,
		Exit,
		CloseApp = Exit,
		ChangeToNormalEdit,
		ChangeToDuplicates
	}
}
