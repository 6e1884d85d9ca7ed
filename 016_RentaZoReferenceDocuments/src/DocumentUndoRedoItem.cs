/*
 * Holds one undo/redo step for a document. The diff ranges are packed into a byte buffer when the
 * item is built and unpacked again on each read of Diffs. The display text falls back to a
 * resource string when empty.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public class DocumentUndoRedoItem : ApplicationFramework.IUndoRedoItem
	{

		private ByteBuffer diffData;
		private string displayText;

		public RentaZo.ReferenceDocuments.Common.StorageDiffRange[] Diffs
		{
			get
			{
				diffData.Reset();
				return AlignmentDocumentRow.CompactLoadDiffRanges(diffData);
			}
		}

		public DocumentUndoRedoItem(RentaZo.ReferenceDocuments.Common.StorageDiffRange[] differences, ref string displayText)
		{
            if (displayText == "")
                displayText = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEditDefault");
			this.displayText = displayText;
			// The caller's variable is emptied through ref, so passing the same variable again
			// yields the default text unless the caller sets it anew.
			displayText = "";
			this.diffData = new ByteBuffer(4096);
			AlignmentDocumentRow.CompactSaveDiffRanges(diffData, differences);
		}

		public string DisplayText
		{
			get { return displayText; }
		}
	}
}
