namespace RentaZo.Translation.MiscTools
{
	/// <summary>
	/// Where the comments dialog is opened from (held by no part; written from its callers, CommentsEditForm,
	/// the translation row and 120's document list): it picks the scopes the new comment may apply to,
	/// the preselected scope, and which saved window bounds the dialog uses.
	/// </summary>
	public enum CommentsEditFormInitSettings
	{
		None,
		DocumentLevel,
		DocumentComment,
		RowLevel,
		SourceLevel,
		TargetLevel,
		SourceSubsegmentLevel,
		TargetSubsegmentLevel
	}
}
