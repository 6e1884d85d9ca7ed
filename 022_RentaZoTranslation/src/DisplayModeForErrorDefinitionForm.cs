namespace RentaZo.Translation
{
	/// <summary>How the LQA error definition form opens: a new error, an error to view, or one to view and edit.
	/// Written from its callers.</summary>
	public enum DisplayModeForErrorDefinitionForm
	{
		FirstCreate,
		ViewMode,
		ViewEditMode
	}
}
