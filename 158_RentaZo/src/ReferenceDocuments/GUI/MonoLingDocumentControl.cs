using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The window of a monolingual reference document (MonoLingDocument): the meta data panel (MBMetaControl: edit
	/// mode, keywords, description) above the grid of the document's segments (MonoLingGrid). It plays back the
	/// document's undo steps. 120's RentaZoDocTypeManager opens it for RefDocType.Monolingual; in no part of the first
	/// commit, so it is written in its smallest working form after BiLingDocumentControl (without the preview pane
	/// and the docking layout).
	/// </summary>
	[System.ComponentModel.DesignerCategory("UserControl")]
	public class MonoLingDocumentControl : DocumentControl, IUndoable
	{
		private readonly Panel panel1;
		private readonly MBMetaControl metaControl;
		private readonly MonoLingGrid grid;
		private MonoLingGridDataBinder dataBinder;

		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

		public MonoLingDocumentControl()
		{
			SuspendLayout();
			panel1 = new Panel { Name = "panel1", Dock = DockStyle.Fill };
			metaControl = new MBMetaControl { Name = "metaControl", Location = new Point(0, 0), EditButtonVisible = true };
			grid = new MonoLingGrid { Name = "grid", BackColor = SystemColors.Window, BorderStyle = BorderStyle.Fixed3D, ReadOnly = true };
			panel1.Controls.Add(metaControl);
			panel1.Controls.Add(grid);
			Controls.Add(panel1);
			Name = "MonoLingDocumentControl";
			ResumeLayout(false);
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;
			panel1.SizeChanged += panel1_SizeChanged;
			metaControl.EditClicked += onEditClicked;
			metaControl.ApplyClicked += onKeywordsApplyClicked;
			grid.PosFormatChanged += onPosFormatChanged;
		}

		public MonoLingDocument Document
		{
			set
			{
				document = value;
				this.OnDocumentAttached();
			}
			get { return (MonoLingDocument)document; }
		}

		public MonoLingGridDataBinder DataBinder
		{
			get { return dataBinder; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !Bridarix.Utils.DesignHelper.IsDesigning())
			{
				panel1.SizeChanged -= panel1_SizeChanged;
				metaControl.EditClicked -= onEditClicked;
				metaControl.ApplyClicked -= onKeywordsApplyClicked;
				grid.PosFormatChanged -= onPosFormatChanged;
				if (document != null)
					((MonoLingDocument)document).UndoRedoListChanged -= onDocUndoRedoChanged;
			}
			base.Dispose(disposing);
		}

		protected override void OnDocumentAttached()
		{
			// The edit button is offered only for documents that are not local and not read-only; local ones enter
			// edit mode by themselves (see UpdateView).
			metaControl.EditButtonVisible = !Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && !Document.DocumentStorageService.IsLocalDocument;
			metaControl.DocumentInEditMode = Document.EditMode;
			metaControl.Keywords = Document.DocInfo.KeyWords;
			metaControl.Description = Document.DocInfo.Description;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
			grid.SrcLang = new RentaZo.Languages.Language(Document.DocInfo.SourceLangCode);
			Document.UndoRedoListChanged += onDocUndoRedoChanged;
			dataBinder = new MonoLingGridDataBinder(Document);
			grid.DataBinder = dataBinder;
			// A row requested before the control was attached is visited now; -1 means none.
			if (Document.PostponedGotoRow != -1) GotoRow(Document.PostponedGotoRow);
			grid.FocusActiveRow();
		}

		public override void UpdateView()
		{
			Document.SetEditMode(!Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && Document.DocumentStorageService.IsLocalDocument);
			metaControl.EditButtonVisible = !Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && !Document.DocumentStorageService.IsLocalDocument;
			metaControl.DocumentInEditMode = Document.EditMode;
			dataBinder.UpdateView();
			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}

		public void UpdateDataBinderView()
		{
			dataBinder.UpdateView();
		}

		/// <summary>
		/// Shows the active row again as the active one (after the rows changed under it).
		/// </summary>
		public void UpdateHightlight()
		{
			if (grid.RowCount > 0)
				grid.FocusActiveRow();
		}

		public void GotoRow(int rowIndex)
		{
			// Moving is skipped on an empty grid or when the row is already active.
			if (grid.RowCount > 0 && grid.ActiveRowNum != rowIndex)
			{
				grid.ActiveRowNum = rowIndex;
			}
		}

		public void FlushAllEditedData()
		{
			if (grid.IsDisposed)
				return;
			grid.FlushAllEditedData();
		}

		/// <summary>Saves the edits of the active row (the find and replace navigator calls it before a replace-all);
		/// in no part, written from its caller: it flushes the grid's pending edits.</summary>
		public void SaveActiveRow()
		{
			FlushAllEditedData();
		}

		public void ClearEditMode()
		{
			FlushAllEditedData();
			doClearUndoRedo();
			metaControl.DocumentInEditMode = false;
			grid.ReadOnly = true;
		}

		private void panel1_SizeChanged(object sender, EventArgs e)
		{
			metaControl.Location = new Point(0, 0);
			metaControl.Width = panel1.Width;
			grid.Location = new Point(0, metaControl.Height);
			grid.Size = new Size(panel1.Width, Math.Max(panel1.Height - metaControl.Height, 0));
		}

		private void onPosFormatChanged()
		{
			if (Document != null)
				Document.FindDataOrPositionChanged = true;
		}

		private void onEditClicked(object sender, EventArgs e)
		{
			if (metaControl.DocumentInEditMode)
			{
				// Leaving edit mode saves pending grid edits before the mode is changed.
				grid.FlushAllEditedData();
				if (dataBinder != null)
					dataBinder.ForceSaveData();
			}
			// No undo step crosses between edit and view mode.
			doClearUndoRedo();
			bool modeEnabled = Document.SetEditMode(!metaControl.DocumentInEditMode);
			// An unchanged mode after the call means the switch was refused.
			if (modeEnabled == metaControl.DocumentInEditMode)
			{
				string message = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CannotEnterEditMode.Message");
				string caption = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CannotEnterEditMode.Caption");
				MouseCursor.Show();
				MessageBox.Show(grid.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			metaControl.DocumentInEditMode = modeEnabled;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}

		private void onKeywordsApplyClicked(object sender, EventArgs e)
		{
			if (Document.DocumentStorageService != null)
			{
				Document.DocumentStorageService.UpdateDocumentInfo(metaControl.Keywords, metaControl.Description);
			}
		}

		#region Find (what MonoLingDocument's ISearchable asks of its control)

		public IEditBox ActiveEditBox
		{
			get { return grid.ActiveRow == null ? null : grid.ActiveRow.SourceCell; }
		}

		public int ActiveRowIndex
		{
			get { return grid.ActiveRowNum; }
		}

		public DocumentEditPosition EditPosition
		{
			get
			{
				DocumentEditPosition ep = new DocumentEditPosition();
				ep.Row = grid.ActiveRowNum;
				ep.Side = (byte)DocumentEditPosition.SegmentSides.Source;
				ep.CharPos = ActiveEditBox == null ? CharIndex.Zero : (CharIndex)ActiveEditBox.SelStart;
				return ep;
			}
		}

		public DocumentEditPosition RowSelectionEndPosition
		{
			get
			{
				if (grid.RowCount == 0 || grid.Sel1.SelectionLength < 2) return null;
				// The row just past the selection, at character 0.
				DocumentEditPosition endPos = (DocumentEditPosition)EditPosition.Clone();
				endPos.Row = grid.Sel1.SelectedRowIndexes()[0] + grid.Sel1.SelectionLength;
				endPos.CharPos = CharIndex.Zero;
				return endPos;
			}
		}

		internal List<SearchableItem> GetSearchableItems(int rowIx)
		{
			if (rowIx >= dataBinder.RowCount)
				return null;
			return new List<SearchableItem>
			{
				new SearchableItem(dataBinder[rowIx].SourceSegment, rowIx, FindWhereScope.Source, SourceOrTargetSide.Source, CharRange.Invalid)
			};
		}

		public void ShowMatch(FindResult result)
		{
			if (result == null || result.IsNotFound)
				return;
			grid.ActiveRowNum = result.Range.RowIx;
			CharRange r = result.Range.CharRange;
			grid.ActiveRow.SourceCell.SetSelection(r.Start.Value, r.Start.Value + r.Length);
		}

		#endregion

		#region IUndoable

		public int UndoListLength
		{
			get { return Document == null ? 0 : Document.UndoListLength; }
		}

		public IUndoRedoItem GetUndoListItem(int ix)
		{
			return Document.GetUndoListItem(ix);
		}

		public void UndoLast()
		{
			if (UndoListLength == 0)
				return;
			FlushAllEditedData();
			int rowIx = Document.UndoLast();
			rebuildAfterUndoRedo(rowIx);
		}

		public int RedoListLength
		{
			get { return Document == null ? 0 : Document.RedoListLength; }
		}

		public IUndoRedoItem GetRedoListItem(int ix)
		{
			return Document.GetRedoListItem(ix);
		}

		public void RedoLast()
		{
			if (RedoListLength == 0)
				return;
			FlushAllEditedData();
			int rowIx = Document.RedoLast();
			rebuildAfterUndoRedo(rowIx);
		}

		public void SetUndoUIFreeze(bool freezUpdate)
		{
		}

		/// <summary>
		/// The rows put back are saved, and the grid is built again on the step's row (or the active row, clamped to
		/// the rows there are now).
		/// </summary>
		private void rebuildAfterUndoRedo(int rowIx)
		{
			dataBinder.ForceSaveData();
			if (IsDisposed)
				return;
			int row = rowIx >= 0 ? rowIx : grid.ActiveRowNum;
			grid.Rebuild(row >= dataBinder.RowCount ? dataBinder.RowCount - 1 : row);
			UndoRedoListChanged?.Invoke();
		}

		private void onDocUndoRedoChanged()
		{
			UndoRedoListChanged?.Invoke();
		}

		private void doClearUndoRedo()
		{
			if (Document != null)
				Document.ClearUndoRedo();
		}

		#endregion
	}

	/// <summary>
	/// Binds MonoLingGrid to the rows of a MonoLingDocument (the GUI form of 016's MonoLingGridDataBinder).
	/// </summary>
	public class MonoLingGridDataBinder : IGridDataBinder<MonoLingRowData>
	{
		internal MonoLingDocument doc;

		public event IGridDataBinderDataUpdatedHandler DataUpdated;

		public MonoLingGridDataBinder(MonoLingDocument doc)
		{
			this.doc = doc;
		}

		public int RowCount { get { return doc.RowCount; } }

		/// <summary>
		/// One more than RowCount; e.g. 10 rows give 11.
		/// </summary>
		public int MaxRowNumber { get { return doc.RowCount + 1; } }

		/// <summary>
		/// Rows are not reordered or filtered, so the view index is the original row number.
		/// </summary>
		public int GetOriginalRowNumber(int row)
		{
			return row;
		}

		public MonoLingRowData this[int rowIX]
		{
			get { return doc.GetDataRow(rowIX); }
			set { doc.SetDataRow(rowIX, value); }
		}

		public void ForceSaveData()
		{
			doc.SaveDocument(true);
		}

		public bool IsRowUpdated(int row)
		{
			return doc.GetRowUpdated(row);
		}

		public void ClearUpdateFlag(int row)
		{
			doc.SetRowUpdated(row, false);
		}

		public void DataUpdateReadyOnView()
		{
		}

		public void UpdateView()
		{
			if (DataUpdated != null)
			{
				DataUpdated(false);
			}
		}
	}
}
