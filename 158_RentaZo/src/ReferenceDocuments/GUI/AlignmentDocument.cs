/*
 * Holds an alignment document: a list of source aligner units, a list of target aligner units and
 * a collection of links between them, kept in memory and mirrored to stored rows through a
 * document storage service. Loading passes stored rows through BuildFromStorageData, which
 * rebuilds units and links and then calls convertToGridData to lay out grid rows and the
 * unit-to-row maps. Saving goes the other way: storageData flattens units and links into rows,
 * getDiff compares them with origRows, and saveDiff sends sorted ranges with neighbouring context
 * hashes to the storage service; Undo and Redo replay the same kind of ranges. Editing methods
 * (split, join, synchro, cross-link, insertion, link removal) change Links and userLinks in place
 * and set lastAction as the next undo name, and a later save persists them. A save writes only
 * while an edit session is held, which OnOpenDocument and SetEditMode request from the storage
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using Veri = RentaZo.Common.Veri;
using Diff = Bridarix.Utils.Diff;
using ApplicationExceptionHandling = Bridarix.Utils.Application.ExceptionHandler;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.Controls.FindReplace;
using RentaZo.TranslationEnvironment.FindReplace;
using RentaZo.Controls.EditBox;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using RentaZo.Languages;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using AlignmentLinkCollection = RentaZo.ReferenceDocuments.Common.AlignmentLinkCollection;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;
using Segment = RentaZo.CoreStructures.Segment;
using SubSegmentLookupInfo = RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Searchable and replaceable alignment document. Source, Target and Links live in the data
	/// struct, while GridData, GridRowFromSource and GridRowFromTarget are derived views that
	/// convertToGridData rebuilds each time units or links are reloaded.
	/// </summary>
	public class AlignmentDocument : Document, ISearchable, IReplaceable
	{
		/// <summary>
		/// Groups the in-memory alignment state that the Source, Target, Links and original path
		/// properties expose; because it is a struct held in a private field, those property
		/// setters write straight into the field.
		/// </summary>
		public struct AlignmentDocData
		{
			public AlignerUnitCollection source;
			public AlignerUnitCollection target;
			public AlignmentLinkCollection links;
			public string originalSourceDocPath;
			public string originalTargetDocPath;
		}

		/// <summary>
		/// OnSaveDocument raises the event after a successful save, passing the document control
		/// and an undo item built from the saved diff, so each save adds one entry to the undo
		/// history.
		/// </summary>
		public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);
		public event UndoRedoChangedHandler UndoRedoChanged;

		/// <summary>
		/// Gives other types in the assembly access to the protected base method that fills the
		/// status strip.
		/// </summary>
		internal void DoSetStatusStripItems(params ToolStripItem[] items)
		{
			base.SetStatusStripItems(items);
		}
        //
        // Persistent (serializable) members/properties.
        //
        protected AlignmentDocumentCore docCore;
		
		/// <summary>
		/// Null for a document built by the docInfo constructor until OnOpenDocument sets it.
		/// OnSaveDocument returns true without writing while it is null, and OnCloseDocument
		/// unsubscribes from it and disposes it.
		/// </summary>
		protected IDocumentStorageService storageService;

		/// <summary>
		/// Rows as last loaded or saved. getDiff compares them with fresh storageData output to
		/// find what a save must send, and BuildFromStorageData replaces the array and returns the
		/// previous one.
		/// </summary>
		protected AlignmentDocumentRow[] origRows;

		private AlignmentDocData data;
		public List<int> GridRowFromSource;     // for each source aligner unit index gives the corresponding index on the grid
		public List<int> GridRowFromTarget;     // for each target aligner unit index gives the corresponding index on the grid
		/// <summary>
		/// One entry per grid row. A row may show a source unit, a target unit or both, so the
		/// count can differ from either side's unit count.
		/// </summary>
		public List<AlignmentGUIRowData> GridData;     // maintain a grid data (in effect)

		/// <summary>
		/// Snapshot of storageData taken by SaveTopOfURChain. ConvertRowLevelURToDocLevel diffs the
		/// current rows against it to produce one document-level undo item.
		/// </summary>
		private AlignmentDocumentRow[] topOfURChain;  

		/// <summary>
		/// Per-unit link indices that live only while convertToGridData runs: it fills them, the
		/// add helpers read them, and it sets them back to null at the end. runAligner has locals
		/// of the same names that hold link objects instead.
		/// </summary>
		private int[] sourceLinks;
		private int[] targetLinks;
		/// <summary>
		/// True while the storage service has granted an edit session; OnSaveDocument writes
		/// nothing without it.
		/// </summary>
		private bool editMode;

		public string OriginalSourceDocPath
		{
			get { return data.originalSourceDocPath; }
			set { data.originalSourceDocPath = value; }
		}

		public string OriginalTargetDocPath
		{
			get { return data.originalTargetDocPath; }
			set { data.originalTargetDocPath = value; }
		}

        public AlignerUnitCollection Target
        {
            get
            {
                return data.target;
            }
            set
            {
                data.target = value;
            }
        }

        public AlignerUnitCollection Source
        {
            get
            {
                return data.source;
            }
            set
            {
                data.source = value;
            }
        }

		public AlignmentLinkCollection Links
        {
            get
            {
                return data.links;
            }
            set
            {
                data.links = value;
            }
        }
		public RefDocInfo DocInfo { 
			get { return docCore.DocInfo; }
		}

		internal IDocumentStorageService DocumentStorageService { 
			get { return storageService; }
		}

		/// <summary>
		/// Set on open from whether the open parameters report a local project context.
		/// </summary>
		internal bool ExportToTMAllowed { get; private set; }
        [NonSerialized]
        private TranslationEnvironment.TranslationEnvironment translationEnvironment;
        public TranslationEnvironment.TranslationEnvironment TranslationEnv 
		{ 
			get { return translationEnvironment; } 
			set { translationEnvironment = value; }
		}

		/// <summary>
		/// The row last requested through GotoRow, recorded even when no control exists yet; -1
		/// means no row was requested.
		/// </summary>
		internal int PostponedGotoRow = -1;
        internal string lastAction = "";        // this is the name for the next undo operation
        /// <summary>
        /// Copies of links created by explicit actions (synchro, insertion, cross-links made by the
        /// user). SplitSegment and JoinSegments shift their indices together with Links, and
        /// ReRunAlignerForMonolingualreview hands them to the aligner as previous user links.
        /// </summary>
        public HashSet<AlignmentLink> userLinks = new HashSet<AlignmentLink>();

        /// <summary>
        /// Creates a document with no core, storage service or grid data. Members that read them
        /// need OnOpenDocument to run first.
        /// </summary>
        public AlignmentDocument() { }

        /// <summary>
        /// Rejects infos of any other type, registers this object as the info's document and starts
        /// with empty source, target and link collections, so an import can fill them before the
        /// aligner runs.
        /// </summary>
        public AlignmentDocument(RefDocInfo docInfo)
        {
            if (docInfo.DocType != RefDocType.Alignment)
            {
                throw new ArgumentException("DocType is not Alignment");
            }
            docInfo.Document = this;
            // A new document (an import) starts with an empty core of its record (no original rows yet), as an opened one gets in OnOpenDocument.
            this.docCore = new AlignmentDocumentCore(docInfo, new List<TranslationRowImpl>(), new List<TranslationRowImpl>(), docInfo.StructuralAlignment);
            this.docCore.OrigRowInfo = new Dictionary<Guid, SourceRowInfo>();
            Name = docInfo.Name;
            data.source = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
            data.target = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
            data.links = new AlignmentLinkCollection(new List<AlignmentLink>());
            this.GridData = new List<AlignmentGUIRowData>();
            this.userLinks = new HashSet<AlignmentLink>();
        }

        //
        // Methods
        //

        public override bool OnSaveDocument(string ignored)
        {
            // Without a storage service there is nowhere to write, so the save counts as done.
            if (storageService == null)
            {
                return true;
            }

            // Moves text still being edited in the grid into the units before rows are built from
            // them.
            if (DocumentControl != null && !DocumentControl.IsDisposed)
            {
                DocumentControl.FlushAllEditedData();
            }

            bool errorDetected = false;
            // A link pointing past either unit list would make storageData index out of range. The
            // index check therefore stops the save, and the exception handler reports the error.
            try
            {
                Links.CheckIndices(Source.Count, Target.Count);
            }
            catch (Exception ex)
            {
                errorDetected = true;
                string msg = "Alignment document indices are corrupt";
                var mae = new RentazoAppException(msg, ex);
                ApplicationExceptionHandling.Instance.ProcessException(mae, true);
            }
            if (errorDetected)
            {
                return false;
            }

            // Outside an edit session nothing may be written, so the save reports failure.
            if (!EditMode)
            {
                return false;
            }

            // Rows are built from the current units and links, diffed against the previous rows,
            // and origRows moves forward before writing. When nothing changed, getDiff gives null
            // and saveDiff returns false, so an unchanged document also reports false. If writing
            // fails, saveDiff reloads from storage, which replaces origRows again.
            AlignmentDocumentRow[] storageData = this.storageData();
            var diff = this.getDiff(origRows, storageData);
            origRows = storageData;
            if (saveDiff(diff, storageData))
            {
                // The undo item carries the same diff that was written, so Undo and Redo can later
                // apply it in either direction.
                if (UndoRedoChanged != null)
                {
                    UndoRedoChanged(DocumentControl, new DocumentUndoRedoItem(diff, ref lastAction));
                }
                return true;
            }

            return false;
        }

		/// <summary>
		/// Turns one in-memory diff range into its storage form: the new rows, a context hash of
		/// each new row's source and target segment, and the hash of the nearest non-null source
		/// and target segment before and after the range in currentRows. ofs shifts adr.First,
		/// which counts in old-row positions, to where the range sits in currentRows. A side with
		/// no segment nearby keeps a hash of 0.
		/// </summary>
		private StorageDiffRange makeStorageDiffRange(AlignmentDiffRange adr, AlignmentDocumentRow[] currentRows, int ofs)
		{
			var newRows = new DocumentRow[adr.NewRows.Length];
			var tag1ContextHashes = new uint[adr.NewRows.Length];
			var tag2ContextHashes = new uint[adr.NewRows.Length];

			for (int i = 0; i < adr.NewRows.Length; ++i)
			{
				newRows[i] = adr.NewRows[i];
				tag1ContextHashes[i] = storageService.GetContextHash(adr.NewRows[i].SourceSegment);
				tag2ContextHashes[i] = storageService.GetContextHash(adr.NewRows[i].TargetSegment);
			}

			uint tag1ContextBefore = 0;
			uint tag2ContextBefore = 0;
			uint tag1ContextAfter = 0;
			uint tag2ContextAfter = 0;

			// Example: First 5 with ofs 2 starts the backward scan at row 6 of currentRows and
			// skips rows whose source segment is null, such as target-only cross-link rows.
			for (int i = (int)adr.First - 1 + ofs; i >= 0; --i)
			{
				if (currentRows[i].SourceSegment != null)
				{
					tag1ContextBefore = storageService.GetContextHash(currentRows[i].SourceSegment);
					break;
				}
			}

			for (int i = (int)adr.First - 1 + ofs; i >= 0; --i)
			{
				if (currentRows[i].TargetSegment != null)
				{
					tag2ContextBefore = storageService.GetContextHash(currentRows[i].TargetSegment);
					break;
				}
			}

			// The forward scan starts just past the new rows, because in currentRows those rows
			// take the place of the old ones.
			for (int i = (int)adr.First + adr.NewRows.Length + ofs; i < currentRows.Length; ++i)
			{
				if (currentRows[i].SourceSegment != null)
				{
					tag1ContextAfter = storageService.GetContextHash(currentRows[i].SourceSegment);
					break;
				}
			}

			for (int i = (int)adr.First + adr.NewRows.Length + ofs; i < currentRows.Length; ++i)
			{
				if (currentRows[i].TargetSegment != null)
				{
					tag2ContextAfter = storageService.GetContextHash(currentRows[i].TargetSegment);
					break;
				}
			}

			var result = new StorageDiffRange(adr.First, (uint)adr.OldRows.Length, newRows,
				tag1ContextHashes, tag2ContextHashes, tag1ContextBefore, tag2ContextBefore, tag1ContextAfter, tag2ContextAfter);

			return result;
		}

        /// <summary>
        /// Sorts the ranges by start, converts each one with a running offset, and passes them all
        /// to the storage service in one call. Any failure reloads the document from storage and
        /// returns false. On success the change times of the returned tags advance docCore's
        /// last-changed value, and docCore's data is reset to currentRows.
        /// </summary>
        private bool saveDiff(AlignmentDiffRange[] difference, AlignmentDocumentRow[] currentRows)
        {
            // Nothing to do
            if (difference == null)
			{
                return false;
			}

			RowTagBase[][] insertedRowTags = null;

			try
			{
                var sortedDifference = new AlignmentDiffRange[difference.Length];
                Array.Copy(difference, sortedDifference, difference.Length);

				// The running offset below is correct only when ranges are processed in row order.
				Array.Sort<AlignmentDiffRange>(sortedDifference, delegate(AlignmentDiffRange x, AlignmentDiffRange y)
				{
					return x.First.CompareTo(y.First);
				});

                var storageDiffs = new StorageDiffRange[difference.Length];
				// offset is the net number of rows gained by earlier ranges. Example: a range with
				// 3 old and 5 new rows, then a range with 1 old and 0 new rows, gives offset 0 for
				// the first range and 2 for the second.
				int offset = 0;

                for (int diffIndex = 0; diffIndex != sortedDifference.Length; ++diffIndex)
				{
                    var adr = sortedDifference[diffIndex];
					storageDiffs[diffIndex] = makeStorageDiffRange(adr, currentRows, offset);
					offset += adr.NewRows.Length - adr.OldRows.Length;
				}

				insertedRowTags = this.storageService.ReplaceRows(storageDiffs);
			}
			catch
			{
				// Rebuilds from the stored rows and tells the user. If even that fails,
				// reloadDocument closes the document.
				reloadDocument(false);
				return false;
			}

			// The storage service may return tags for inserted rows. Their change times feed
			// docCore's last-changed value, which later BeginEditMode calls receive.
			if (insertedRowTags != null)
			{
				foreach (RowTagBase[] rtbs in insertedRowTags)
				{
					if (rtbs != null)
					{
						foreach (RowTagBase rtb in rtbs)
						{
							docCore.ActualizeChanged(rtb.LastChanged);
						}
					}
				}
			}

			docCore.ResetData(currentRows);
            return true;
        }

        /// <summary>
        /// Replaces the in-memory state with rows read from storage. With silent false it also
        /// shows a warning and clears the control's undo/redo history, which referred to the rows
        /// being replaced. A thrown error or a null result closes the document and returns false.
        /// </summary>
        private bool reloadDocument(bool silent)
        {
            bool success = false;
            try
            {
                var rows = this.storageService.RetrieveDocument();
                if (rows != null)
                {
                    this.BuildFromStorageData(rows);
                    success = true;
                }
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
                    if (DocumentControl is AlignmentControlBase)
                    {
                        ((AlignmentControlBase)DocumentControl).ClearUndoRedo();
                    }
                }
                return true;
            }
            else
            {
                MainWindowManager.Instance.OnCloseDocument(this, false);
                return false;
            }
        }

		
		/// <summary>
		/// Compares two row arrays. For each differing stretch it copies out the removed old rows
		/// and the inserted new rows, keyed by the stretch's start in oldRows. It returns null
		/// rather than an empty array when the arrays match, and saveDiff treats null as nothing to
		/// save.
		/// </summary>
		private AlignmentDiffRange[] getDiff(AlignmentDocumentRow[] oldRows, AlignmentDocumentRow[] newRows)
        {
			Veri.Fy(EditMode, "");

            
            var diff = Diff.DiffArrays(oldRows, newRows);

            if (diff.Length > 0)
            {
                var result = new AlignmentDiffRange[diff.Length];
                for (int i = 0; i < diff.Length; ++i)
                {
                    // Example: StartA 4, deletedA 2, StartB 4, insertedB 3 gives a range at 4
                    // holding old rows 4-5 and new rows 4-6. An empty side is left as a
                    // zero-length array with no copy.
                    var oldRowsArr = new AlignmentDocumentRow[diff[i].deletedA];
                    if (oldRowsArr.Length != 0)
                    {
                        Array.Copy(oldRows, diff[i].StartA, oldRowsArr, 0, diff[i].deletedA);
                    }
                    var newRowsArr = new AlignmentDocumentRow[diff[i].insertedB];
                    if (newRowsArr.Length != 0)
                    {
                        Array.Copy(newRows, diff[i].StartB, newRowsArr, 0, diff[i].insertedB);
                    }
                    result[i] = new AlignmentDiffRange((uint)diff[i].StartA, oldRowsArr, newRowsArr);
                }
                return result;
            }
            else
            {
                return null;
            }
        }

		/// <summary>
		/// Stores the current rows as the top of the undo/redo chain.
		/// </summary>
		internal void SaveTopOfURChain()
        {
			// Must run before row-level edits start; otherwise ConvertRowLevelURToDocLevel has no
			// snapshot to diff against.
			this.topOfURChain = storageData();
        }

		/// <summary>
		/// The diff runs from the current rows to the snapshot, so the item's old rows are the
		/// current ones and its new rows are those of the snapshot. The undo name is set first
		/// because the item takes lastAction by ref.
		/// </summary>
		internal DocumentUndoRedoItem ConvertRowLevelURToDocLevel()
		{
			lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEdit");
			var diffs = this.getDiff(storageData(), topOfURChain);
			return new DocumentUndoRedoItem(diffs, ref lastAction);
		}

		/// <summary>
		/// Swaps old and new rows in each range so a diff can be written back the other way. Each
		/// range start moves by the net growth of the ranges before it, because the reversed starts
		/// must count in the rows before the undo, where earlier ranges still have their new
		/// length. Example: ranges at 2 (1 old, 3 new) and at 10 give starts 2 and 12.
		/// </summary>
		private AlignmentDiffRange[] reverse(AlignmentDiffRange[] diffs)
		{
			var result = new AlignmentDiffRange[diffs.Length];
			int offset = 0;

			for (int i = 0; i < diffs.Length; ++i)
			{
				var item = new AlignmentDiffRange(diffs[i].First + (uint)offset, diffs[i].NewRows, diffs[i].OldRows);
				result[i] = item;
				offset += diffs[i].NewRows.Length - diffs[i].OldRows.Length;
			}

			return result;
		}

        /// <summary>
        /// Rebuilds the row array from the current rows by putting each range's old rows back in
        /// place of its new rows. It then writes the reversed diff and rebuilds units, links and
        /// grid from the result. Ranges go in ascending order, each at its stored First, which
        /// counts in old rows: once the earlier ranges are restored, everything before the next
        /// range is back at its old position.
        /// </summary>
        public void Undo(IUndoRedoItem uri)
        {
			Veri.Fy(uri is DocumentUndoRedoItem, "");
			var diffs = (uri as DocumentUndoRedoItem).GetDiffs();

			if (diffs.Length > 0)
			{
				var rows = storageData();

				for (int i = 0; i < diffs.Length; ++i)
				{
					var diff = diffs[i];
					// Example: 20 rows and a range at 5 with 2 old and 3 new rows give 19 slots.
					// Rows 0-4 are copied, the 2 old rows go to 5-6, and rows 8-19 fill 7-18.
					var newRows = new AlignmentDocumentRow[(uint)rows.LongLength + diff.OldRows.LongLength - diff.NewRows.LongLength];

					if (diff.First > 0)
					{
						Array.Copy(rows, 0, newRows, 0, (long)diff.First);
					}

					if (diff.OldRows.Length > 0)
					{
						Array.Copy(diff.OldRows, 0, newRows, diff.First, diff.OldRows.LongLength);
					}

					if ((uint)rows.LongLength - diff.First - diff.NewRows.LongLength > 0)
					{
						Array.Copy(rows, diff.First + diff.NewRows.LongLength, newRows,
							diff.First + diff.OldRows.LongLength, (uint)rows.LongLength - diff.First - diff.NewRows.LongLength);
					}

					rows = newRows;
				}

				// If writing fails, saveDiff has already reloaded the document, so the grid keeps
				// what that reload built.
				if (!saveDiff(this.reverse(diffs), rows)) return;
                DocumentRow[] dr = rows;
                this.BuildFromStorageData(dr);              
			}
        }
        /// <summary>
        /// Mirror of Undo that puts each range's new rows in place of its old ones and writes the
        /// diff as stored. Ranges are applied from last to first so each First, which counts in old
        /// rows, stays valid: the rows before it have not changed yet.
        /// </summary>
        public void Redo(IUndoRedoItem uri)
        {
			Veri.Fy(uri is DocumentUndoRedoItem, "");
			var diffs = (uri as DocumentUndoRedoItem).GetDiffs();

			if (diffs.Length > 0)
			{
				var rows = this.storageData();

				for (int i = diffs.Length - 1; i >= 0; --i)
				{
					var diff = diffs[i];
					// Example: 20 rows and a range at 5 with 2 old and 3 new rows give 21 slots.
					// Rows 0-4 are copied, the 3 new rows go to 5-7, and rows 7-19 fill 8-20.
					var newRows = new AlignmentDocumentRow[(uint)rows.LongLength + diff.NewRows.LongLength - diff.OldRows.LongLength];
					if (diff.First > 0)
					{
						Array.Copy(rows, 0, newRows, 0, (long)diff.First);
					}

					if (diff.NewRows.Length > 0)
					{
						Array.Copy(diff.NewRows, 0, newRows, diff.First, diff.NewRows.LongLength);
					}

					if ((uint)rows.LongLength - diff.First - diff.OldRows.LongLength > 0)
					{
						Array.Copy(rows, diff.First + diff.OldRows.LongLength, newRows,
							diff.First + diff.NewRows.LongLength, (uint)rows.LongLength - diff.First - diff.OldRows.LongLength);
					}

					rows = newRows;
				}

				if (!saveDiff(diffs, rows)) return;
                DocumentRow[] dr = rows;
                this.BuildFromStorageData(dr);
            }
        }

		/// <summary>
		/// Works on one unit: col 1 selects the source side and any other value the target side. It
		/// returns at once when the unit has no split position list. Otherwise it drops the unit's
		/// link and, unless the user split or joined the unit, splits it again at each recorded
		/// position and tells Links about each new unit. Positions are taken from last to first, so
		/// the earlier positions still count from the start of the unit at index. The list is empty
		/// afterwards.
		/// </summary>
		public void RestoreOriginalSegments(int index, int col)
		{
			AlignerUnitCollection sc = (col == 1) ? this.Source : this.Target;
			if (sc[index].SplitPosList == null)
                return;

			this.Links.RemoveLinkFor(col, index);				
			var splitLine = sc[index].SplitPosList;
			if (!sc[index].SplitJoinByUser && splitLine.Count > 0)
			{
				int pos;
				do
				{
					pos = splitLine[splitLine.Count - 1];
					sc.SplitAlignerUnitCollection(index, pos);
					splitLine.RemoveAt(splitLine.Count - 1);

					this.Links.InsertSegmentBefore(col, index);
				} while (splitLine.Count > 0);
			}
		}

		/// <summary>
		/// Looks up every source unit and then every target unit in the termbase, and replaces each
		/// unit with a copy that keeps its segment, meta and split data but carries only the hits
		/// at least minimumLength long. Each copy gets a new Guid. With primaryOnly the lookup is
		/// limited to the primary termbase of the target language when one exists; otherwise the
		/// settings stay unrestricted.
		/// </summary>
		public void performTBLookUp(int minimumLength, bool primaryOnly)
		{
			var setting = new RentaZo.Termbase.TBLookupSettings(DocInfo.LanguagePair.ToLangCodePair(), true, true);
			if (primaryOnly)
			{
				var tbInfo = ProjectTermbaseServiceManager.TermbaseManager.GetPrimaryInfo(DocInfo.LanguagePair.Target.LangCode);
				if (tbInfo != null)
				{
					setting.TBIDs = new[] { tbInfo.Guid };
				}
			}
			for (int i = 0; i < Source.Count; i++)
			{
				var subSegLookupInfos = new List<SubSegmentLookupInfo>();
				var hits = ProjectTermbaseServiceManager.TermbaseManager.Lookup(Source[i].Segment, setting);
				foreach (TBHit hit in hits)
				{
					// Example: minimumLength 3 keeps a hit 5 characters long and drops one of 2.
					if (hit.LengthInSegment >= minimumLength)
					{
						var subSegLookupInfo = new SubSegmentLookupInfo(hit.StartPosInSegment, hit.LengthInSegment, hit.Entry.ID.ToString());
						subSegLookupInfos.Add(subSegLookupInfo);
					}
				}
				Source[i] = new AlignerUnit(Source[i].Segment, Source[i].Meta, Guid.NewGuid(), Source[i].SplitJoinByUser,
					Source[i].SplitPosList, subSegLookupInfos);
			}
			// The target pass uses the same settings with source-term lookup switched off.
			setting.SourceTermLookup = false;
			for (int i = 0; i < Target.Count; i++)
			{
				var subSegLookupInfos = new List<SubSegmentLookupInfo>();
				var hits = ProjectTermbaseServiceManager.TermbaseManager.Lookup(Target[i].Segment, setting);
				foreach (TBHit hit in hits)
				{
					if (hit.LengthInSegment >= minimumLength)
					{
						var subSegLookupInfo = new SubSegmentLookupInfo(hit.StartPosInSegment, hit.LengthInSegment, hit.Entry.ID.ToString());
						subSegLookupInfos.Add(subSegLookupInfo);
					}
				}
				Target[i] = new AlignerUnit(Target[i].Segment, Target[i].Meta, Guid.NewGuid(), Target[i].SplitJoinByUser,
					Target[i].SplitPosList, subSegLookupInfos);
			}
            
		}

		/// <summary>
		/// Entry point that runs the aligner without a progress form and drops the warning count.
		/// </summary>
		internal void RunAligner(AlignmentOptions alignOptions)
		{
			int tmp;
			runAligner (null, null, true, alignOptions, out tmp);
		}

        /// <summary>
        /// Saves first, so docCore's data matches the current units. It then groups stored rows by
        /// their original row Guid, skipping Guid.Empty; only groups with two or more rows become
        /// merge candidates, e.g. rows 3 and 4 sharing one Guid give the list [3, 4]. The aligner
        /// runs over the current units, links and user links, and its output replaces Source,
        /// Target and Links unless the job was cancelled.
        /// </summary>
        internal void ReRunAlignerForMonolingualreview()
        {
            this.SaveDocument();
            Dictionary<Guid, List<int>> sameTagGuyIndice = new Dictionary<Guid, List<int>>();
            Dictionary<Guid, List<int>> indiceToBeMerged = new Dictionary<Guid, List<int>>();
            for (int i = 0; i < this.docCore.Data.Count; i++)
            {
                if (this.docCore.Data[i].RowTag.OriginalRowGuid != Guid.Empty)
                {
                    if (sameTagGuyIndice.ContainsKey(this.docCore.Data[i].RowTag.OriginalRowGuid))
                    {
                        sameTagGuyIndice[this.docCore.Data[i].RowTag.OriginalRowGuid].Add(i);
                    }
                    else 
                    {
                        sameTagGuyIndice.Add(this.docCore.Data[i].RowTag.OriginalRowGuid, new List<int>() { i });
                    }
                }
            }
            foreach (var item in sameTagGuyIndice)
            {
                if(item.Value.Count > 1)
                    indiceToBeMerged.Add(item.Key, item.Value);
            }

            Aligner ali = new Aligner(Source.GetEnumerator(), Target.GetEnumerator(), Links, null, false, false, true);
            ali.MergabeableSrcIndices = indiceToBeMerged;
            ali.PreviousUserLinks = this.userLinks;

            ClientJobExecuter.ExecuteWithProgressForm<IGuiContext>(ali, this.parentForm, false, false);

            this.updateCurrentAlignerUnitsAndLinks(ali);
        }

		/// <summary>
		/// Flattens units and links into stored rows by walking the source and target lists in
		/// step. It first maps each unit to the index of the link naming it (-1 when none). Each
		/// pass then emits one row: a cross-linked unit alone, an unlinked or one-sided automatic
		/// unit alone, or a linked source/target pair together, and advances only the sides it
		/// used. All rows share one timestamp, which also becomes docCore's last-changed value.
		/// </summary>
		public AlignmentDocumentRow[] storageData()
        {
			DateTime now = DateTime.UtcNow;

            List<AlignmentDocumentRow> rows = new List<AlignmentDocumentRow>();

            // for each source aligner unit index gives the corresponding index in the Links array
            var sourceLinks = new int[Source.Count];
            for (int i = 0; i < Source.Count; ++i)
            {
                sourceLinks[i] = -1;
            }

            var targetLinks = new int[Target.Count];
            for (int i = 0; i < Target.Count; ++i)
            {
                targetLinks[i] = -1;
            }

            for (int i = 0; i < Links.Count; ++i)
            {
                if (Links[i].SourceIndex != -1)
                {
                    sourceLinks[Links[i].SourceIndex] = i;
                }
                if (Links[i].TargetIndex != -1)
                {
                    targetLinks[Links[i].TargetIndex] = i;
                }
            }
            int source_i = 0;
            int target_i = 0;

            while (source_i < Source.Count || target_i < Target.Count)
            {
                // -2 marks an exhausted side, so the checks below can tell 'no more units' apart
                // from 'unit without a link'.
                int linkSourceIndex = (source_i < Source.Count) ? sourceLinks[source_i] : -2;
                int linkTargetIndex = (target_i < Target.Count) ? targetLinks[target_i] : -2;

                // Cross-linked units go one per row. CrossGuid names the partner unit's row id,
                // which BuildFromStorageData uses to pair them again.
                if (linkSourceIndex >= 0 && Links[linkSourceIndex].Type == AlignmentLinkType.CrossLink)
                {
                    AlignmentRowTag tag = RowTag(linkSourceIndex, SourceOrTargetSide.Source, null, now, 
						Source[source_i].Meta, null, Source[source_i].SplitPosList, new List<int>(),
						Source[source_i].SubSegmentLookupInfos, new List<SubSegmentLookupInfo>());
                    // Rows whose source unit has an entry in the original row map carry the
                    // original row Guid and segment. The target-only cross-link branch looks up
                    // the map by the target unit's id.
                    if (docCore.OrigRowInfo.ContainsKey(Source[source_i].Meta.RowID))
                    {
                        tag.OriginalRowGuid = docCore.OrigRowInfo[Source[source_i].Meta.RowID].SourceRowGuid;
                        tag.OriginalSourceSegment = docCore.OrigRowInfo[Source[source_i].Meta.RowID].SourceSegment;
                    }

                    tag.Type = AlignmentLinkType.CrossLink;
                    if (Links[linkSourceIndex].TargetIndex >= 0)
                        tag.CrossGuid = Target[Links[linkSourceIndex].TargetIndex].Meta.RowID;
                    rows.Add(new AlignmentDocumentRow(rows.Count, Source[source_i].Segment, null, tag));
					source_i++;
                }
                else if (linkTargetIndex >= 0 && Links[linkTargetIndex].Type == AlignmentLinkType.CrossLink)
                {
                    AlignmentRowTag tag = RowTag(linkTargetIndex, SourceOrTargetSide.Target, null, now, 
						null, Target[target_i].Meta, new List<int>(), Target[target_i].SplitPosList,
						new List<SubSegmentLookupInfo>(), Target[target_i].SubSegmentLookupInfos);
                    if (docCore.OrigRowInfo.ContainsKey(Target[target_i].Meta.RowID))
                    {
                        tag.OriginalRowGuid = docCore.OrigRowInfo[Target[target_i].Meta.RowID].SourceRowGuid;
                        tag.OriginalSourceSegment = docCore.OrigRowInfo[Target[target_i].Meta.RowID].SourceSegment;
                    }

                    tag.Type = AlignmentLinkType.CrossLink;
                    if (Links[linkTargetIndex].SourceIndex >= 0)
                        tag.CrossGuid = Source[Links[linkTargetIndex].SourceIndex].Meta.RowID;
                    rows.Add(new AlignmentDocumentRow(rows.Count, null, Target[target_i].Segment, tag));
					target_i++;
                }
                else if (linkSourceIndex == -1 ||
                    (linkSourceIndex != -2 && Links[linkSourceIndex].Type == AlignmentLinkType.Auto
                    && Links[linkSourceIndex].TargetIndex == -1))
                {
                    // a source aligner unit with no link
                    Segment segment = Source[source_i].Segment;
                    AlignmentRowTag tag = RowTag(-1, SourceOrTargetSide.None, null, now, 
						Source[source_i].Meta, null, Source[source_i].SplitPosList, new List<int>(),
						Source[source_i].SubSegmentLookupInfos, new List<SubSegmentLookupInfo>());
                    if (docCore.OrigRowInfo.ContainsKey(Source[source_i].Meta.RowID))
                    {
                        tag.OriginalRowGuid = docCore.OrigRowInfo[Source[source_i].Meta.RowID].SourceRowGuid;
                        tag.OriginalSourceSegment = docCore.OrigRowInfo[Source[source_i].Meta.RowID].SourceSegment;
                    }

                    rows.Add(new AlignmentDocumentRow(rows.Count, segment, null, tag));
					source_i++;
                }
                else if (linkTargetIndex == -1 ||
                    (linkTargetIndex != -2 && Links[linkTargetIndex].Type == AlignmentLinkType.Auto
                    && Links[linkTargetIndex].SourceIndex == -1))
                {
                    // a target aligner unit with no link
                    Segment segment = Target[target_i].Segment;
                    AlignmentRowTag tag = RowTag(-1, SourceOrTargetSide.None, null, now, null, 
						Target[target_i].Meta, new List<int>(), Target[target_i].SplitPosList, 
						new List<SubSegmentLookupInfo>(), Target[target_i].SubSegmentLookupInfos);
                    rows.Add(new AlignmentDocumentRow(rows.Count, null, segment, tag));
					target_i++;
                }
                else
                {
                    // we have non-empty aligner units
                    Veri.Fy(linkSourceIndex >= 0, "");
                    Veri.Fy(linkTargetIndex >= 0, "");
                    if (linkSourceIndex != linkTargetIndex)
                    {
                        Veri.Fy(linkSourceIndex == linkTargetIndex,
                            string.Format("si={0} sl={1}[{2}]  ti={3} tl={4}[{5}]", source_i,
                            linkSourceIndex, Links[linkSourceIndex].Type,
                            target_i, linkTargetIndex, Links[linkTargetIndex].Type));
                    }
                    Veri.Fy(
                        Links[linkSourceIndex].Type == AlignmentLinkType.Auto ||
                        Links[linkSourceIndex].Type == AlignmentLinkType.Confirmed, "");

					AlignmentRowTag tag = RowTag(linkSourceIndex, SourceOrTargetSide.None, null, now,
						Source[source_i].Meta, Target[target_i].Meta, Source[source_i].SplitPosList, 
						Target[target_i].SplitPosList, Source[source_i].SubSegmentLookupInfos,
						Target[target_i].SubSegmentLookupInfos);
                    if (docCore.OrigRowInfo.ContainsKey(Source[source_i].Meta.RowID))
                    {
                        tag.OriginalRowGuid = docCore.OrigRowInfo[Source[source_i].Meta.RowID].SourceRowGuid;
                        tag.OriginalSourceSegment = docCore.OrigRowInfo[Source[source_i].Meta.RowID].SourceSegment;
                    }

					rows.Add(new AlignmentDocumentRow(rows.Count, Source[source_i].Segment, Target[target_i].Segment, tag));
					source_i++;
					target_i++;
				}
			}

            this.docCore.LastChanged = now;

            return rows.ToArray();
		}

		/// <summary>
		/// Builds the row tag from both sides' unit metadata, split positions and lookup hits. With
		/// a link index it copies the link's type and confidence and sets CrossGuid from the unit
		/// on the side named by other (Guid.Empty when that side is -1). With -1 the tag is
		/// automatic, with zero confidence and no cross Guid.
		/// </summary>
		private AlignmentRowTag RowTag(int lix, SourceOrTargetSide other,
			string user, DateTime lastChanged,
			RowMeta sourceRowMeta, RowMeta targetRowMeta,
			List<int> sourceSplitPosiitons, List<int> targetSplitpositions,
			List<SubSegmentLookupInfo> sourceSubSegmLIs, List<SubSegmentLookupInfo> targetSubSegmLIs)
		{
			var rowTag = new AlignmentRowTag(sourceRowMeta, targetRowMeta, sourceSplitPosiitons, targetSplitpositions,
									  sourceSubSegmLIs, targetSubSegmLIs, null);
            rowTag.UserName = user;
            rowTag.LastChanged = lastChanged;

            if (lix != -1)
            {
                rowTag.Type = Links[lix].Type;
                rowTag.Confidence = Links[lix].Confidence;

                switch (other)
                {
					case SourceOrTargetSide.Source:
                        rowTag.CrossGuid = Links[lix].SourceIndex == -1 ? Guid.Empty : Source[Links[lix].SourceIndex].Id;
                        break;
					case SourceOrTargetSide.Target:
                        rowTag.CrossGuid = Links[lix].TargetIndex == -1 ? Guid.Empty : Target[Links[lix].TargetIndex].Id;
                        break;
					case SourceOrTargetSide.None:
                        rowTag.CrossGuid = Guid.Empty;
                        break;
                }
            }
            else
            {
                rowTag.Type = AlignmentLinkType.Auto;
                rowTag.Confidence = 0f;
                rowTag.CrossGuid = Guid.Empty;
            }
            return rowTag;
		}

        /// <summary>
        /// Appends a grid row showing only source unit si and records its grid index. The row is
        /// marked as starting a section when the unit's section differs from the running section,
        /// which is then updated. Units are appended in order, so GridRowFromSource[si] is this
        /// row.
        /// </summary>
        private void addSource(ref int si, ref string section)
        {
            Veri.Fy(si < Source.Count, "");
            Veri.Fy(sourceLinks != null, "");
            Veri.Fy(sourceLinks.Length == Source.Count, "");
            bool newSection = false;
            if (section != Source.Section(si))
            {
                newSection = true;
                section = Source.Section(si);
            }
            Veri.Fy(si == GridRowFromSource.Count, "");
            GridRowFromSource.Add(GridData.Count);
            GridData.Add(new AlignmentGUIRowData(this, newSection, sourceLinks[si], si, -1));
            si++;
        }

        /// <summary>
        /// Target-side counterpart of addSource: the row holds target unit ti and no source unit.
        /// </summary>
        private void addTarget(ref int ti, ref string section)
        {
            Veri.Fy(ti < Target.Count, "");
            Veri.Fy(targetLinks != null, "");
            Veri.Fy(targetLinks.Length == Target.Count, "");
            bool newSection = false;
            if (section != Target.Section(ti))
            {
                newSection = true;
                section = Target.Section(ti);
            }
            Veri.Fy(ti == GridRowFromTarget.Count, "");
            GridRowFromTarget.Add(GridData.Count);
            GridData.Add(new AlignmentGUIRowData(this, newSection, targetLinks[ti], -1, ti));
            ti++;
        }

        /// <summary>
        /// Puts source si and target ti on one grid row and records the same grid index for both,
        /// using the source unit's link index for the row. Both counters advance, and the section
        /// mark follows the source unit.
        /// </summary>
        private void addBoth(ref int si, ref int ti, ref string section)
        {
            Veri.Fy(si < Source.Count, "");
            Veri.Fy(sourceLinks != null, "");
            Veri.Fy(sourceLinks.Length == Source.Count, "");
            Veri.Fy(ti < Target.Count, "");
            Veri.Fy(targetLinks != null, "");
            Veri.Fy(targetLinks.Length == Target.Count, "");
            bool newSection = false;
            Veri.Fy(Source.Section(si) == Target.Section(ti), "");
            if (section != Source.Section(si))
            {
                newSection = true;
                section = Source.Section(si);
            }
            Veri.Fy(si == GridRowFromSource.Count, "");
            Veri.Fy(ti == GridRowFromTarget.Count, "");
            GridRowFromSource.Add(GridData.Count);
            GridRowFromTarget.Add(GridData.Count);
            Veri.Fy(sourceLinks[si] == targetLinks[ti], "");
            GridData.Add(new AlignmentGUIRowData(this, newSection, sourceLinks[si], si, ti));
            si++;
            ti++;
        }

        /// <summary>
        /// Rebuilds GridData and the unit-to-row maps from Source, Target and Links. The per-unit
        /// link maps take every link except one-sided automatic ones, so such units are laid out as
        /// unlinked. The loop then places units section by section: cross-linked units first, each
        /// alone; a section's remaining units on one side before the other side enters it;
        /// same-section units side by side when both are unlinked or both are linked. With no units
        /// at all, GridData is cleared and the maps are left untouched.
        /// </summary>
        internal void convertToGridData()
        {
            Veri.Fy(GridData != null, "");
            GridData.Clear();

            // we can return if we got empty aligner unit collections 
            // so all further feng shui will be safe.
            if (Source.Count == 0 && Target.Count == 0)
                return;

            GridRowFromSource = new List<int>(Source.Count);
            GridRowFromTarget = new List<int>(Target.Count);

            sourceLinks = Enumerable.Repeat(-1, Source.Count).ToArray();
            targetLinks = Enumerable.Repeat(-1, Target.Count).ToArray();

            for (int i = 0; i < Links.Count; i++)
            {
                // if we have an empty aligner unit which is connected directly to the broadlinked in one
                // i think it's important to show them together in the grid (if we use the current logic
                // it appears to be an aligner unit linked to the "0" aligner unit) 

                // but if we have synchro links among the empty units then we should keep them in normal way
                // ( if AlignmentLink.Type == Synchro then AlignmentGUIRowData.Type == Synchro )
                if (Links[i].Type != AlignmentLinkType.Auto || (Links[i].SourceIndex != -1 && Links[i].TargetIndex != -1))
                {
                    if (Links[i].SourceIndex != -1)
                        sourceLinks[Links[i].SourceIndex] = i;
                    if (Links[i].TargetIndex != -1)
                        targetLinks[Links[i].TargetIndex] = i;
                }
            }

            int si = 0, ti = 0;
            // The running section starts at the first source unit's section, or at the first
            // target's when there are no source units; the add helpers move it forward.
            string section = (Source.Count > 0) ? Source.Section(0) : Target.Section(0);
            while (si < Source.Count || ti < Target.Count)
            {
                // Once one side is used up, the rest of the other side goes in one unit per row.
                if (ti == Target.Count)
                {
                    addSource(ref si, ref section);
                }
                else if (si == Source.Count)
                {
                    addTarget(ref ti, ref section);
                }
                else
                {
                    Veri.Fy(si < Source.Count && ti < Target.Count, "");
                    if (Source.Section(si) == section && sourceLinks[si] != -1 &&
                        Links[sourceLinks[si]].Type == AlignmentLinkType.CrossLink)
                    {
                        addSource(ref si, ref section);
                    }
                    else if (Target.Section(ti) == section && targetLinks[ti] != -1 &&
                        Links[targetLinks[ti]].Type == AlignmentLinkType.CrossLink)
                    {
                        addTarget(ref ti, ref section);
                    }
                    else if (Source.Section(si) == section && Target.Section(ti) != section)
                    {
                        addSource(ref si, ref section);
                    }
                    else if (Target.Section(ti) == section && Source.Section(si) != section)
                    {
                        addTarget(ref ti, ref section);
                    }
                    else if (Source.Section(si) == section && Target.Section(ti) == section)
                    {
                        // Within a section, two unlinked units share a row. An unlinked unit next
                        // to a linked one goes alone, so the linked one can meet its partner
                        // later.
                        if (sourceLinks[si] == -1 && targetLinks[ti] == -1)
                        {
                            addBoth(ref si, ref ti, ref section);
                        }
                        else if (sourceLinks[si] == -1)
                        {
                            addSource(ref si, ref section);
                        }
                        else if (targetLinks[ti] == -1)
                        {
                            addTarget(ref ti, ref section);
                        }
                        else
                        {
                            Veri.Fy(sourceLinks[si] != -1 && targetLinks[ti] != -1, "");
                            Veri.Fy(Links[sourceLinks[si]].Type == Links[targetLinks[ti]].Type, "");
                            addBoth(ref si, ref ti, ref section);
                        }
                    }
                    else
                    {
                        // this may happen when Target and Source section positions are interchanged  
                        Veri.Fy(Source.Section(si) != section && Target.Section(ti) != section, "");
                        // Neither side is in the running section here. Example: source in section
                        // B and target in section C, both linked and not cross-links: the source
                        // unit is placed first and the running section becomes B.
                        if (sourceLinks[si] != -1 && 
                            Links[sourceLinks[si]].Type == AlignmentLinkType.CrossLink)
                        {
                            addSource(ref si, ref section);
                        }
                        else if (targetLinks[ti] != -1 && 
                            Links[targetLinks[ti]].Type == AlignmentLinkType.CrossLink)
                        {
                            addTarget(ref ti, ref section);
                        }
                        else if (Source.Section(si) != Target.Section(ti))
                        {
                            if (sourceLinks[si] == -1)
                            {
                                addSource(ref si, ref section);
                            }
                            else if (targetLinks[ti] == -1)
                            {
                                addTarget(ref ti, ref section);
                            }
                            else
                                addSource(ref si, ref section);
                        }
                        else if (Source.Section(si) == Target.Section(ti))
                        {
                            if (sourceLinks[si] == -1 && targetLinks[ti] == -1)
                            {
                                addBoth(ref si, ref ti, ref section);
                            }
                            else if (sourceLinks[si] == -1)
                            {
                                addSource(ref si, ref section);
                            }
                            else if (targetLinks[ti] == -1)
                            {
                                addTarget(ref ti, ref section);
                            }
                            else
                            {
                                Veri.Fy(sourceLinks[si] != -1 && targetLinks[ti] != -1, "");
                                Veri.Fy(sourceLinks[si] == targetLinks[ti], "");
                                Veri.Fy(Links[sourceLinks[si]].Type == Links[targetLinks[ti]].Type, "");
                                addBoth(ref si, ref ti, ref section);
                            }
                        }
                        else
                        {
                            Veri.Fy(false, "impossible link status");
                        }
                    }
                }
            }
            sourceLinks = null;
            targetLinks = null;
        }

		/// <summary>
		/// Prepares the links and runs the aligner job. Units with no non-automatic link are first
		/// re-split through RestoreOriginalSegments, so only units the user has linked keep their
		/// joins. Each unit still without any link then gets a one-sided automatic link, so every
		/// unit is named by a link when the aligner starts. The aligner's output replaces units and
		/// links unless the job is cancelled.
		/// </summary>
		private void runAligner(ProgressForm progressForm, Form ownerForm, bool lastDocument, AlignmentOptions alignOptions, out int warningCount)
		{
            // The undo name is set first so the next save records the aligner run under it.
            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RunAligner");

			// restore all deleted segments 
			int i;
			// Restores can split units and so grow the list during this loop; the bound is re-read
			// on each pass, so the new units are checked as well.
			for (i = 0; i < Source.Count; i++)
			{
                // restore aligner unit without unite aligner units (that are something  like the bullets)
				bool act = false;
				foreach (AlignmentLink al in Links)
				{
					if (al.SourceIndex == i && al.Type != AlignmentLinkType.Auto)
					{
						act = true;
						break;
					}
				}
				if (!act)
				{
					this.RestoreOriginalSegments(i, 1);
				}
			}
			for (i = 0; i < Target.Count; i++)
			{
                // restore aligner unit without unite aligner units (that are something like the bullets)
				bool act = false;
				foreach (AlignmentLink al in Links)
				{
					if (al.TargetIndex == i && al.Type != AlignmentLinkType.Auto)
					{
						act = true;
						break;
					}
				}
				if (!act)
				{
					this.RestoreOriginalSegments(i, 2);
				}
			}

			// One slot per unit holding the link that names it; a null slot means no link names
			// that unit.
			AlignmentLink[] sourceLinks = new AlignmentLink[Source.Count];
			AlignmentLink[] targetLinks = new AlignmentLink[Target.Count];

            // Runs before the link indices are used to index these arrays.
            Links.CheckIndices(Source.Count, Target.Count);
            foreach (AlignmentLink al in Links)
			{
				if (al.SourceIndex != -1)
					sourceLinks[al.SourceIndex] = al;
				if (al.TargetIndex != -1)
					targetLinks[al.TargetIndex] = al;
			}

			// Example: 3 source units with a link only for unit 1 get new links (0, -1) and (2,
			// -1).
			for (i = 0; i < sourceLinks.Length; i++)
				if (sourceLinks[i] == null)
					Links.Add(new AlignmentLink(i, -1, AlignmentLinkType.Auto));

			for (i = 0; i < targetLinks.Length; i++)
				if (targetLinks[i] == null)
					Links.Add(new AlignmentLink(-1, i, AlignmentLinkType.Auto));

            Links.CheckIndices(Source.Count, Target.Count);
            Aligner ali = new Aligner(Source.GetEnumerator(), Target.GetEnumerator(), Links, 
				alignOptions, docCore.StructuralAlignment, false, false);

            ali.JobInfo.LogInfoLocalized(ExceptionMessageSources.Strings, "Alignment.AligningDoc", DocInfo.Name);
            warningCount = 0;
            
            ClientJobExecuter.ExecuteWithProgressForm<IGuiContext>(ali, base.parentForm, false, false);

            updateCurrentAlignerUnitsAndLinks(ali);
        }
        /// <summary>
        /// Copies the aligner's source, target and link enumerators into new collections and swaps
        /// them in. A cancelled job leaves Source, Target and Links as they were before the job.
        /// </summary>
        private void updateCurrentAlignerUnitsAndLinks(Aligner a)
        {
            if (!a.JobInfo.IsCancelled)
		    {
                AlignerUnitCollection resultSource = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
                IEnumerator<AlignerUnit> tmpSrc = a.Source;
                while (tmpSrc.MoveNext())
                {
                    resultSource.Add(tmpSrc.Current);
                }
                Source = resultSource;
                AlignerUnitCollection resultTarget = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
                IEnumerator<AlignerUnit> tmpTrg = a.Target;
                while (tmpTrg.MoveNext())
                {
                    resultTarget.Add(tmpTrg.Current);
                }
                Target = resultTarget;
                AlignmentLinkCollection resultLinks = new AlignmentLinkCollection(new List<AlignmentLink>());
                IEnumerator<AlignmentLink> tmpLink = a.Links;
                while (tmpLink.MoveNext())
                {
                    resultLinks.Add(tmpLink.Current);
                }
                Links = resultLinks;
            }
        }

		public void SaveDocument()
		{
			OnSaveDocument("");
		}

        public override void OnOpenDocument(object openParam)
        {
			// The open parameter must be a CorpusDocumentOpenParam. It supplies the storage
			// service, the document info, whether export is allowed and an optional row to show
			// (-1 for none).
			CorpusDocumentOpenParam p = (CorpusDocumentOpenParam)openParam;
			this.storageService = p.DocumentStorageService;
            this.docCore = new AlignmentDocumentCore(p.DocumentInfo, storageService, p.DocumentInfo.StructuralAlignment);
            Name = p.DocumentInfo.Name;
			this.ExportToTMAllowed = p.HasLocalProjectContext;
			// The subscription lets storage end an edit session; OnCloseDocument removes it.
			this.storageService.OnEditSessionTimeout += new EditSessionTimeoutDelegate(OnEditSessionTimeout);

			try
			{
				var rows = this.docCore.Data.ToArray();
				this.BuildFromStorageData(rows);
				if (p.RowIndex != -1)
				{
					GotoRow(p.RowIndex);
				}
			}
			catch
			{
				// If building fails while an edit session is held, the session is ended, ignoring
				// any error there, before the exception is rethrown.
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

			
			// Edit mode is requested only after the grid is built, only for a local document that
			// is read-only neither at corpus nor at document level, and with the core's
			// last-changed time.
			editMode = false;
			if (!this.docCore.DocInfo.MyCorpusInfo.ReadOnly && !this.docCore.DocInfo.ReadOnly && this.storageService.IsLocalDocument)
			{
				editMode = this.storageService.BeginEditMode(this.docCore.LastChanged);
			}
		}

		/// <summary>
		/// Called when storage reports that the edit session timed out. It leaves edit mode, clears
		/// it in the control and reloads silently, refreshing the view only when the reload worked;
		/// a failed reload closes the document.
		/// </summary>
		void OnEditSessionTimeout()
		{
			Veri.Fy(this.EditMode, "");
			this.EditMode = false;
			this.DocumentControl.ClearEditMode();
			if (this.reloadDocument(true))
			{
				this.DocumentControl.UpdateView();
			}
		}

        // build AlignmentData (AlignmentGUIRowData for each row in the grid), this is needed 
        // for the proper showing in the document grid
        internal AlignmentDocumentRow[] BuildFromStorageData(DocumentRow[] rows)
        {
			// Each row adds a source unit if it has a source segment and a target unit if it has a
			// target segment, with the row tag decoded from its bytes. A cross-link row holds one
			// side, so its index waits in cross1 or cross2 under the row's CrossGuid until a later
			// row with the same CrossGuid takes it. Entries still waiting after the loop become
			// cross-links found by Guid search. The method returns the previous origRows and makes
			// these rows the new ones.
			this.GridData = new List<AlignmentGUIRowData>();
			this.Source = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
			this.Target = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
			this.Links = new AlignmentLinkCollection(new List<AlignmentLink>());

			var documentRows = new List<AlignmentDocumentRow>();

			var cross1 = new Dictionary<Guid, int>();
            var cross2 = new Dictionary<Guid, int>();
            var cross1Done = new Dictionary<Guid, int>();
            var cross2Done = new Dictionary<Guid, int>();

			for (int i = 0; i != rows.Length; ++i)
			{
				var row = new AlignmentDocumentRow(rows[i]);
                documentRows.Add(row);
				// Each row's change time advances docCore's last-changed value, which later
				// edit-mode requests pass back to storage.
				docCore.ActualizeChanged(row.RowTag.LastChanged);

				int index1 = -1;
                if (row.SourceSegment != null)
                {
                    index1 = Source.Count;
                    row.RowTag = ByteBuffer.CreateAndCompactLoad<AlignmentRowTag>(row.Tag,
						(b) => { return new AlignmentRowTag(b); });
					Source.Add(new AlignerUnit(row.SourceSegment, row.RowTag.SourceMeta, row.RowTag.SourceMeta.RowID, false, new List<int>(), new List<SubSegmentLookupInfo>()));
                    if (row.RowTag.CrossGuid != Guid.Empty)
                    {
                        cross1[row.RowTag.CrossGuid] = index1;
                    }
                }

                int index2 = -1;
                if (row.TargetSegment != null)
                {
                    index2 = Target.Count;
                    row.RowTag = ByteBuffer.CreateAndCompactLoad<AlignmentRowTag>(row.Tag,
						(b) => { return new AlignmentRowTag(b); });
                    Target.Add(new AlignerUnit(row.TargetSegment, row.RowTag.TargetMeta, row.RowTag.TargetMeta.RowID, false, new List<int>(), new List<SubSegmentLookupInfo>()));
                    if (row.RowTag.CrossGuid != Guid.Empty)
                    {
                        cross2[row.RowTag.CrossGuid] = index2;
                    }
                }

                // A cross-link row is paired only when the other side's index was stored earlier
                // under the same Guid. Otherwise `continue` skips link creation for this row and
                // its own index keeps waiting.
                if (row.RowTag.Type == AlignmentLinkType.CrossLink && row.RowTag.CrossGuid != Guid.Empty)
                {
                    if (index1 == -1)
                    {
                        if (!cross1.ContainsKey(row.RowTag.CrossGuid))
                            continue;
                        index1 = cross1[row.RowTag.CrossGuid];
                        cross1.Remove(row.RowTag.CrossGuid);
                        cross1Done[row.RowTag.CrossGuid] = 1;
                    }
                    if (index2 == -1)
                    {
                        if (!cross2.ContainsKey(row.RowTag.CrossGuid))
                            continue;
                        index2 = cross2[row.RowTag.CrossGuid];
                        cross2.Remove(row.RowTag.CrossGuid);
                        cross2Done[row.RowTag.CrossGuid] = 1;
                    }
                }

				// Besides paired cross-links, a link is made for any non-automatic type and for an
				// automatic row holding both sides; one-sided automatic rows add no link.
				if (row.RowTag.Type != AlignmentLinkType.Auto || (index1 != -1 && index2 != -1))
                {
					Links.Add(new AlignmentLink(index1, index2, row.RowTag.Type, row.RowTag.Confidence));
                }
			}

            // Target-side leftovers are linked to the source index that the Guid search returns.
            foreach (Guid g in cross2.Keys)
            {
                int ii1 = Source.FindAlignerUnitIndexByGUID(g);
                Links.Add(new AlignmentLink(ii1, cross2[g], AlignmentLinkType.CrossLink));
            }

            // Source-side leftovers add a link only when the target search returns -1, which makes
            // a one-sided cross-link.
            foreach (Guid g in cross1.Keys)
            {
                int ii2 = Target.FindAlignerUnitIndexByGUID(g);
                if (ii2 == -1)
                {
                    Links.Add(new AlignmentLink(cross1[g], ii2, AlignmentLinkType.CrossLink));
                }
            }

			// The indices are checked before the grid is laid out from them.
			Links.CheckIndices(Source.Count, Target.Count);
            convertToGridData();

			var result = origRows;
            origRows = documentRows.ToArray();
			return result;
        }

        #region ApplicationFramework.Document

        /// <summary>New empty alignment</summary>
        /// <param name="name">New alignment name</param>
        /// <returns>True if process completed successfully, otherwise false</returns>
        public override bool OnNewDocument(string name)
        {
            Name = name;
            return true;
        }

        /// <summary>
        /// Detaches the document from its info, then unsubscribes from timeouts and disposes the
        /// storage service. Errors there are only logged, so the base close still runs.
        /// </summary>
        public override void OnCloseDocument()
        {
            if (DocInfo != null)
            {
                DocInfo.Document = null;
            }
            try
            {
				if (storageService != null)
				{
					storageService.OnEditSessionTimeout -= new EditSessionTimeoutDelegate(OnEditSessionTimeout);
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
		 /// <summary>
		 /// The setter changes only the local flag and does not contact storage; SetEditMode is the
		 /// method that opens or ends a session.
		 /// </summary>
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
		/// Returns the edit state afterwards, not success. Turning edit mode on returns true when a
		/// session is held; turning it off always returns false. If storage refuses to begin
		/// editing, the document is reloaded silently, the view refreshed and one more attempt
		/// made. A throw counts as refusal.
		/// </summary>
		public bool SetEditMode(bool value)
		{
			if (value)
			{
				if (!this.editMode)
				{
					try
					{
						if (!this.DocumentStorageService.BeginEditMode(docCore.LastChanged))
						{
							// refresh the document
							this.reloadDocument(true);
							(this.DocumentControl as AlignmentControlBase).UpdateView();

							// try to reopen edit session after reload
							if (!this.DocumentStorageService.BeginEditMode(docCore.LastChanged))
							{
								return false;
							}
						}
					}
					catch 
					{
						// alert will come in OnEditSessionTimeout soon
						return false;
					}

					this.editMode = true;
					return true;
				}
				else
					return true;
			}
			else
			{
				if (this.editMode)
				{
                    try
                    {
                        // A failure to end the session is only logged when the server is
                        // unreachable and reported otherwise; either way edit mode ends locally.
                        DocumentStorageService.EndEditMode();
                    }
                    catch (Exception x)
                    {
						if (ExceptionHandlerHelper.IsServerUnavailableException(x))
						{
							// The timeout session timer will throw a nice message anyway..
							Log.WriteError("EndEditMode() failed because server is not available.", x);
						}
						else
						{
							string msg = "EndEditMode() failed";
							var rentazoAppExc = new RentazoAppException(msg, x);
							ApplicationExceptionHandling.Instance.ProcessException(rentazoAppExc, true);
						}
                    }
					this.editMode = false;
					return false;
				}
                else
				    return false;
			}

		}

        /// <summary>
        /// Deletes each file in the working directory whose full path starts with the directory
        /// plus the document name, so a name 'Doc1' also matches 'Doc10.txt'. Errors are reported
        /// through the exception handler.
        /// </summary>
        public override void OnCleanup(string workingDirectory)
        {
            try
            {
                if (Directory.Exists(workingDirectory))
                {
                    string fileName = workingDirectory + "\\" + base.Name;
                    foreach (string file in Directory.GetFiles(workingDirectory))
                    {
                        if (file.IndexOf(fileName) == 0)
                            File.Delete(file);
                    }
                }
            }
            catch (Exception x)
            {
                string msg = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentDocument.OnCleanup");
				var mae = new RentazoAppException(msg, x);
                ApplicationExceptionHandling.Instance.ProcessException(mae, true);
            }
        }
        #endregion ApplicationFramework.Document

		#region Import finished stuff
		private void importFinishedCore(ProgressForm progressForm, Form ownerForm, bool lastDocument, AlignmentOptions alignOptions, out int warningCount)
		{
			runAligner(progressForm, ownerForm, lastDocument, alignOptions, out warningCount);
		}

		/// <summary>
		/// Final import step. The optional termbase lookup runs first, so its hits are on the units
		/// when the aligner runs.
		/// </summary>
		public void ImportFinished(ProgressForm progressForm, bool lastDocument,
			bool structuralAlignment, AlignmentOptions alignOptions, out int warningCount)
		{
			if (alignOptions.PerformTBBasedAlignment && 
				alignOptions.PerformTBLookupNow)
			{
				performTBLookUp(alignOptions.MinimalTermLength, alignOptions.PrimaryOnly);
			}

			importFinishedCore(progressForm, null, lastDocument, alignOptions, out warningCount);
		}
		#endregion Import finished stuff

        /// <summary>
        /// Groups each side's units by structural position in order of appearance. It then walks
        /// each side from the start and matches each group's members to consecutive positions. When
        /// a member is not already in place, only the Segment values are swapped, so metadata stays
        /// at its index. Target units whose section has no source group are stepped over one at a
        /// time.
        /// </summary>
        private void arrangeSegmentCollection()
        {
			var sourceUnitsPerSection = new Dictionary<string, AlignerUnitCollection>();
			var targetUnitsPerSection = new Dictionary<string, AlignerUnitCollection>();
            for (int i = 0; i < Source.Count; ++i)
            {
                if (sourceUnitsPerSection.ContainsKey(Source[i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment)))
                {
                    sourceUnitsPerSection[Source[i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment)].Add(Source[i]);
                }
                else
                {
					var au = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
                    au.Add(Source[i]);
                    sourceUnitsPerSection.Add(Source[i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment), au);
                }
            }
            for (int i = 0; i < Target.Count; ++i)
            {
                if (targetUnitsPerSection.ContainsKey(Target[i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment)))
                {
                    targetUnitsPerSection[Target[i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment)].Add(Target[i]);
                }
                else
                {
					var au = new AlignerUnitCollection(new List<AlignerUnit>(), this.docCore.StructuralAlignment);
					au.Add(Target[i]);
                    targetUnitsPerSection.Add(Target[i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment), au);
                }
            }
            int i1 = 0, i2 = 0;          
            while (i1 < Source.Count)
            {
                var section = Source[i1].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment);
                for (int j = 0; j < sourceUnitsPerSection[section].Count; j++)
                {
                    if (Source.IndexOf(sourceUnitsPerSection[section][j]) != i1)
                    {
						Segment segm = sourceUnitsPerSection[section][j].Segment; 
                        sourceUnitsPerSection[section][j].Segment = Source[i1].Segment;
						Source[i1].Segment = segm;
                    }
                    i1++;
                }
            }

            i2 = 0;
            while (i2 < Target.Count)
            {
                var section = Target[i2].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment);
                if (sourceUnitsPerSection.ContainsKey(section))
                {
                    for (int j = 0; j < targetUnitsPerSection[section].Count; j++)
                    {
                        if (i2 < Target.Count && Target.IndexOf(targetUnitsPerSection[section][j]) != i2)
                        {
							Segment segm = targetUnitsPerSection[section][j].Segment;
                            targetUnitsPerSection[section][j].Segment = Target[i2].Segment;
							Target[i2].Segment = segm;
                        }
                        i2++;
                    }
                }
                else
                {
                    i2++;
                }
            }
        }

		#region Document member implementation

		/// <summary>
		/// Always the base name; assignments are ignored.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return base.Name;
			}
			set
			{
			}
		}

		public Guid DocumentGuid
		{
			get
			{
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Looks only at the source side: a document with target units but no source units counts
		/// as empty.
		/// </summary>
		public bool IsEmpty()
		{
			return Source.Count == 0;
		}

		#endregion Document member implementation


		#region ISearchable member implementation

		/// <summary>
		/// Casts the base control, so it is null when there is none and throws when the control is
		/// of another type.
		/// </summary>
		protected AlignmentControlBase DocumentControl
		{
			get
			{
				return (AlignmentControlBase)documentControl;
			}
		}

		public DocumentEditPosition SearchPosition
		{
			get
			{
				if (documentControl != null)
				{
					return DocumentControl.EditPosition;
				}

				return null;
			}
		}

		public DocumentEditPosition SelectionEndPosition
		{
			get 
			{ 
				if (documentControl == null)
				{
					return null;
				}
				return DocumentControl.RowSelectionEndPosition; 
			}
		}

		/// <summary>
		/// Counts source units, while RowCount counts grid rows.
		/// </summary>
		public int SearchSegmentCount
		{
			get { return this.Source.Count; }
		}

		bool ISearchable.IsEmpty
		{
			get { return this.IsEmpty(); }
		}
		
		public bool CanWrapAround
		{
			get { return true; }
		}

		/// <summary>
		/// Any side other than the source side reads the target segment of the grid row.
		/// </summary>
		public Segment GetSegmentAtPosition(DocumentEditPosition position)
		{
			if (position.Side != DocumentEditPosition.SourceSide)
			{
				return this.GridData[position.Row].TargetSegment;
			}
			else
			{
				return this.GridData[position.Row].SourceSegment;
			}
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

			// Grid side 2 becomes 1 in the find position and any other side becomes 0; row and
			// character positions carry over unchanged.
			return new FindPosition(pos.Row, pos.Side == 2 ? 1 : 0, pos.CharPos, pos.ExpandedCharPos);
		}

		/// <summary>
		/// Resolves the searchable index through the control's items for that row, and an index
		/// past the list gives null. Source items map to grid side 1 and others to 2, and both
		/// lengths stay 0.
		/// </summary>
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

		public int RowCount
		{
			get { return this.GridData.Count; }
		}

		public override string GetSourceLanguageCode()
		{
			return DocInfo.SourceLangCode;
		}

		public override string GetTargetLanguageCode()
		{
			return DocInfo.TargetLangCode;
		}

		public bool FindDataOrPositionChanged { get; set; }

		/// <summary>
		/// Attaches no warning and always returns Guid.Empty.
		/// </summary>
		public Guid MatchAddWarning(DocumentEditPosition position, SegmentCheckInfo warning, bool updateUI)
		{
			return Guid.Empty;
		}

		#endregion ISearchable member implementation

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


		#region IReplaceable member implementation
		public void EndOfFindReplaceOperation()
		{
		}

		/// <summary>
		/// Replaces text in the segment of the given grid row and side, and throws when that cell
		/// has no segment. If the replacement cannot keep formatting and the options ask for it,
		/// the user may retry without keeping formatting. A successful result goes into the unit
		/// behind the row and marks the row updated. With SaveAndUpdateUI the view is refreshed on
		/// the control's thread, the document saved and, if that cell is active, the caret moved
		/// past the new text.
		/// </summary>
		public SegmentReplaceResult Replace(DocumentEditPosition p, ReplaceOptions replaceOptions, ISegmentExpandedFormatConverter expandedFormatConverter)
		{
			Segment s =
				p.Side == DocumentEditPosition.SourceSide ?
				DocumentControl.DataBinder[p.Row].SourceSegment :
				DocumentControl.DataBinder[p.Row].TargetSegment;
			bool isRTL = p.Side == DocumentEditPosition.SourceSide ?
				LanguageData.IsRTL(DocInfo.LanguagePair.Source) :
				LanguageData.IsRTL(DocInfo.LanguagePair.Target);

			if (s == null)
			{
				throw new Exception("Segment is null.");
			}

			// The undo name is set before the segment changes so the save below records it.
			lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Replace");

			SegmentReplaceResult replaceResult = SegmentReplacer.ReplaceInSegment(
				new SegmentReplaceParams(
					s,
					replaceOptions.Replacement,
					p.Range,
					p.ExpandedRange,
					replaceOptions.MatchCase,
					replaceOptions.SaveFormatting,
					null,
					false,
					replaceOptions.ExpandedTags,
					expandedFormatConverter,
					replaceOptions.TagList,
					p.Side == DocumentEditPosition.SourceSide),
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
						new SegmentReplaceParams(
							s,
							replaceOptions.Replacement,
							p.Range,
							p.ExpandedRange,
							replaceOptions.MatchCase,
							false,
							null,
							false,
							replaceOptions.ExpandedTags,
							expandedFormatConverter,
							replaceOptions.TagList,
							p.Side == DocumentEditPosition.SourceSide),
						replaceOptions.Regex ? replaceOptions.FindWhat : null);
					success = replaceResult.Succeeded;
				}
			}

			if (success)
			{
				if (p.Side == DocumentEditPosition.SourceSide)
				{
					// The bound row's SIx and TIx give the index of the unit behind the grid row.
					Source[DocumentControl.DataBinder[p.Row].SIx].Segment = replaceResult.Segment;
				}
				else
				{
					Target[DocumentControl.DataBinder[p.Row].TIx].Segment = replaceResult.Segment;
				}

				DocumentControl.DataBinder[p.Row].Updated = true;

				if (replaceOptions.SaveAndUpdateUI)
				{
					InvokeHelper.SyncInvoke(DocumentControl as System.Windows.Forms.UserControl, () => DocumentControl.UpdateDataBinderView());
					SaveDocument();

					IEditBox eb = DocumentControl.ActiveEditBox;
					int side = DocumentControl.ActiveColumn == SourceOrTarget.Source ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide;
					if (DocumentControl.ActiveRowIndex == p.Row && side == p.Side && eb != null)
					{
						// Example: a match at CharPos 10 replaced by text of length 4 leaves the
						// caret at 14.
						InvokeHelper.SyncInvoke(DocumentControl as System.Windows.Forms.UserControl, () => eb.TrackedSetCaret(p.CharPos + replaceResult.Length));
					}
				}
			}

			return replaceResult;
		}

		#endregion IReplaceable member implementation


		// Miscellaneous functions
		public void RemoveAllAutoLinks()
		{
			// Keeps only non-automatic links in a new collection that replaces Links, so every
			// automatic pair and one-sided automatic link disappears.
			lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RemoveAllAuto");
			AlignmentLinkCollection links = new AlignmentLinkCollection(new List<AlignmentLink>());
			foreach (AlignmentLink al in this.Links)
			{
				if (al.Type != AlignmentLinkType.Auto)
				{
					links.Add(al);
				}
			}
			this.Links = links;
		}

        public void ConfirmAllAutoLinks()
        {
            // Two-sided automatic links become confirmed, and one-sided automatic links become
            // cross-links, which storageData then writes as separate rows.
            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.ConfirmAllAuto");
            foreach (AlignmentLink al in this.Links)
            {
                if (al.Type == AlignmentLinkType.Auto)
                {
                    if (al.SourceIndex != -1 && al.TargetIndex != -1)
                    {
                        al.Type = AlignmentLinkType.Confirmed;
                    }
                    else
                    {
                        al.Type = AlignmentLinkType.CrossLink;
                    }
                }
            }
        }

        #region Link creation

        /// <summary>Splits a segment at the given position.</summary>
        public bool SplitSegment(SourceOrTarget column, int segmentIXToBeSplit, int splitPos)
        {
            // The segment first corrects the split position. For a source split, the original row
            // record moves from the old unit id to the two new ids. Links and userLinks pointing
            // past the split unit move up by one, while links to the split unit itself keep
            // pointing at its first half. Example: splitting unit 3 turns a link to 5 into a link
            // to 6.
            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Split");
            if (column == SourceOrTarget.Source)
            {
                splitPos = Source[segmentIXToBeSplit].Segment.CorrectSplitPosition(splitPos);
				Guid origGuid = this.Source[segmentIXToBeSplit].Meta.RowID;

				if (!this.Source.SplitAlignerUnitCollection(segmentIXToBeSplit, splitPos))
				{
					return false;
				}

				Guid newGuid1 = this.Source[segmentIXToBeSplit].Meta.RowID;
				Guid newGuid2 = this.Source[segmentIXToBeSplit + 1].Meta.RowID;

                List<Guid> newSources = new List<Guid>() {newGuid1, newGuid2};
                docCore.ChangeSplitAUSrcOrigRowInfo(origGuid, newSources);
            }
            else
            {
                splitPos = Target[segmentIXToBeSplit].Segment.CorrectSplitPosition(splitPos);

				if (!this.Target.SplitAlignerUnitCollection(segmentIXToBeSplit, splitPos))
				{
					return false;
				}
            }

            foreach (AlignmentLink al in this.Links)
            {
                if (column == SourceOrTarget.Source)
                {
                    if (al.SourceIndex > segmentIXToBeSplit)
                        ++al.SourceIndex;
                }
                else
                {
                    if (al.TargetIndex > segmentIXToBeSplit)
                        ++al.TargetIndex;
                }
            }

            foreach (AlignmentLink al in this.userLinks)
            {
                if (column == SourceOrTarget.Source)
                {
                    if (al.SourceIndex > segmentIXToBeSplit)
                        ++al.SourceIndex;
                }
                else
                {
                    if (al.TargetIndex > segmentIXToBeSplit)
                        ++al.TargetIndex;
                }
            }

            return true;
        }

        /// <summary>
        /// Walks from last to first, so removals do not shift entries still to be visited. It
        /// removes every link whose index on the given side lies in first..last and drops the same
        /// entry from userLinks.
        /// </summary>
        private void removeReferredLinks(SourceOrTarget column, int first, int last)
        {
            for (int i = this.Links.Count - 1; i >= 0; --i)
            {
                int ix = (column == SourceOrTarget.Source ? this.Links[i].SourceIndex : this.Links[i].TargetIndex);
				if (ix >= first && ix <= last)
				{
					if (this.userLinks != null)
					{
						this.userLinks.Remove(this.Links[i]);
					}
					this.Links.RemoveAt(i);
				}
            }
        }

        /// <summary>Joins two or more segments into 1.</summary>
        public bool JoinSegments(SourceOrTarget column, int first, int last)
        {
            // Joining a unit with itself succeeds without any change.
            if (first == last)
				return true;

            // All units in the range must share one structural position; otherwise nothing changes
            // and the method returns false.
            for (int j = first + 1; j <= last; ++j)
			{
				if( column == SourceOrTarget.Source &&  
                    Source[j].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment) != Source[first].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment))
				{
					return false;
				}
				if (column == SourceOrTarget.Target &&
                    Target[j].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment) != Target[first].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment))
				{
					return false;
				}
			}

			// When original row info exists and the first source unit has a non-empty original row
			// Guid, every joined unit must carry that same Guid. Example: units that came from
			// different original rows cannot be joined.
			for (int j = first + 1; j <= last; ++j)
			{
				if (column == SourceOrTarget.Source && docCore.OrigRowInfo.Count > 0)
				{
					if (docCore.OrigRowInfo.ContainsKey(Source[first].Meta.RowID) && docCore.OrigRowInfo[Source[first].Meta.RowID].SourceRowGuid != Guid.Empty)
					{
						if (docCore.OrigRowInfo.ContainsKey(Source[j].Meta.RowID) &&
							docCore.OrigRowInfo.ContainsKey(Source[first].Meta.RowID))
						{
                            Guid sourceGuid = docCore.OrigRowInfo[Source[first].Meta.RowID].SourceRowGuid;
                            if (sourceGuid.Equals(docCore.OrigRowInfo[Source[j].Meta.RowID].SourceRowGuid) == true)
                            {
                                continue;
                            }
						}
						return false;
					}                   
				}
			}

            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Join");

            if (column == SourceOrTarget.Source)
			{
				var ixs = new List<int>();
				for (int i = first; i < last + 1; i++)
				{
					ixs.Add(i);
				}
				if (!this.Source.MergeAlignerUnits(ixs, true))
				{
					return false;
				}
			}
			else
			{
				var ixs = new List<int>();
				for (int i = first; i < last + 1; i++)
				{
					ixs.Add(i);
				}
				if (!this.Target.MergeAlignerUnits(ixs, true))
				{
					return false;
				}
			}

            // Of the confirmed links touching the joined range, the one with the lowest index
            // survives and is re-pointed at first; all other links in the range are removed.
            int minLK = int.MaxValue;
            AlignmentLink alLK = null;

            foreach (AlignmentLink al in this.Links)
            {
				int ix = (column == SourceOrTarget.Source ? al.SourceIndex : al.TargetIndex);
                if (ix >= first && ix <= last && ix < minLK && al.Type == AlignmentLinkType.Confirmed)
                {
                    minLK = ix;
                    alLK = al;
                }
            }

            this.removeReferredLinks(column, first, last);

            if (alLK != null)
            {
                if (column == SourceOrTarget.Source)
                {
                    alLK.SourceIndex = first;
                }
                else
                {
                    alLK.TargetIndex = first;
                }


                this.Links.Add(alLK);
            }

            // Indices above first drop by last minus first, the number of units that disappeared.
            // Example: joining 2..4 moves a link at 7 to 5. The surviving link now sits at first
            // and is not moved.
            foreach (AlignmentLink li in this.Links)
            {
                if (column == SourceOrTarget.Source)
                {
                    if (li.SourceIndex > first)
					{
                        li.SourceIndex -= (last - first);
					}
                }
                else
                {
                    if (li.TargetIndex > first)
					{
                        li.TargetIndex -= (last - first);
					}
                }

            }

            foreach (AlignmentLink il in this.userLinks)
            {
                if (column == SourceOrTarget.Source)
                {
                    if (il.SourceIndex > first)
					{
                        il.SourceIndex -= (last - first);
					}
                }
                else
                {
                    if (il.TargetIndex > first)
					{
                        il.TargetIndex -= (last - first);
					}
                }
            }

            return true;
        }

        /// <summary>Link 2 segments</summary>
        public bool SynchroLink(int s, int t, int count)
        {
			// Every one of the count pairs must share a structural position; otherwise nothing
			// changes.
			for (int i = 0; i < count; ++i)
			{
				if (Source[s + i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment) != Target[t + i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment))
				{
					return false;
				}
			}


            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Synchro");
            // Keeps links lying wholly before or wholly after the block on the sides they use, and
            // cross-links that pass the block from one side to the other. Every other link,
            // including non-cross links that would cross the new pairs, is removed together with
            // its userLinks entry.
            for (int i = Links.Count - 1; i >= 0; --i)
            {
                AlignmentLink al = Links[i];
                if ((al.SourceIndex == -1 && al.TargetIndex < t) ||
                    (al.SourceIndex == -1 && al.TargetIndex > t + count - 1) ||
                    (al.SourceIndex < s && al.TargetIndex == -1) ||
                    (al.SourceIndex > s + count - 1 && al.TargetIndex == -1) ||
                    (al.SourceIndex < s && al.TargetIndex < t) ||
                    (al.SourceIndex > s + count - 1 && al.TargetIndex > t + count - 1) ||
                    (al.SourceIndex < s && al.TargetIndex > t + count - 1 && al.Type == AlignmentLinkType.CrossLink) ||
                    (al.SourceIndex > s + count - 1 && al.TargetIndex < t && al.Type == AlignmentLinkType.CrossLink))
                {
                    continue;
                }
                if (this.userLinks != null && this.userLinks.Contains(Links[i]))
                {
                    this.userLinks.Remove(this.Links[i]);
                }
                    
                Links.RemoveAt(i);
            }
            // Example: s 4, t 6, count 2 adds confirmed links 4-6 and 5-7 and records copies of
            // them as user links.
            for (int i = 0; i < count; ++i)
            {
                var newlink = new AlignmentLink(s + i, t + i, AlignmentLinkType.Confirmed);
                if (this.userLinks != null)
                {
                    this.userLinks.Add(new AlignmentLink(newlink.SourceIndex, newlink.TargetIndex, newlink.Type, newlink.Confidence));
                }
                Links.Add(newlink);
            }
			
            return true;
        }

        /// <summary>Link 2 segments as cross reference
        /// The cross reference references can be created between 2 segments with same structural position</summary>
        /// <returns>True: if reference was created otherwise false </returns>
        public bool CrossLink(int s, int t, int count, bool user)
        {
			// Both ranges must match pair by pair in structural position; otherwise no link is
			// touched.
			for (int i = 0; i < count; ++i)
			{
				if (Source[s + i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment) != Target[t + i].Meta.StructuralPositionForAlignment(this.docCore.StructuralAlignment))
				{
					return false;
				}
			}
            
            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Cross");
            // Clears every link touching either range, then pairs the ranges one by one as
            // cross-links. Copies go to userLinks only when user is true.
            this.removeReferredLinks(SourceOrTarget.Source, s, s + count - 1);
            this.removeReferredLinks(SourceOrTarget.Target, t, t + count - 1);

            for (int i = 0; i < count; ++i)
            {
                var newlink = new AlignmentLink(s + i, t + i, AlignmentLinkType.CrossLink);
                if (this.userLinks != null && user == true)
                {
                    this.userLinks.Add(new AlignmentLink(newlink.SourceIndex, newlink.TargetIndex, newlink.Type, newlink.Confidence));
                }
                Links.Add(newlink);
            }
			
            return true;
        }

        /// <summary>Creates Insertion</summary>
        /// <param name="column">source or target side</param>
        /// <param name="from">The first row wich will be the insertion reference</param>
        /// <param name="to">The last row wich will be the insertion reference</param>
        public bool Insertion(SourceOrTarget column, int from, int to)
        {
            // Removes the links of each unit in from..to on one side and gives it a one-sided
            // cross-link, so storageData and the grid treat each unit as standing alone.
            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Insertion");
            this.removeReferredLinks(column, from, to);

            for (int index = from; index <= to; index++)
            {
                AlignmentLink newlink;
				if (column == SourceOrTarget.Source)
					newlink = new AlignmentLink(index, -1, AlignmentLinkType.CrossLink);
				else
					newlink = new AlignmentLink(-1, index, AlignmentLinkType.CrossLink);

                if (this.userLinks != null)
                {
                    this.userLinks.Add(new AlignmentLink(newlink.SourceIndex, newlink.TargetIndex, newlink.Type, newlink.Confidence));
                }

                Links.Add(newlink);
            }

            return true;
        }

        /// <summary>Removes all tags</summary>
        /// <param name="column">source or target side</param>
        /// <param name="from">The first row where the tags will be removed</param>
        /// <param name="to">The last row where the tags will be removed</param>
        public void RemoveAllTags(SourceOrTarget column, int from, int to)
        {
            // Only a range of more than one row asks for confirmation, and cancelling leaves
            // everything unchanged; a single row is cleared at once.
            if (to > from)
            {
                string text = (column == SourceOrTarget.Source) ?
                        RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.SText") :
                        RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.TText");
                string caption = RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.Caption");
                MouseCursor.Show();
                DialogResult r = MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.parentForm, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (r == DialogResult.Cancel)
                {
                    return;
                }
            }
            lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RemoveAllTags");
            for (int index = from; index <= to; index++)
            {
                if (column == SourceOrTarget.Source)
                    this.Source[index].ResetTags();
                else
                    this.Target[index].ResetTags();
            }
        }

		/// <summary>Removes all links</summary>
		/// <param name="column">source or target side</param>
		/// <param name="from">The first row where the links will be removed</param>
		/// <param name="to">The last row where the links will be removed</param>
		public void RemoveLinks(SourceOrTarget column, int from, int to)
		{
			lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RemoveLinks");
			this.removeReferredLinks(column, from, to);
		}
		#endregion Link creation

		#region ISupportsBasicFormatting implementation

		public bool SupportsBasicFormatting
		{
			get	{ return true; }
		}

		public bool SupportsSuperSubScript
		{
			get { return true; }
		}

		#endregion ISupportsBasicFormatting implementation

		#region GoTo implementation
		public void GotoRow(int rowIndex)
		{
			// The row is recorded even without a control and passed on at once when a control
			// exists.
			PostponedGotoRow = rowIndex;
			if (DocumentControl != null)
			{
				DocumentControl.GotoRow(rowIndex);
			}
		}
		#endregion GoTo implementation

        /// <summary>
        /// Collects, in link order, the confidences of two-sided automatic links only. The capacity
        /// is preset to the link count as an upper bound.
        /// </summary>
        public List<float> ConfidenceList()
        {
            List<float> result = new List<float>();
            result.Capacity = this.Links.Count;
            foreach (AlignmentLink al in Links)
            {
                if (al.Type == AlignmentLinkType.Auto && al.SourceIndex != -1 && al.TargetIndex != -1)
                {
                    result.Add(al.Confidence);
                }
            }
            return result;
        }


        /// <summary>
        /// Synchronization is possible only if the broadlinked aligner units at 
        /// both sides belong to the same end aligner unit - that is, this side should not be
        /// divided at one position and the other in another position  
        /// </summary>
        internal bool IsSynchroPossible(int ss, int ts, int count)
        {
            // Checks every source/target pair in the block against every two-sided link that is
            // not a cross-link. A link that crosses a pair (source before and target after, or the
            // reverse) makes synchro impossible. Example: block source 3..4, target 3..4 with a
            // link 2-5 crosses pair 3-3, so the result is false.
            for (int i = ss; i < ss + count; i++)
            {
                for (int j = ts; j < ts + count; j++)
                {
                    foreach (AlignmentLink e in 
                        from alig in Links where alig.Type != AlignmentLinkType.CrossLink select alig)
                    {
                        if (e.SourceIndex >= 0 && e.TargetIndex >= 0)
                        {
                            if ((e.SourceIndex < i && e.TargetIndex > j) || (e.SourceIndex > i && e.TargetIndex < j))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the row ids of units first..last on the chosen side, or null when the range has
        /// fewer than two units; SetMergedGuid takes such a list as prevGuids.
        /// </summary>
        internal List<Guid> SetToBeMergedGuids(int first, int last, SourceOrTarget side)
        {
            List<Guid> lis = null;
            if (first < last)
            {
                lis = new List<Guid>();
                for (int index = first; index < last + 1; index++)
                {
                    if (side == SourceOrTarget.Source)
                        lis.Add(Source[index].Meta.RowID);
                    else
                        lis.Add(Target[index].Meta.RowID);
                }
            }
            return lis;
        }

        /// <summary>
        /// Asks the core to restore original row info for the unit at first from the ids it had
        /// before the join. If info comes back, every stored row whose source meta id equals
        /// Source[first]'s id gets the original row Guid and segment.
        /// </summary>
        internal void SetMergedGuid(int first, List<Guid> prevGuids, bool source)
        {
            SourceRowInfo srInfo = docCore.RestoreGuidAfterJoin((source) ? Source[first].Meta.RowID : Target[first].Meta.RowID,
                prevGuids);

            if (srInfo != null)
            {
                foreach (AlignmentDocumentRow row in this.docCore.Data)
                {
                    if (row.RowTag.SourceMeta != null && row.RowTag.SourceMeta.RowID == Source[first].Meta.RowID)
                    {
                        row.RowTag.OriginalRowGuid = srInfo.SourceRowGuid;
                        row.RowTag.OriginalSourceSegment = srInfo.SourceSegment;
                    }
                }
            }
        }

    } // class AlignmentDocument
} // namespace RentaZo.ReferenceDocuments.GUI
