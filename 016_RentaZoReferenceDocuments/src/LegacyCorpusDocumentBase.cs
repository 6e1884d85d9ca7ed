using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.Legacy
{
	/// <summary>
	/// The older CorpusDocumentBase, a tab Document, that 016's older
	/// BiLingDocument, MonoLingDocument and AlignmentDocument (built in 113 by path in this namespace)
	/// derive from; written from their calls. 016's current RentaZo.ReferenceDocuments.CorpusDocumentBase
	/// is the base of the document cores (no Document, its DocInfo given once), so it cannot be theirs.
	/// </summary>
	public abstract class CorpusDocumentBase : Document
	{
		/// <summary>Set by the document on open; OnSaveDocument does nothing while it is true.</summary>
		protected bool readOnly;

		/// <summary>The status strip items the document sends its row information to (DocStatusStripItems).</summary>
		protected ToolStripItem[] statusStripItems;

		public RefDocInfo DocInfo { get; set; }

		/// <summary>The storage that serves the document's rows (set from the CorpusDocumentOpenParam).</summary>
		public IDocumentStorageService DocumentStorageService { get; set; }

		public abstract RefDocType RefDocumentType { get; }

		/// <summary>Moves to the row (or keeps it for the control made later).</summary>
		public abstract void GotoRow(int rowIndex);

		/// <summary>Called after the document was imported into its corpus; the documents do nothing here.</summary>
		public virtual void OnAfterImport()
		{
		}
	}
}
