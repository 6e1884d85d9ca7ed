using System.Windows.Forms;

namespace RentaZo.Translation
{
	/// <summary>
	/// The strip above the translation grid that shows which row of the document is active.
	/// Written from its callers in TranslationControl.
	/// </summary>
	public class RowInfoStripControl : Label
	{
		private TranslationDocument document;

		public void OnDocumentAttached(TranslationDocument document)
		{
			this.document = document;
			Text = string.Empty;
		}

		/// <summary>Shows the row with the given original (unfiltered) index.</summary>
		public void UpdateControl(int originalIndex)
		{
			Text = document == null || originalIndex < 0 ? string.Empty : $"{originalIndex + 1} / {document.Accessor.RowCount}";
		}
	}
}
