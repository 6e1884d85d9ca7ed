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
	/// The bilingual reference document shown in a BiLingDocumentControl: the rows of 016's BiLingDocumentCore,
	/// saved through the document's storage service, with the undo/redo lists of its grid and a preview source.
	/// The GUI form of 016's older RentaZo.ReferenceDocuments.BiLingDocument (as AlignmentDocument is of 016's
	/// AlignmentDocument); written from that copy and from its callers (BiLingDocumentControl, BiLingGrid, 120).
	/// </summary>
	public class BiLingDocument : Document, IPreviewDataSource, ISearchable, IReplaceableExt
	{
		/// <summary>
		/// After a split or join, oldLen stored rows starting at pos are replaced by newLen rows on the next save.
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

		protected BiLingDocumentCore docCore;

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

		private Dictionary<Guid, string> previewPaths;
		private Dictionary<Guid, TagDefinition> tagDefinitions;

		/// <summary>
		/// Raised when the document itself changed the undo/redo lists (a full copy was closed, the lists were cleared).
		/// </summary>
		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

		public BiLingDocument() { }

		public BiLingDocument(RefDocInfo docInfo)
		{
			if (docInfo.DocType != RefDocType.Bilingual)
			{
				throw new ArgumentException("DocType is not Bilingual");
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

		protected BiLingDocumentControl DocumentControl
		{
			get { return (BiLingDocumentControl)this.documentControl; }
		}

		internal void DoSetStatusStripItems(params ToolStripItem[] items)
		{
			base.SetStatusStripItems(items);
		}

		public Guid DocumentGuid
		{
			get { return docInfo == null ? Guid.Empty : docInfo.ID; }
		}

		public bool SupportsBasicFormatting
		{
			get { return true; }
		}

		public bool SupportsSuperSubScript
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
				this.docCore = new BiLingDocumentCore(p.DocumentInfo, storageService);
				this.DocumentPreviewDataProviders = new DocumentPreviewDataProviderContainer(docInfo.TargetLangCode, this);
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
			List<BiLingRowData> data = docCore.Data;
			// New storage gets every row in one call.
			if (!storageService.StorageDocumentExists)
			{
				docCore.CreateSaveDocument(storageService);
				return true;
			}

			if (replaceRange == null)
			{
				// With no pending split or join, only dirty rows are sent one by one. Any failure discards local edits by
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
							i > 0 ? data[i - 1].SourceSegment : null, i < data.Count - 1 ? data[i + 1].SourceSegment : null,
							i > 0 ? data[i - 1].TargetSegment : null, i < data.Count - 1 ? data[i + 1].TargetSegment : null);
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
					updatePreviewSegmentRange(i, 1);
				}
			}
			else
			{
				// After a split or join, oldLen stored rows starting at pos are replaced by newLen rows of the document.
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
				updatePreviewSegmentRange(replaceRange.pos, replaceRange.newLen);
				// Cleared only after a successful replace; on failure the reload rebuilds the rows from storage.
				replaceRange = null;
			}
			return true;
		}

		/// <summary>
		/// The stored rows from pos to pos+oldLen are replaced by the document's rows from pos to pos+newLen, with
		/// the context hashes of the new rows and of their neighbours.
		/// </summary>
		private StorageDiffRange makeStorageDiffRange(int pos, int oldLen, int newLen)
		{
			List<BiLingRowData> data = docCore.Data;
			DocumentRow[] newRows = new DocumentRow[newLen];
			uint[] srcContextHashes = new uint[newLen];
			uint[] trgContextHashes = new uint[newLen];
			for (int i = 0; i < newLen; ++i)
			{
				newRows[i] = data[pos + i].CreateDocumentRow(pos + i);
				srcContextHashes[i] = storageService.GetContextHash(newRows[i].SourceSegment);
				trgContextHashes[i] = storageService.GetContextHash(newRows[i].TargetSegment);
			}
			uint srcBefore = pos > 0 ? storageService.GetContextHash(data[pos - 1].SourceSegment) : 0;
			uint trgBefore = pos > 0 ? storageService.GetContextHash(data[pos - 1].TargetSegment) : 0;
			uint srcAfter = pos + newLen < data.Count ? storageService.GetContextHash(data[pos + newLen].SourceSegment) : 0;
			uint trgAfter = pos + newLen < data.Count ? storageService.GetContextHash(data[pos + newLen].TargetSegment) : 0;
			return new StorageDiffRange((uint)pos, (uint)oldLen, newRows, srcContextHashes, trgContextHashes, srcBefore, trgBefore, srcAfter, trgAfter);
		}

		/// <summary>
		/// Replaces the rows with the stored rows, jumps to row 0 and refreshes the preview. On success it returns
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
				updatePreviewSegmentRange(0, RowCount);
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

		private void updatePreviewSegmentRange(int startIndex, int length)
		{
			BiLingDocumentControl control = DocumentControl;
			if (control == null || control.IsDisposed || !control.IsHandleCreated)
			{
				return;
			}
			control.BeginInvoke(new SimpleDelegate(() => control.UpdatePreviewSegmentRange(startIndex, length, false)));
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

		public BiLingRowData GetDataRow(int rowIX)
		{
			return docCore.Data[rowIX];
		}

		public void SetDataRow(int rowIX, BiLingRowData value)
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

		/// <summary>
		/// Splits the source segment of a row at splitPos (a position in its final text) into two rows; the new row
		/// copies the comment, time, status and user of the split row and gets an empty target. Only the source
		/// column can be split.
		/// </summary>
		public bool SplitSegment(SourceOrTarget column, int rowToBeSplit, int splitPos)
		{
			List<BiLingRowData> data = docCore.Data;
			Veri.Fy(rowToBeSplit >= 0 && rowToBeSplit < data.Count, "");
			Veri.Fy(column == SourceOrTarget.Source, "");

			BiLingRowData row = data[rowToBeSplit];
			SegmentSplitResult segSplit = row.SourceSegment.SplitSegment(splitPos);
			// An invalid position (at either end of the text) gives no split, and no row is inserted.
			if (segSplit == null)
			{
				return false;
			}
			byte[] before = docCore.SeralizeForUndoRedo();

			BiLingRowTag tag = row.RowTag;
			// The second part starts its labels after the structural tags that went into the first part; if part 1
			// ends with a structural tag, that tag closes part 1.
			int first1 = tag.FirstStructuralTagLabel, last1 = tag.LastStructuralTagLabel;
			int first2 = tag.FirstStructuralTagLabel, last2 = tag.LastStructuralTagLabel;
			if (tag.FirstStructuralTagLabel != -1)
			{
				int middle = tag.FirstStructuralTagLabel + segSplit.NumOfStructuralTags1;
				last1 = Math.Max(first1, segSplit.LastCharIsStructTag ? middle - 1 : middle);
				first2 = Math.Min(last2, middle);
			}
			BiLingRowTag tag1 = new BiLingRowTag(tag.RowID, tag.Comment, tag.ContextID, tag.LastChanged, tag.UserName, tag.Status, first1, last1, tag.StartingWhitespaces, segSplit.EndingWS1);
			BiLingRowTag tag2 = new BiLingRowTag(tag.Comment, tag.ContextID, tag.LastChanged, tag.UserName, tag.Status, first2, last2, segSplit.StartingWS2, tag.EndingWhitespaces);

			data[rowToBeSplit] = new BiLingRowData(segSplit.Part1, row.TargetSegment, tag1);
			data[rowToBeSplit].Dirty = true;
			data.Insert(rowToBeSplit + 1, new BiLingRowData(segSplit.Part2, Segment.Empty, tag2));
			data[rowToBeSplit + 1].Dirty = true;

			// One stored row becomes two on the next save.
			replaceRange = new ReplaceRange(rowToBeSplit, 1, 2);
			addDocUndoItem(BiLingUndoRedoType.Row, rowToBeSplit, RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Split"), before);
			return true;
		}

		/// <summary>
		/// Joins the rows from first to last (inclusive) into the first one: source to source, target to target, with
		/// the whitespaces between them and a structural tag where a paragraph ends.
		/// </summary>
		public bool JoinSegments(int first, int last)
		{
			// Joining a row with itself changes nothing and succeeds.
			if (first == last)
			{
				return true;
			}
			List<BiLingRowData> data = docCore.Data;
			Veri.Fy(first < last, "");
			Veri.Fy(first >= 0 && first < data.Count - 1, "");
			Veri.Fy(last > 0 && last <= data.Count - 1, "");
			byte[] before = docCore.SeralizeForUndoRedo();

			SegmentBuilder src = new SegmentBuilder();
			SegmentBuilder trg = new SegmentBuilder();
			int firstLabel = -1, lastLabel = -1;
			for (int i = first; i <= last; ++i)
			{
				BiLingRowTag tag = data[i].RowTag;
				FormattedString startWs = i > first ? (tag.StartingWhitespaces ?? FormattedString.Empty) : FormattedString.Empty;
				FormattedString endWs = i < last ? (tag.EndingWhitespaces ?? FormattedString.Empty) : FormattedString.Empty;
				// A structural tag is added at a paragraph border between two joined rows.
				bool paragraphEnd = i < last && tag.LastStructuralTagLabel < data[i + 1].RowTag.FirstStructuralTagLabel;
				src.Append(startWs, data[i].SourceSegment, endWs, paragraphEnd);
				trg.Append(FormattedString.Empty, data[i].TargetSegment ?? Segment.Empty, FormattedString.Empty, false);
				if (tag.FirstStructuralTagLabel != -1)
				{
					if (firstLabel == -1)
					{
						firstLabel = tag.FirstStructuralTagLabel;
					}
					lastLabel = tag.LastStructuralTagLabel;
				}
			}

			BiLingRowTag firstTag = data[first].RowTag;
			BiLingRowTag newTag = new BiLingRowTag(firstTag.RowID, firstTag.Comment, firstTag.ContextID, firstTag.LastChanged, firstTag.UserName, firstTag.Status,
				firstLabel, lastLabel, firstTag.StartingWhitespaces, data[last].RowTag.EndingWhitespaces);
			data[first] = new BiLingRowData(src.ToSegment(), trg.ToSegment(), newTag);
			data[first].Dirty = true;
			// Removes last-first rows. Example: first 3 and last 6 remove rows 4 to 6.
			data.RemoveRange(first + 1, last - first);

			replaceRange = new ReplaceRange(first, last - first + 1, 1);
			string undo = string.Format(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.JoinedN"), (last - first + 1).ToString());
			addDocUndoItem(BiLingUndoRedoType.Row, first, undo, before);
			return true;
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

		public BiLingUndoRedoType TopUndoType
		{
			get { return undoList[undoList.Count - 1].Type; }
		}

		public BiLingUndoRedoType TopRedoType
		{
			get { return redoList[redoList.Count - 1].Type; }
		}

		/// <summary>
		/// A new step from the grid (an edit box edit or a comment change): it goes on the undo list and the redo
		/// list is dropped.
		/// </summary>
		public void UndoRedoChanged(BiLingUndoRedoItem item)
		{
			if (item == null)
			{
				return;
			}
			undoList.Add(item);
			redoList.Clear();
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
		/// Folds the edit-box steps on top of the undo list into one step per row and edit box, as far as their own
		/// items allow merging.
		/// </summary>
		public void MergeEditEBOperations()
		{
			for (int i = undoList.Count - 1; i > 0; --i)
			{
				BiLingUndoEBItem next = undoList[i] as BiLingUndoEBItem;
				BiLingUndoEBItem prev = undoList[i - 1] as BiLingUndoEBItem;
				if (next == null || prev == null)
				{
					break;
				}
				if (next.RowIndex != prev.RowIndex || next.EditBox != prev.EditBox || !next.Item.CanMergeWithPrevious(prev.Item))
				{
					continue;
				}
				prev.Item.MergeIntoMe(next.Item);
				undoList.RemoveAt(i);
			}
		}

		/// <summary>
		/// Moves the top edit-box step to the redo list; the control plays it back on the edit box eb (1: source,
		/// else target). Returns the row of the step, or -1 when the top step is not an edit-box step.
		/// </summary>
		public int UndoLastEB(out IRowUndoRedoItem euri, out int eb)
		{
			euri = null;
			eb = 0;
			BiLingUndoEBItem item = popTop(undoList) as BiLingUndoEBItem;
			if (item == null)
			{
				return -1;
			}
			redoList.Add(item);
			euri = item.Item;
			eb = item.EditBox;
			return item.RowIndex;
		}

		public int RedoLastEB(out IRowUndoRedoItem euri, out int eb)
		{
			euri = null;
			eb = 0;
			BiLingUndoEBItem item = popTop(redoList) as BiLingUndoEBItem;
			if (item == null)
			{
				return -1;
			}
			undoList.Add(item);
			euri = item.Item;
			eb = item.EditBox;
			return item.RowIndex;
		}

		public int UndoLastComment(out BiLingUndoComment comment)
		{
			comment = popTop(undoList) as BiLingUndoComment;
			if (comment == null)
			{
				return -1;
			}
			redoList.Add(comment);
			return comment.RowIndex;
		}

		public int RedoLastComment(out BiLingUndoComment comment)
		{
			comment = popTop(redoList) as BiLingUndoComment;
			if (comment == null)
			{
				return -1;
			}
			undoList.Add(comment);
			return comment.RowIndex;
		}

		/// <summary>
		/// Undoes the top row or document step (split, join, replace all) by putting back the rows it kept, and saves
		/// them. Returns the row of the step, or -1.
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
			BiLingRowData[] restored = ByteBuffer.CreateAndCompactLoadArray<BiLingRowData>(rows, true, b => new BiLingRowData(b));
			docCore.Data.Clear();
			docCore.Data.AddRange(restored);
			foreach (BiLingRowData row in docCore.Data)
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
			return position.Side != DocumentEditPosition.SourceSide ? docCore.Data[position.Row].TargetSegment : docCore.Data[position.Row].SourceSegment;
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
			bool sourceSide = p.Side == DocumentEditPosition.SourceSide;
			BiLingRowData row = docCore.Data[p.Row];
			Segment s = sourceSide ? row.SourceSegment : row.TargetSegment;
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
				if (sourceSide)
				{
					row.SourceSegment = replaceResult.Segment;
				}
				else
				{
					row.TargetSegment = replaceResult.Segment;
				}
				row.Dirty = true;
				row.Updated = true;

				if (replaceOptions.SaveAndUpdateUI)
				{
					InvokeHelper.SyncInvoke(DocumentControl, () => DocumentControl.UpdateDataBinderView());
					SaveDocument(true);

					IEditBox eb = DocumentControl.ActiveEditBox;
					int side = DocumentControl.ActiveColumn == SourceOrTarget.Source ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide;
					if (DocumentControl.ActiveRowIndex == p.Row && side == p.Side && eb != null)
					{
						InvokeHelper.SyncInvoke(DocumentControl, () => eb.TrackedSetCaret(p.CharPos + replaceResult.Length));
					}
				}
			}
			return replaceResult;
		}

		#endregion IReplaceable member implementation

		#region IPreviewDataSource Members

		public DocumentPreviewDataProviderContainer DocumentPreviewDataProviders { get; private set; }

		public string SourceLangCode
		{
			get { return docInfo.SourceLangCode; }
		}

		public string TargetLangCode
		{
			get { return docInfo.TargetLangCode; }
		}

		public IEnumerable<Guid> MemberDocumentGuids
		{
			get { return new Guid[] { DocumentGuid }; }
		}

		public Dictionary<Guid, string> PreviewPaths
		{
			get
			{
				if (previewPaths == null)
				{
					previewPaths = new Dictionary<Guid, string>();
					previewPaths.Add(DocumentGuid, docCore.PreviewFolder);
				}
				return previewPaths;
			}
		}

		public Dictionary<Guid, TagDefinition> TagDefinitions
		{
			get
			{
				if (tagDefinitions == null)
				{
					tagDefinitions = new Dictionary<Guid, TagDefinition>();
					tagDefinitions.Add(DocumentGuid, storageService == null ? null : storageService.TagDefinition);
				}
				return tagDefinitions;
			}
		}

		public bool SourceRTL
		{
			get { return LanguageData.IsRTL(docInfo.SourceLangCode); }
		}

		/// <summary>
		/// Follows the source language, as the preview of a bilingual reference document is built from its source.
		/// </summary>
		public bool TargetRTL
		{
			get { return SourceRTL; }
		}

		public int AllRowCount
		{
			get { return RowCount; }
		}

		public TranslationRowForPreview GetRowForPreview(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= RowCount)
			{
				return null;
			}
			BiLingRowData row = docCore.Data[rowIndex];
			ExternalPreviewInfo externalPreviewInfo = storageService == null ? null : storageService.ExternalPreviewInfo;
			int[] labels = row.RowTag.StructuralTagLabels.ToArray();
			string[] externalPrevIds = labels.Select(l => externalPreviewInfo == null ? null : externalPreviewInfo.GetExternalPreviewId(l)).ToArray();
			bool confirmed = row.RowTag.Status != BiLingRowStatusValues.NotConfirmed;
			return new TranslationRowForPreview(row.SourceSegment, row.TargetSegment, labels, externalPrevIds,
				row.RowTag.StartingWhitespaces, row.RowTag.EndingWhitespaces, confirmed, rowIndex, DocumentGuid, docInfo.Name, docInfo.Name);
		}

		public TranslationRowForPreview GetRowForPreview(Guid rowGuid)
		{
			for (int i = 0; i < RowCount; ++i)
			{
				if (docCore.Data[i].RowTag.RowID == rowGuid)
				{
					return GetRowForPreview(i);
				}
			}
			return null;
		}

		public string GetTagContentForPreview(Guid documentGuid, string mqTag)
		{
			return string.Empty;
		}

		public PreviewProperty[] GetPreviewProperties(Guid documentGuid, int[] structuralLabels)
		{
			return new PreviewProperty[0];
		}

		public bool HasDocumentLevelPreviewProperty(Guid documentGuid, string propertyName)
		{
			return false;
		}

		#endregion IPreviewDataSource Members
	}
}
