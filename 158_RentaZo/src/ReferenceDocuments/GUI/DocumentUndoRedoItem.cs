using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// A document-level undo step of the alignment document: its row diffs, kept compact (the GUI's form of 016's
	/// DocumentUndoRedoItem, on AlignmentDiffRange).
	/// </summary>
	internal class DocumentUndoRedoItem : ApplicationFramework.IUndoRedoItem
	{
		private ByteBuffer diffData;
		private string displayText;

		public DocumentUndoRedoItem(AlignmentDiffRange[] differences, ref string displayText)
		{
			if (displayText == "")
				displayText = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEditDefault");
			this.displayText = displayText;
			displayText = "";
			this.diffData = new ByteBuffer(4096);
			AlignmentDiffRange.CompactSaveDiffRanges(diffData, differences);
		}

		public AlignmentDiffRange[] GetDiffs()
		{
			diffData.Reset();
			return AlignmentDiffRange.CompactLoadDiffRanges(diffData);
		}

		public string DisplayText
		{
			get { return displayText; }
		}
	}
}
