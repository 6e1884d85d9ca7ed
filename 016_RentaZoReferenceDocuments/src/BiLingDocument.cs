/*
 * Holds a bilingual reference document as an in-memory list of rows loaded from a storage service,
 * and writes edits back to that service. OnOpenDocument attaches the storage service and loads
 * every row. It tracks the newest modification time in LastChanged and, for writable local
 * documents, starts an edit session. SplitSegment and JoinSegments change the row list and record
 * one pending ReplaceRange, which the next OnSaveDocument sends as a single ReplaceRows call;
 * otherwise saving sends each dirty row on its own. A storage failure while saving leads to
 * reloadDocument, which either rebuilds the rows or closes the document. The preview members
 * expose rows and tag settings to a preview view, which is refreshed through the delegates handed
 * in by SetFillPreviewDelegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.GUI;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Application;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments.GUI;
using Bridarix.Utils.Delegates;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using Segment = RentaZo.CoreStructures.Segment;
using Log = Bridarix.Utils.Log;


namespace RentaZo.ReferenceDocuments.Legacy
{
	[Serializable]
	public class BiLingDocument : CorpusDocumentBase // the older IPreviewDataProvider (PreviewPath, _source, ...) is in no part: its members stay public
	{
		/// <summary>
		/// Hides the base member and is set in OnOpenDocument from the corpus or document read-only
		/// flag; when true, OnSaveDocument writes nothing and reports success.
		/// </summary>
		private new bool readOnly;

		/// <summary>
		/// Last row index passed to GotoRow, stored even when no control is attached; it stays -1
		/// until GotoRow is called.
		/// </summary>
		internal int postponedGotoRow = -1;

		private String previewFolder;

		private List<BiLingRowData> data;

		/// <summary>
		/// The single pending structural change from a split or join; a later split or join
		/// replaces it, and a successful ReplaceRows in OnSaveDocument clears it.
		/// </summary>
		private ReplaceRange replaceRange;

		private DateTime lastChanged = DateTime.MinValue;
		public DateTime LastChanged {
			get {
				return lastChanged;
			}

			set {
				lastChanged = value;
			}
		}
		/// <summary>
		/// Keeps LastChanged at the maximum time seen, so an older row time never lowers it; this
		/// value is what BeginEditMode is given.
		/// </summary>
		private void ActualizeChanged(DateTime time)
		{
			LastChanged = (time > LastChanged) ? time : LastChanged;
		}

		/////////////////////////////
		// Constructor
		/////////////////////////////

		public BiLingDocument()
			: base()
		{
		}
		/// <summary>
		/// Accepts only bilingual document info and links that info back to this instance through
		/// docInfo.Document.
		/// </summary>
		public BiLingDocument(RefDocInfo docInfo)
		{
			if (docInfo.DocType != RefDocType.Bilingual) {
				throw new ArgumentException("DocType is not Bilingual");
			}
			this.DocInfo = docInfo;
			this.Name = docInfo.Name;
			docInfo.Document = this;
		}
		//////////////////////////////////
		// Implementation of DocumentBase
		//////////////////////////////////

		public override bool OnNewDocument(string name)
		{
			Name = name;
			return true;
		}


		internal ToolStripItem[] DocStatusStripItems {
			get {
				return statusStripItems;
			}

			set {
				statusStripItems = value;
			}
		}
		protected BiLingDocumentControl DocumentControl
		{
			get
			{
				return (BiLingDocumentControl)this.documentControl;
			}
		}
		/// <summary>
		/// Unsubscribes the timeout handler before disposing the storage service, so the closed
		/// document gets no later callback; any exception is logged and swallowed so that
		/// base.OnCloseDocument still runs.
		/// </summary>
		public override void OnCloseDocument()
		{
			if (this.DocInfo != null) {
				this.DocInfo.Document = null;
			}

			try {
				if (this.DocumentStorageService != null) {
					this.DocumentStorageService.OnEditSessionTimeout -= new EditSessionTimeoutDelegate(this.onEditSessionTimeout);
					((IDisposable)this.DocumentStorageService).Dispose();
					this.DocumentStorageService = null;
				}
			} catch (Exception ex) {
				Log.WriteWarning("Exception eaten when closing a document", ex);
			}

			base.OnCloseDocument();
		}

		private bool editMode = false;
		[Browsable(false)]
		public bool EditMode
		{
			get
			{
				return editMode;
			}
			set
			{
				editMode = value;

			}
		}
		/// <summary>
		/// Returns whether edit mode is on after the call. To turn it on, the storage is asked to
		/// begin editing at LastChanged; if it refuses, the document is silently reloaded, which
		/// refreshes LastChanged, and the request is retried once, and any exception gives false.
		/// To turn it off, EndEditMode failures are reported, but only logged when the server is
		/// unavailable, and the flag is cleared anyway.
		/// </summary>
		public bool SetEditMode(bool value)
		{
			if (value) {
				if (!editMode) {
					try {
						if (!this.DocumentStorageService.BeginEditMode(LastChanged)) {
							reloadDocument(true);
							if (!this.DocumentStorageService.BeginEditMode(LastChanged)) {
								return false;
							}
						}
					} catch {
						return false;
					}

					editMode = true;
					return true;
				} else {
					return true;
				}
			} else if (editMode) {
				try {
					this.DocumentStorageService.EndEditMode();
				} catch (Exception ex) {
					if (ClientCorpusManager.IsServerUnavailableException(ex)) {
						Log.WriteError("EndEditMode() failed because server is not available.", ex);
					} else {
						string s = "EndEditMode() failed";
						RentazoAppException ex2 = new RentazoAppException(s, ex);
						ExceptionHandler.Instance.Process(ex2);
					}
				}

				editMode = false;
				return false;
			} else {
				return false;
			}
		}

		private SimpleDelegate fillPreviewSegmentsDelegate;
		private SimpleDelegateIntIntParam fillPreviewSegmentRangeDelegate;
		/// <summary>
		/// openParam must be a CorpusDocumentOpenParam, or the cast throws; the timeout handler is
		/// attached before any rows are loaded.
		/// </summary>
		public override void OnOpenDocument(object openParam)
		{
			CorpusDocumentOpenParam param = (CorpusDocumentOpenParam)openParam;

			this.DocInfo = param.DocumentInfo;
			this.Name = DocInfo.Name;
			this.DocumentStorageService = param.DocumentStorageService;
			this.DocumentStorageService.OnEditSessionTimeout += new EditSessionTimeoutDelegate(this.onEditSessionTimeout);

			try {
				data = new List<BiLingRowData>();

				DocumentRow[] docRows = this.DocumentStorageService.RetrieveDocument();
				for (int i = 0;i != docRows.Length;++i) {
					BiLingRowData newOne = new BiLingRowData(docRows[i]);
					this.ActualizeChanged(newOne.RowTag.LastChanged);
					data.Add(newOne);
				}

				if (param.RowIndex != -1) {
					this.GotoRow(param.RowIndex);
				}
				this.previewFolder = this.DocumentStorageService.GetPreviewFolder();
			} catch {
				// On a load failure an open edit session is ended, with its own errors ignored,
				// and the original exception is rethrown.
				if (EditMode) {
					try {
						this.DocumentStorageService.EndEditMode();
					} catch {}
				}
				throw;
			}

			editMode = false;
			// An edit session starts automatically only when neither corpus nor document is
			// read-only and the storage is local; editMode then takes whatever BeginEditMode
			// returns.
			readOnly = this.DocInfo.MyCorpusInfo.ReadOnly || this.DocInfo.ReadOnly;
			if (!this.DocInfo.MyCorpusInfo.ReadOnly && !this.DocInfo.ReadOnly && this.DocumentStorageService.IsLocalDocument) {
				editMode = this.DocumentStorageService.BeginEditMode(LastChanged);
			}
		}

		public override void OnCleanup(string workingDirectory)
		{
		}

		public override void OnAfterImport()
		{
			// Do nothing.
		}

		/// <summary>
		/// pos is the first row, oldLen is how many stored rows are replaced, and newLen is how
		/// many rows now sit in Data at pos; a split of row 4 gives (4,1,2), and a join of rows 3
		/// to 5 gives (3,3,1).
		/// </summary>
		[Serializable]
		internal class ReplaceRange {
			internal int pos, oldLen, newLen;
			internal ReplaceRange(int pos, int oldLen, int newLen) {
				this.pos = pos;
				this.oldLen = oldLen;
				this.newLen = newLen;
			}
		}

		/// <summary>
		/// onlyDirty is ignored; OnSaveDocument always picks the write path itself.
		/// </summary>
		public void SaveDocument(bool onlyDirty)
		{
			OnSaveDocument("");
		}
		public override bool OnSaveDocument(string dummy)
		{
			if (readOnly) return true;

			// Pending edits in the control are flushed first, so the rows written below hold the
			// latest text.
			if (DocumentControl != null && !DocumentControl.IsDisposed) {
				DocumentControl.FlushAllEditedData();
			}

			// With no stored document yet, every row is created in one call, and LastChanged rises
			// to the newest source, target or tag time among the rows.
			if (!this.DocumentStorageService.StorageDocumentExists) { 
				DocumentRow[] docRows = new DocumentRow[Data.Count];
				for (int i=0; i!=docRows.Length; ++i) {
					docRows[i] = Data[i].CreateDocumentRow(i);
					if (docRows[i].SourceSegModifTime > this.lastChanged) {
						this.lastChanged = docRows[i].SourceSegModifTime;
					}
					if (docRows[i].TargetSegModifTime > this.lastChanged) {
						this.lastChanged = docRows[i].TargetSegModifTime;
					}
					if (docRows[i].TagModifTime > this.lastChanged) {
						this.lastChanged = docRows[i].TagModifTime;
					}
					Data[i].Updated = true;
				}
				this.DocumentStorageService.CreateDocument(docRows);
			}
			else
			{
				// Without a structural change, each dirty row is updated on its own with the
				// source and target segments of its neighbours, passing null at the first and last
				// row. A failure stops the loop and reloads; rows written before the failure stay
				// stored.
				if (replaceRange == null) {
					for (int i=0; i<Data.Count; ++i) {
						if (Data[i].Dirty) {
							DocumentRow docRow = Data[i].CreateDocumentRow(i);
							RowTagBase docRowTag = null;
							try {
								docRowTag = DocumentStorageService.SharpUpdateRow(docRow, Data[i].RowTag.ContextID, i > 0 ? Data[i-1].SourceSegment : null, i < Data.Count-1 ? Data[i+1].SourceSegment : null, i > 0 ? Data[i-1].TargetSegment : null, i < Data.Count-1 ? Data[i+1].TargetSegment : null);
							} catch {
								return reloadDocument(false);
							}
							Data[i].RowTag.LastChanged = docRowTag.LastChanged;
							this.ActualizeChanged(docRowTag.LastChanged);
							Data[i].RowTag.UserName = docRowTag.UserName;
							Data[i].Updated = true;

							// fill preview segments
							this.UpdatePreviewSegment(i);
						}
					}
				} else {
					// Only the newLen rows now at pos are sent, replacing oldLen stored rows; for
					// a join of rows 3 to 5, one row replaces three stored rows.
					DocumentRow[] docRows = new DocumentRow[replaceRange.newLen];
					for (int i=0; i<replaceRange.newLen; ++i) {
						docRows[i] = Data[replaceRange.pos+i].CreateDocumentRow(replaceRange.pos+i);
					}
					RowTagBase[] docRowTags = null;
					try {
						docRowTags = DocumentStorageService.ReplaceRows(new StorageDiffRange[] { new StorageDiffRange((uint)replaceRange.pos, (uint)replaceRange.oldLen, docRows) })[0];
					} catch {
						return reloadDocument(false);
					}
					for (int i=0; i<docRowTags.Length; ++i) {
						Data[replaceRange.pos+i].RowTag.LastChanged = docRowTags[i].LastChanged;
						this.ActualizeChanged(docRowTags[i].LastChanged);
						Data[replaceRange.pos+i].RowTag.UserName = docRowTags[i].UserName;
						Data[replaceRange.pos+i].Updated = true;

						// fill preview segments
						this.UpdatePreviewSegment(replaceRange.pos+i);
					}
					// Cleared only after a successful replace; on failure the reload rebuilds Data
					// from storage instead.
					replaceRange = null;
				}
			}
			return true;
		}
		/// <summary>
		/// Replaces Data with the stored rows, selects row 0 and queues a full preview refill on
		/// the control. A null result counts as failure. On success it warns the user unless silent
		/// is set and returns true; on failure it reports the error, closes the document through
		/// the main window manager and returns false.
		/// </summary>
		private bool reloadDocument(bool silent)
		{
			bool retValue = false;
			try {
				DocumentRow[] docRows = DocumentStorageService.RetrieveDocument();
				if (docRows == null) {
					throw new ArgumentNullException();
				}
				this.Data = new List<BiLingRowData>();
				for (int i=0; i!=docRows.Length; ++i) {
					BiLingRowData newOne = new BiLingRowData(docRows[i]);
					this.ActualizeChanged(newOne.RowTag.LastChanged);
					this.Data.Add(newOne);
					Data[i].Updated = true;
				}
				this.GotoRow(0);
				this.DocumentControl.BeginInvoke(this.fillPreviewSegmentsDelegate);
				retValue = true;
			} catch (Exception ex) {
				String msg = "RetrieveDocument() failed.";
				RentazoAppException ex2 = new RentazoAppException(msg, ex);
				ExceptionHandler.Instance.Process(ex2);
			}
			if (retValue) {
				if (!silent) {
					String msg = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Message");
					String capt = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Caption");
					MouseCursor.Show();
					MessageBox.Show(AppModel.Instance.MainWindow, msg, capt, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return true;
			} else {
				MainWindowManager.Instance.OnCloseDocument(this, false);
				return false;
			}
		}

		public List<BiLingRowData> Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		public override void GotoRow(int rowIndex)
		{
			this.postponedGotoRow = rowIndex;
			if (DocumentControl != null) {
				DocumentControl.GotoRow(rowIndex);
			}
		}
		public override RefDocType RefDocumentType
		{
			get
			{
				return RefDocType.Bilingual;
			}
		}

		public void UpdatePreviewSegment(int ix)
		{
			// BeginInvoke needs a created window handle, so the refresh is skipped while the
			// control is missing, disposed or without a handle.
			if (this.DocumentControl == null || this.DocumentControl.IsDisposed || !this.DocumentControl.IsHandleCreated)
				return;
			// Queues a range refresh on the UI thread that starts at row ix and covers one row.
			this.DocumentControl.BeginInvoke(this.fillPreviewSegmentRangeDelegate, new object[] 
													{ix, 1});
		}
		#region Members of IPreviewDataProvider
		public String PreviewPath
		{
			get {
				return this.previewFolder;
			}
		}
		public Boolean IsDynamicView
		{
			get {
				return false;
			}
		}
		public bool AlignHighLightToTheTop
		{
			get {
				// True when there is no tag definition, as is ShowITagsInPreview; RawHTMLmode
				// defaults to false instead.
				return this.DocumentStorageService.TagDefinition == null || this.DocumentStorageService.TagDefinition.AlignHighLightToTheTop;
			}
		}
		public bool RawHTMLmode
		{
			get {
				return this.DocumentStorageService.TagDefinition != null && this.DocumentStorageService.TagDefinition.RawHTMLMode;
			}
		}
		public bool ShowITagsInPreview
		{
			get {
				return this.DocumentStorageService.TagDefinition == null || this.DocumentStorageService.TagDefinition.ShowITagsInPreview;
			}
		}
		public bool SourceRTL
		{
			get {
				return LanguageData.IsRTL(this.DocInfo.SourceLangCode);
			}
		}
		public bool TargetRTL
		{
			get {
				// Reports the source language direction; no target language is consulted.
				return this.SourceRTL;
			}
		}
		public IITagPreviewInformationProvider ITagPreviewInformationProvider(String path)
		{
			// Returns null: the storage keeps no filter configuration now (Corpus.Migrater turned it into the
			// TagDefinition above), so no inline-tag preview filter or converter can be named from it.
			return null;
		}
		public int RowCount
		{
			get {
				return this.Data.Count;
			}
		}
		public bool HasSegmentPart(int row, int segPartID)
		{
			foreach (int idx in Data[row].RowTag.StructuralTagLabels) {
				// Negative labels never match, so a negative segPartID always gives false.
				if (idx >= 0 && idx == segPartID) {
					return true;
				}
			}
			return false;
		}
		public List<int> GetSegmentPartIdxList(int row)
		{
			return new List<int>(Data[row].RowTag.StructuralTagLabels);
		}
		/// <summary> Used to get index list of merged segment parts </summary>
		public List<int> GetSegmentPartIndexesForPreview(int origRowIdx)
		{
			// Keeps only non-negative labels in their stored order; labels {-1, 2, 5} give {2, 5}.
			List<int> segmentPartIssueList = new List<int>();
			foreach (int find in Data[origRowIdx].RowTag.StructuralTagLabels) {
				if (find >= 0) {
					segmentPartIssueList.Add(find);
				}
			}
			return segmentPartIssueList;
		}
		public int SegmentCount
		{
			get {
				return this.Data.Count;
			}
		}
		public Segment _source(int i)
		{
			return this.Data[i].SourceSegment;
		}
		public Segment _target(int i)
		{
			// Returns null for every row, so only source segments reach the preview through these
			// accessors.
			return null;
		}

		public void SetFillPreviewDelegates(SimpleDelegate sd, SimpleDelegateIntIntParam sdii)
		{
			this.fillPreviewSegmentsDelegate = sd;
			this.fillPreviewSegmentRangeDelegate = sdii;
		}

		#endregion

		public bool SupportsBasicFormatting { get { return true; } }

		public bool SplitSegment(SourceOrTarget column, int rowToBeSplit, int splitPos, int tagNumToPos)
		{
			// Only the source column can be split; the method returns false without changing
			// anything when the segment refuses the split.
			Veri.Fy(rowToBeSplit >= 0 && rowToBeSplit < Data.Count);
			Veri.Fy(column == SourceOrTarget.Source);
			SegmentSplitResult sourceSegmentList = Data[rowToBeSplit].SourceSegment.SplitSegment(splitPos);
			if (sourceSegmentList == null) {
				return false;
			}

			// The new second row copies the original tag, taking its starting whitespace from the
			// split result and the original's ending whitespace. It gets an empty target, while
			// the first row keeps the whole original target.
			BiLingRowTag secondSegmentRowTag = new BiLingRowTag(Data[rowToBeSplit].RowTag.Comment, Data[rowToBeSplit].RowTag.ContextID, Data[rowToBeSplit].RowTag.LastChanged, Data[rowToBeSplit].RowTag.UserName, Data[rowToBeSplit].RowTag.Status, Data[rowToBeSplit].RowTag.FirstStructuralTagLabel, Data[rowToBeSplit].RowTag.LastStructuralTagLabel, sourceSegmentList.StartingWS2, Data[rowToBeSplit].RowTag.EndingWhitespaces);
			secondSegmentRowTag.Comment = Data[rowToBeSplit].RowTag.Comment;
			secondSegmentRowTag.LastChanged = Data[rowToBeSplit].RowTag.LastChanged;
			secondSegmentRowTag.Status = Data[rowToBeSplit].RowTag.Status;
			secondSegmentRowTag.UserName = Data[rowToBeSplit].RowTag.UserName;
			Data[rowToBeSplit].SourceSegment = sourceSegmentList.Part1;
			Data[rowToBeSplit].Dirty = true;
			Data.Insert(rowToBeSplit+1, new BiLingRowData(sourceSegmentList.Part2, Segment.Empty, secondSegmentRowTag));
			Data[rowToBeSplit+1].Dirty = true;

			replaceRange = new ReplaceRange(rowToBeSplit, 1, 2);
			return true;
		}

		public bool JoinSegments(int first, int last)
		{
			// Joining a row with itself changes nothing and records no replace range.
			if (first == last) {
				return true;
			}
			Veri.Fy(first < last);
			Veri.Fy(first >= 0 && first < Data.Count-1);
			Veri.Fy(last > 0 && last <= Data.Count-1);

			SegmentBuilder sourceSegmentList = new SegmentBuilder();
			SegmentBuilder targetSegmentList = new SegmentBuilder();
			for (int i=first; i<=last; ++i) {
				sourceSegmentList.AppendSegment(Data[i].SourceSegment);
				// Source and target text of every row from first to last is concatenated into the
				// first row, and missing targets count as empty.
				targetSegmentList.AppendSegment(Data[i].TargetSegment ?? Segment.Empty);
			}
			// The merged segments carry no split positions (the current Segment keeps none).
			Data[first].SourceSegment = sourceSegmentList.ToSegment();
			Data[first].TargetSegment = targetSegmentList.ToSegment();
			Data[first].Dirty = true;
			// Removes last-first rows after first; with first 2 and last 4, rows 3 and 4 are
			// removed.
			Data.RemoveRange(first+1, last-first+1-1);

			replaceRange = new ReplaceRange(first, last-first+1, 1);
			return true;
		}

		/// <summary>
		/// Raised by the storage service when the edit session expires. The flag is cleared without
		/// calling EndEditMode and the control drops its edit state. The view is refreshed only if
		/// the silent reload succeeded, because a failed reload has already closed the document.
		/// </summary>
		void onEditSessionTimeout()
		{
			Veri.Fy(this.EditMode);

			this.EditMode = false;
			this.DocumentControl.ClearEditMode();

			if (reloadDocument(true)) {
				this.DocumentControl.UpdateView();
			}
		}
	}
}
