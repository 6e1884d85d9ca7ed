using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.EditBox;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Undo/redo item that ties a row record to its row index in the TM entry list and to the
	/// edited side.
	/// </summary>
	public class TMUREditItem : IUndoRedoItem
	{
		/// <summary>
		/// number of the row in the TM entry list
		/// </summary>
		private int rowNum;
		
		/// <summary>
		/// which table part was modified (could be only SourceOrTarget type in case of TMDirectEditTable
		/// </summary>
		private SourceOrTarget sourceOrTarget;
		
		/// <summary>
		/// undo action
		/// </summary>
		private TMDirectEditRowUndoRedoItem ruri;

		/// <summary>
		/// Constructor
		/// </summary>
		public TMUREditItem(int rowNum, SourceOrTarget sourceOrTarget, TMDirectEditRowUndoRedoItem ruri)
		{
			this.rowNum = rowNum;
			this.sourceOrTarget = sourceOrTarget;
			this.ruri = ruri;
		}

		public TMDirectEditRowUndoRedoItem RowUndoRedoItem
		{
			get { return ruri; }
		}

		public int RowNum
		{
			get { return rowNum; }
		}

		public SourceOrTarget SourceOrTarget
		{
			get { return sourceOrTarget; }
        }

		/// <summary>
		/// Delegates to the row record, so it shows the newest merged action.
		/// </summary>
		public string DisplayText
		{
			get { return ruri.DisplayText; }
		}
    }
}
