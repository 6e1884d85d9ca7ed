using System;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// One step on the undo/redo lists of the bilingual reference document (BiLingDocument); its Type tells the
	/// document control how to play it back (edit box, comment, row or the whole document).
	/// Written from the callers (BiLingDocumentControl, BiLingGrid, BiLingRow); in no part of the first commit.
	/// </summary>
	public abstract class BiLingUndoRedoItem : IUndoRedoItem
	{
		/// <summary>
		/// The grid row the step belongs to; -1 for a step over the whole document.
		/// </summary>
		public int RowIndex;

		protected BiLingUndoRedoItem(int rowIndex)
		{
			this.RowIndex = rowIndex;
		}

		public abstract BiLingUndoRedoType Type { get; }

		public abstract string DisplayText { get; }
	}

	/// <summary>
	/// An edit in the source (EditBox 1) or target (EditBox 2) edit box of a row; Item holds the edit box's own undo list.
	/// </summary>
	public class BiLingUndoEBItem : BiLingUndoRedoItem
	{
		public IRowUndoRedoItem Item;
		public int EditBox;

		public BiLingUndoEBItem(int rowIndex, int editBox, IRowUndoRedoItem item)
			: base(rowIndex)
		{
			this.EditBox = editBox;
			this.Item = item;
		}

		public override BiLingUndoRedoType Type
		{
			get { return BiLingUndoRedoType.EditBox; }
		}

		public override string DisplayText
		{
			get { return Item.DisplayText; }
		}
	}

	/// <summary>
	/// A change of a row's comment (and status) made in the row's status control.
	/// </summary>
	public class BiLingUndoComment : BiLingUndoRedoItem
	{
		public string CommentBefore;
		public string CommentAfter;
		public BiLingRowStatusValues StatusBefore;
		public BiLingRowStatusValues StatusAfter;

		public BiLingUndoComment(int rowIndex, string commentBefore, string commentAfter, BiLingRowStatusValues statusBefore, BiLingRowStatusValues statusAfter)
			: base(rowIndex)
		{
			this.CommentBefore = commentBefore;
			this.CommentAfter = commentAfter;
			this.StatusBefore = statusBefore;
			this.StatusAfter = statusAfter;
		}

		public override BiLingUndoRedoType Type
		{
			get { return BiLingUndoRedoType.Comment; }
		}

		public override string DisplayText
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CommentEdited"); }
		}
	}

	/// <summary>
	/// A step that changed the rows themselves (split, join: Row) or many rows at once (replace all: Full). It keeps
	/// the document's rows before and after the step, as BiLingDocumentCore.SeralizeForUndoRedo gives them.
	/// </summary>
	internal class BiLingUndoDocItem : BiLingUndoRedoItem
	{
		private readonly BiLingUndoRedoType type;
		private readonly string displayText;
		internal readonly byte[] Before;
		internal byte[] After;

		internal BiLingUndoDocItem(BiLingUndoRedoType type, int rowIndex, string displayText, byte[] before, byte[] after)
			: base(rowIndex)
		{
			this.type = type;
			this.displayText = displayText;
			this.Before = before;
			this.After = after;
		}

		public override BiLingUndoRedoType Type
		{
			get { return type; }
		}

		public override string DisplayText
		{
			get { return displayText; }
		}
	}
}
