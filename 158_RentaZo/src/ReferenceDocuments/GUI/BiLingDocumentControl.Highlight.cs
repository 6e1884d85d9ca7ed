using RentaZo.Controls.PreviewFramework;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Members of BiLingDocumentControl that callers use and no file of the first commit holds (120's
	/// FindReplaceController calls UpdateHightlight after a replace-all, as for the monolingual control).
	/// </summary>
	public partial class BiLingDocumentControl
	{
		/// <summary>
		/// Highlights the active row in the preview again (after the rows changed under it).
		/// </summary>
		public void UpdateHightlight()
		{
			if (Document == null || grid == null)
				return;
			PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
		}
	}
}
