using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Veri = RentaZo.Common.Veri;
using ApplicationExceptionHandling = Bridarix.Utils.Application.ExceptionHandler;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.TranslationEnvironment.FindReplace;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The monolingual reference document shown in a MonoLingDocumentControl: the rows of 016's MonoLingDocumentCore,
	/// saved through the document's storage service, with the undo steps of replace all (kept as
	/// BiLingUndoDocItem, the document-level step of the reference document windows).
	/// The GUI form of 016's older RentaZo.ReferenceDocuments.MonoLingDocument, written after BiLingDocument (its
	/// bilingual twin) from that copy and from its callers (120's RentaZoApp, FindReplaceController, CorpusDocumentLinker).
	/// </summary>
	public class MonoLingDocument : Document, ISearchable, IReplaceableExt
	{
		/// <summary>
		/// After an undo or redo, oldLen stored rows starting at pos are replaced by newLen rows on the next save.
		/// </summary>
		private class ReplaceRange
		{
			internal int pos, oldLen, newLen;
			internal ReplaceRange(int pos, int oldLen, int newLen)
			{
				this.pos = pos;
				this.oldLen = oldLen;
				this.newLen = newLen;
			}
		}

		protected MonoLingDocumentCore docCore;

		protected IDocumentStorageService storageService;

		private RefDocInfo docInfo;

		private ReplaceRange replaceRange;

		private bool editMode;

		internal int PostponedGotoRow = -1;

		private readonly List<BiLingUndoRedoItem> undoList = new List<BiLingUndoRedoItem>();
		private readonly List<BiLingUndoRedoItem> redoList = new List<BiLingUndoRedoItem>();

		/// <summary>
		/// The rows as they were when OpenFullUndoCopy was called; null when no full copy is open.
		/// </summary>
		private byte[] fullUndoCopy;


		/// <summary>
		/// Raised when the document itself changed the undo/redo lists (a full copy was closed, the lists were cleared).
		/// </summary>
		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

		public MonoLingDocument() { }

		public MonoLingDocument(RefDocInfo docInfo)
		{
			if (docInfo.DocType != RefDocType.Monolingual)
			{
				throw new ArgumentException("DocType is not Monolingual");
			}
			this.docInfo = docInfo;
			this.Name = docInfo.Name;
			docInfo.Document = this;
		}

		public RefDocInfo DocInfo
		{
			get { return docInfo; }
		}

		internal IDocumentStorageService DocumentStorageService
		{
			get { return storageService; }
		}

		protected MonoLingDocumentControl DocumentControl
		{
			get { return (MonoLingDocumentControl)this.documentControl; }
		}

		public Guid DocumentGuid
		{
			get { return docInfo == null ? Guid.Empty : docInfo.ID; }
		}

		public bool SupportsBasicFormatting
		{
			get { return true; }
		}

		#region ApplicationFramework.Document

		public override bool OnNewDocument(string name)
		{
			Name = name;
			return true;
		}

		public override void OnOpenDocument(object openParam)
		{
			CorpusDocumentOpenParam p = (CorpusDocumentOpenParam)openParam;
			this.docInfo = p.DocumentInfo;
			this.Name = p.DocumentInfo.Name;
			this.storageService = p.DocumentStorageService;
			// This subscription is removed in OnCloseDocument.
			this.storageService.OnEditSessionTimeout += new EditSessionTimeoutDelegate(this.onEditSessionTimeout);

			try
			{
				this.docCore = new MonoLingDocumentCore(p.DocumentInfo, storageService);
				// -1 means no row was requested.
				if (p.RowIndex != -1)
				{
					GotoRow(p.RowIndex);
				}
			}
			catch
			{
				// A failed open must not leave an edit session behind; the original exception is rethrown.
				if (editMode)
				{
					try
					{
						this.storageService.EndEditMode();
					}
					catch
					{
					}
				}
				throw;
			}

			editMode = false;
			// Edit mode starts automatically only for a local document when neither it nor its corpus is read-only.
			if (!this.docInfo.MyCorpusInfo.ReadOnly && !this.docInfo.ReadOnly && this.storageService.IsLocalDocument)
			{
				editMode = this.storageService.BeginEditMode(docCore.LastChanged);
			}
		}

		public override void OnCloseDocument()
		{
			// Clears the back-reference so the info object no longer points at a closed document.
			if (this.docInfo != null)
			{
				this.docInfo.Document = null;
			}
			// The timeout handler is removed before disposal so it cannot fire on a closed document. Storage errors are
			// only logged, so base.OnCloseDocument always runs.
			try
			{
				if (storageService != null)
				{
					storageService.OnEditSessionTimeout -= new EditSessionTimeoutDelegate(this.onEditSessionTimeout);
					storageService.Dispose();
					storageService = null;
				}
			}
			catch (Exception e)
			{
				Log.WriteWarning("Exception eaten when closing a document", e);
			}

			base.OnCloseDocument();
		}

		public override void OnCleanup(string workingDirectory)
		{
		}

		public void SaveDocument(bool onlyDirty)
		{
			OnSaveDocument("");
		}

		public override bool OnSaveDocument(string ignored)
		{
			if (storageService == null || docCore == null)
			{
				return true;
			}
			if (DocumentControl != null && !DocumentControl.IsDisposed)
			{
				DocumentControl.FlushAllEditedData();
			}
			List<MonoLingRowData> data = docCore.Data;
			// New storage gets every row in one call.
			if (!storageService.StorageDocumentExists)
			{
				docCore.CreateSaveDocument(storageService);
				return true;
			}

			if (replaceRange == null)
			{
				// With no pending row replace, only dirty rows are sent one by one. Any failure discards local edits by
				// reloading from storage and returns the reload result.
				for (int i = 0; i < data.Count; ++i)
				{
					if (!data[i].Dirty)
					{
						continue;
					}
					DocumentRow docRow = data[i].CreateDocumentRow(i);
					RowTagBase docRowTag = null;
					try
					{
						docRowTag = storageService.SharpUpdateRow(docRow, data[i].RowTag.ContextID,
							i > 0 ? data[i - 1].SourceSegment : null, i < data.Count - 1 ? data[i + 1].SourceSegment : null, null, null);
					}
					catch
					{
						// Not silent, so the user is told the save failed and the stored version was loaded.
						return reloadDocument(false);
					}
					data[i].RowTag.LastChanged = docRowTag.LastChanged;
					docCore.ActualizeChanged(docRowTag.LastChanged);
					data[i].RowTag.UserName = docRowTag.UserName;
					data[i].Updated = true;
				}
			}
			else
			{
				// After an undo or redo, oldLen stored rows starting at pos are replaced by newLen rows of the document.
				RowTagBase[][] docRowTags = null;
				try
				{
					docRowTags = storageService.ReplaceRows(new StorageDiffRange[] { makeStorageDiffRange(replaceRange.pos, replaceRange.oldLen, replaceRange.newLen) });
				}
				catch
				{
					return reloadDocument(false);
				}
				// Returned tags map by position onto the rows starting at pos.
				RowTagBase[] tags = (docRowTags != null && docRowTags.Length > 0) ? docRowTags[0] : null;
				for (int i = 0; tags != null && i < tags.Length; ++i)
				{
					data[replaceRange.pos + i].RowTag.LastChanged = tags[i].LastChanged;
					docCore.ActualizeChanged(tags[i].LastChanged);
					data[replaceRange.pos + i].RowTag.UserName = tags[i].UserName;
					data[replaceRange.pos + i].Updated = true;
				}
				// Cleared only after a successful replace; on failure the reload rebuilds the rows from storage.
				replaceRange = null;
			}
			return true;
		}

		/// <summary>
		/// The stored rows from pos to pos+oldLen are replaced by the document's rows from pos to pos+newLen, with
		/// the context hashes of the new rows and of their neighbours (a monolingual row has no target).
		/// </summary>
		private StorageDiffRange makeStorageDiffRange(int pos, int oldLen, int newLen)
		{
			List<MonoLingRowData> data = docCore.Data;
			DocumentRow[] newRows = new DocumentRow[newLen];
			uint[] srcContextHashes = new uint[newLen];
			for (int i = 0; i < newLen; ++i)
			{
				newRows[i] = data[pos + i].CreateDocumentRow(pos + i);
				srcContextHashes[i] = storageService.GetContextHash(newRows[i].SourceSegment);
			}
			uint srcBefore = pos > 0 ? storageService.GetContextHash(data[pos - 1].SourceSegment) : 0;
			uint srcAfter = pos + newLen < data.Count ? storageService.GetContextHash(data[pos + newLen].SourceSegment) : 0;
			return new StorageDiffRange((uint)pos, (uint)oldLen, newRows, srcContextHashes, null, srcBefore, 0, srcAfter, 0);
		}

		/// <summary>
		/// Replaces the rows with the stored rows, jumps to row 0 and refreshes the view. On success it returns
		/// true, with a warning box unless silent. On any failure it reports the error, closes the document and
		/// returns false.
		/// </summary>
		private bool reloadDocument(bool silent)
		{
			bool success = false;
			try
			{
				docCore.ReloadDocument(storageService);
				replaceRange = null;
				GotoRow(0);
				success = true;
			}
			catch (Exception ex)
			{
				string msg = "RetrieveDocument() failed.";
				var mae = new RentazoAppException(msg, ex);
				ApplicationExceptionHandling.Instance.ProcessException(mae, true);
			}

			if (success)
			{
				if (!silent)
				{
					string message = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Message");
					string caption = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Caption");
					MouseCursor.Show();
					MessageBox.Show(base.parentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				// The stored rows no longer match the undo steps.
				ClearUndoRedo();
				return true;
			}
			else
			{
				MainWindowManager.Instance.OnCloseDocument(this, false);
				return false;
			}
		}

		#endregion ApplicationFramework.Document

		#region Edit mode

		public bool EditMode
		{
			get { return editMode; }
			set { editMode = value; }
		}

		/// <summary>
		/// Returns the edit state after the call: true only while edit mode is on.
		/// </summary>
		public bool SetEditMode(bool value)
		{
			if (value)
			{
				if (!editMode)
				{
					try
					{
						// If BeginEditMode fails with the current LastChanged, the rows are silently reloaded and it is
						// tried once more. A second failure or any exception leaves edit mode off.
						if (!this.DocumentStorageService.BeginEditMode(docCore.LastChanged))
						{
							this.reloadDocument(true);
							if (!this.DocumentStorageService.BeginEditMode(docCore.LastChanged))
							{
								return false;
							}
						}
					}
					catch
					{
						return false;
					}
					editMode = true;
					return true;
				}
				else
				{
					return true;
				}
			}
			else if (editMode)
			{
				try
				{
					DocumentStorageService.EndEditMode();
				}
				catch (Exception x)
				{
					if (ExceptionHandlerHelper.IsServerUnavailableException(x))
					{
						Log.WriteError("EndEditMode() failed because server is not available.", x);
					}
					else
					{
						string msg = "EndEditMode() failed";
						var rentazoAppExc = new RentazoAppException(msg, x);
						ApplicationExceptionHandling.Instance.ProcessException(rentazoAppExc, true);
					}
				}
				// Edit mode is cleared even if EndEditMode threw.
				editMode = false;
				return false;
			}
			else
			{
				return false;
			}
		}

		private void onEditSessionTimeout()
		{
			// A timeout is only expected during an edit session.
			Veri.Fy(this.EditMode, "");
			this.EditMode = false;
			this.DocumentControl.ClearEditMode();
			// Reloads silently. The view is refreshed only on success, since a failed reload closes the document.
			if (reloadDocument(true))
			{
				this.DocumentControl.UpdateView();
			}
		}

		#endregion Edit mode

		#region Rows

		public int RowCount
		{
			get { return docCore == null ? 0 : docCore.Data.Count; }
		}

		public List<MonoLingRowData> Data
		{
			get { return docCore.Data; }
		}

		public MonoLingRowData GetDataRow(int rowIX)
		{
			return docCore.Data[rowIX];
		}

		public void SetDataRow(int rowIX, MonoLingRowData value)
		{
			docCore.Data[rowIX] = value;
		}

		public bool GetRowUpdated(int rowIX)
		{
			return docCore.Data[rowIX].Updated;
		}

		public void SetRowUpdated(int rowIX, bool value)
		{
			docCore.Data[rowIX].Updated = value;
		}

		public void GotoRow(int rowIndex)
		{
			PostponedGotoRow = rowIndex;
			if (DocumentControl != null)
			{
				DocumentControl.GotoRow(rowIndex);
			}
		}

		#endregion Rows

		#region Undo/redo

		public int UndoListLength
		{
			get { return undoList.Count; }
		}

		public int RedoListLength
		{
			get { return redoList.Count; }
		}

		/// <summary>
		/// Item 0 is the most recent step.
		/// </summary>
		public IUndoRedoItem GetUndoListItem(int ix)
		{
			return undoList[undoList.Count - 1 - ix];
		}

		public IUndoRedoItem GetRedoListItem(int ix)
		{
			return redoList[redoList.Count - 1 - ix];
		}

		public void ClearUndoRedo()
		{
			undoList.Clear();
			redoList.Clear();
			fullUndoCopy = null;
			if (UndoRedoListChanged != null)
			{
				UndoRedoListChanged();
			}
		}

		/// <summary>
		/// Undoes the top step (replace all) by putting back the rows it kept, and saves them. Returns the row of the
		/// step, or -1.
		/// </summary>
		public int UndoLast()
		{
			BiLingUndoDocItem item = popTop(undoList) as BiLingUndoDocItem;
			if (item == null)
			{
				return -1;
			}
			redoList.Add(item);
			restoreRows(item.Before);
			return item.RowIndex;
		}

		public int RedoLast()
		{
			BiLingUndoDocItem item = popTop(redoList) as BiLingUndoDocItem;
			if (item == null)
			{
				return -1;
			}
			undoList.Add(item);
			restoreRows(item.After);
			return item.RowIndex;
		}

		/// <summary>
		/// Keeps the rows as they are now; CloseFullUndoCopyIfOpen makes one undo step of all changes made since.
		/// </summary>
		public void OpenFullUndoCopy()
		{
			FlushControl();
			fullUndoCopy = docCore.SeralizeForUndoRedo();
		}

		public void CloseFullUndoCopyIfOpen(string undoRedoMessage, bool rowNumberChanged, int first = -1, int last = -1)
		{
			if (fullUndoCopy == null)
			{
				return;
			}
			byte[] before = fullUndoCopy;
			fullUndoCopy = null;
			addDocUndoItem(BiLingUndoRedoType.Full, first, undoRedoMessage, before);
			if (UndoRedoListChanged != null)
			{
				UndoRedoListChanged();
			}
		}

		private void FlushControl()
		{
			if (DocumentControl != null && !DocumentControl.IsDisposed)
			{
				DocumentControl.FlushAllEditedData();
			}
		}

		private void addDocUndoItem(BiLingUndoRedoType type, int rowIndex, string displayText, byte[] before)
		{
			undoList.Add(new BiLingUndoDocItem(type, rowIndex, displayText, before, docCore.SeralizeForUndoRedo()));
			redoList.Clear();
		}

		private static BiLingUndoRedoItem popTop(List<BiLingUndoRedoItem> list)
		{
			if (list.Count == 0)
			{
				return null;
			}
			BiLingUndoRedoItem item = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return item;
		}

		/// <summary>
		/// Puts back the rows kept by an undo step and replaces every stored row with them.
		/// </summary>
		private void restoreRows(byte[] rows)
		{
			if (rows == null)
			{
				return;
			}
			int oldCount = docCore.Data.Count;
			MonoLingRowData[] restored = ByteBuffer.CreateAndCompactLoadArray<MonoLingRowData>(rows, true, b => new MonoLingRowData(b));
			docCore.Data.Clear();
			docCore.Data.AddRange(restored);
			foreach (MonoLingRowData row in docCore.Data)
			{
				row.Updated = true;
			}
			replaceRange = new ReplaceRange(0, oldCount, docCore.Data.Count);
		}

		#endregion Undo/redo

		#region ISearchable member implementation

		public DocumentEditPosition SearchPosition
		{
			get { return DocumentControl != null ? DocumentControl.EditPosition : null; }
		}

		public DocumentEditPosition SelectionEndPosition
		{
			get { return DocumentControl != null ? DocumentControl.RowSelectionEndPosition : null; }
		}

		public int SearchSegmentCount
		{
			get { return RowCount; }
		}

		bool ISearchable.IsEmpty
		{
			get { return RowCount == 0; }
		}

		public bool CanWrapAround
		{
			get { return true; }
		}

		public Segment GetSegmentAtPosition(DocumentEditPosition position)
		{
			return docCore.Data[position.Row].SourceSegment;
		}

		public List<SearchableItem> GetSearchableItems(int rowIx)
		{
			return DocumentControl.GetSearchableItems(rowIx);
		}

		public FindPosition GridPositionToFindPosition(DocumentEditPosition pos)
		{
			if (pos == null)
			{
				return null;
			}
			return new FindPosition(pos.Row, pos.Side == 2 ? 1 : 0, pos.CharPos, pos.ExpandedCharPos);
		}

		public DocumentEditPosition FindPositionToGridPosition(FindPosition pos)
		{
			if (pos == null)
			{
				return null;
			}
			List<SearchableItem> items = GetSearchableItems(pos.RowIx);
			if (items == null || items.Count <= pos.SearchableIndex)
			{
				return null;
			}
			SearchableItem ri = items[pos.SearchableIndex];
			var gp = new DocumentEditPosition();
			gp.Row = pos.RowIx;
			gp.Side = (ri.Side == SourceOrTargetSide.Source ? 1 : 2);
			gp.CharPos = pos.CharPos;
			gp.ExpandedCharPos = pos.ExpandedCharPos;
			gp.Length = 0; // undefined
			gp.ExpandedLength = 0; // undefined
			return gp;
		}

		public override string GetSourceLanguageCode()
		{
			return docInfo.SourceLangCode;
		}

		public override string GetTargetLanguageCode()
		{
			return docInfo.TargetLangCode;
		}

		public bool FindDataOrPositionChanged { get; set; }

		public Guid MatchAddWarning(DocumentEditPosition position, SegmentCheckInfo warning, bool updateUI)
		{
			return Guid.Empty;
		}

		public void ShowMatch(FindResult result)
		{
			if (DocumentControl != null)
			{
				DocumentControl.ShowMatch(result);
			}
		}

		public void StartSearch(bool replaceAll, bool markAll)
		{
		}

		public void EndOfFindReplaceOperation()
		{
		}

		#endregion ISearchable member implementation

		#region IReplaceable member implementation

		public SegmentReplaceResult Replace(DocumentEditPosition p, ReplaceOptions replaceOptions, ISegmentExpandedFormatConverter expandedFormatConverter)
		{
			bool sourceSide = true;
			MonoLingRowData row = docCore.Data[p.Row];
			Segment s = row.SourceSegment;
			if (s == null)
			{
				throw new Exception("Segment is null.");
			}

			SegmentReplaceResult replaceResult = SegmentReplacer.ReplaceInSegment(
				new SegmentReplaceParams(s, replaceOptions.Replacement, p.Range, p.ExpandedRange, replaceOptions.MatchCase, replaceOptions.SaveFormatting,
					null, false, replaceOptions.ExpandedTags, expandedFormatConverter, replaceOptions.TagList, sourceSide),
				replaceOptions.Regex ? replaceOptions.FindWhat : null);

			bool success = replaceResult.Succeeded;
			if (!success && replaceOptions.AskOrWarnIfProblem)
			{
				MouseCursor.Show();
				DialogResult r = MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.parentForm,
					RentaZoResourceManager.Instance.GetString("FindReplace.SpoilFormattingQuestion"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (r == DialogResult.Yes)
				{
					replaceResult = SegmentReplacer.ReplaceInSegment(
						new SegmentReplaceParams(s, replaceOptions.Replacement, p.Range, p.ExpandedRange, replaceOptions.MatchCase, false,
							null, false, replaceOptions.ExpandedTags, expandedFormatConverter, replaceOptions.TagList, sourceSide),
						replaceOptions.Regex ? replaceOptions.FindWhat : null);
					success = replaceResult.Succeeded;
				}
			}

			if (success)
			{
				row.SourceSegment = replaceResult.Segment;
				row.Dirty = true;
				row.Updated = true;

				if (replaceOptions.SaveAndUpdateUI)
				{
					InvokeHelper.SyncInvoke(DocumentControl, () => DocumentControl.UpdateDataBinderView());
					SaveDocument(true);

					IEditBox eb = DocumentControl.ActiveEditBox;
					if (DocumentControl.ActiveRowIndex == p.Row && eb != null)
					{
						InvokeHelper.SyncInvoke(DocumentControl, () => eb.TrackedSetCaret(p.CharPos + replaceResult.Length));
					}
				}
			}
			return replaceResult;
		}

		#endregion IReplaceable member implementation
	}
}
