namespace RentaZo.Project
{
	/// <summary>
	/// Dialog: asks for the scope of the "review changes and conflicts" command; the same scope dialog as the
	/// resolve-errors command's. Written from its caller (ReviewDocumentConflictsChangesController.CollectItemsAndDisplayReviewTab);
	/// no part holds it.
	/// </summary>
	public class ReviewDocConflictChangeMarksForm : ResolveErrorsWarningsScopeForm
	{
		public ReviewDocConflictChangeMarksForm()
		{
			base.Name = "ReviewDocConflictChangeMarksForm";
			this.Text = "Review changes and conflicts";
		}
	}
}
