namespace RentaZo.ReferenceDocuments.Legacy {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Data;
	using System.IO;

	using RentaZo.Alignment;
	using RentaZo.ApplicationFramework;
	using RentaZo.Common;
	using RentaZo.Common.Application;
	using RentaZo.Common.GUI;
	using RentaZo.ReferenceDocuments.Common;
	using RentaZo.Termbase.Common;
	using RentaZo.Termbase;
	using RentaZo.TranslationEnvironment;
	using RentaZo.Controls;
	using RentaZo.ReferenceDocuments.GUI;
	using AlignmentLink = RentaZo.Common.AlignmentLink;
	using AlignmentLinkCollection = RentaZo.Common.AlignmentLinkCollection;
	using AlignmentLinkType = RentaZo.Common.AlignmentLinkType;
	using Diff = Bridarix.Utils.Diff;
	using Log = Bridarix.Utils.Log;
	using MouseCursor = RentaZo.Common.GUI.MouseCursor;
    
    /// <summary>
	/// document model of Reference Alignment editor
	/// </summary>
    [Serializable]
    public class AlignmentDocument : CorpusDocumentBase { // the older ISearchable/IReplaceable (FindNext, StartSearch, ...) are in no part: their members stay public
/// <summary>
/// event that must be called after a Save etc. to notify the Undo/Redo controller
/// </summary>
        public delegate void UndoRedoChangedHandler (Control sender, IUndoRedoItem urItem);
        public event UndoRedoChangedHandler UndoRedoChanged;
        
        /// <summary>
        /// Gets/sets the status strip items to whom the document sends
        /// updated information, like the current row-metadata
        /// </summary>
        internal ToolStripItem[] DocStatusStripItems { get { return this.statusStripItems; } set { statusStripItems = value; } }

        #region Serializable part
        /// <summary>
        /// All information needed to save a document as a session file.
        /// </summary>
        [Serializable]
        public struct AlignmentDocData {
            public SegmentCollection source;
            public SegmentCollection target;
            public AlignmentLinkCollection links;
            public string originalSourceDocPath;
            public string originalTargetDocPath;
        };

        AlignmentDocData data;
        public string OriginalSourceDocPath {
            get { return this.data.originalSourceDocPath; }
            set { this.data.originalSourceDocPath = value; }
        }
        public string OriginalTargetDocPath {
            get { return this.data.originalTargetDocPath; }
            set { this.data.originalTargetDocPath = value; }
        }
        public SegmentCollection Target { get { return this.data.target; } set { this.data.target = value; } }
        public SegmentCollection Source { get { return this.data.source; } set { this.data.source = value; } }
        public AlignmentLinkCollection Links { get { return this.data.links; } set { this.data.links = value; } }
        
        /// <summary>
        /// this is what is displayed by AlignmentControl - the presentational form of Source/Target/Links
        /// </summary>
        public List<int> GridRowFromSource;

        public List<int> GridRowFromTarget;

        public List<AlignmentRowData> GridData;
        #endregion

        /// <summary>
        /// The storage rows as they were last loaded or saved.
        /// </summary>
        AlignmentDocumentRow[] origRows;
        public AlignmentDocumentRow[] OrigRows { get { return this.origRows; } set { this.origRows = value; } }

        [NonSerialized]
        RentaZo.TranslationEnvironment.TranslationEnvironment translationEnvironment;
        public RentaZo.TranslationEnvironment.TranslationEnvironment TranslationEnv {
            get { return this.translationEnvironment; }
            set { this.translationEnvironment = value; }
        }

        #region Undo machinery
        [NonSerialized]
        UndoController undoController;

        /// <summary>
        /// The document state when the row-level undo/redo chain started growing; that is, when the first row-level 
        /// change was done, and we saved a copy of the current version.
        /// </summary>
        AlignmentDocumentRow[] topOfURChain;

        /// <summary>
        /// Copies the current document status to the top-of-chain in local memory.
        /// </summary>
        internal void SaveTopOfURChain() {
            // Baseline for ConvertRowLevelURToDocLevel; it has to be taken before the first
            // row-level edit, or the diff will miss that edit.
            topOfURChain = this.storageData();
        }

        /// <summary>
        /// Computes the differences between the original document snapshot, and the current version, computes the diffs,
        /// and puts them as a "Document"-level UR item at the top of the UndoController's Undo Chain.
        /// 
        /// Assumes that the row-level undo chain is empty.
        /// </summary>
        internal DocumentUndoRedoItem ConvertRowLevelURToDocLevel() {
			this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEdit");
            AlignmentDocumentRow[] curVersion = this.storageData();
            // getDiff requires EditMode. If nothing changed, diffs is null.
            AlignmentDiffRange[] diffs = getDiff(topOfURChain, curVersion);
            return new DocumentUndoRedoItem(diffs, ref this.lastAction);
        }
        #endregion

        /// <summary>
		/// NEVER USE IT FOR ANYTHING!!!!!!!
		/// it was added because of the "serializable" attribute
		/// </summary>
        public AlignmentDocument () : base() {
        }

        /// <summary>
        /// Create a new alignment document in a specific reference-document collection.
        /// </summary>
        public AlignmentDocument(RefDocInfo docInfo) {
            if (docInfo.DocType != RefDocType.Alignment)
                throw new ArgumentException("DocType is not Alignment");
            //
            this.DocInfo = docInfo;
            this.Name = docInfo.Name;
            docInfo.Document = this;			            

            this.data.source = new SegmentCollection();
            this.data.target = new SegmentCollection();
            this.data.links = new AlignmentLinkCollection();
            this.GridData = new List<AlignmentRowData>();
            
            this.undoController = new UndoController();
        }

        /// <summary>
		/// Called from the framework when a document should be saved
		/// </summary>
        public override bool OnSaveDocument(string ignored) {
            // collect the latest edited cell (if any)
            if (this.DocumentControl != null && !this.DocumentControl.IsDisposed)
                this.DocumentControl.FlushAllEditedData();

            // Link indices are checked before anything is written; if they are corrupt nothing is
            // saved, and the method returns false.
            bool badIndices = false;
            try {
                Links.CheckIndices(Source.Count, Target.Count);
            }
            catch (Exception e) {
                badIndices = true;
                RentazoAppException ex = new RentazoAppException("Alignment document indices are corrupt", e);
                ExceptionHandler.Instance.Process(ex);
            }

            if (!badIndices) {
                // The first save of a new document writes all rows and sets the baseline; it does
                // not need edit mode and makes no undo item.
                if (!this.DocumentStorageService.StorageDocumentExists) {
                    this.OrigRows = this.storageData();
                    this.DocumentStorageService.CreateDocument(this.OrigRows);
                    return true;
                }

                if (this.EditMode) {
                    AlignmentDocumentRow[] newRows = this.storageData();
                    // OrigRows moves to the new rows before the save, so if saveDiff fails they do
                    // not match storage until reloadDocument replaces them.
                    AlignmentDiffRange[] diffRals = this.getDiff(OrigRows, newRows);
                    this.OrigRows = newRows;
                    if (this.saveDiff(diffRals)) {
						// Listeners get the same diffs that were saved, wrapped as one undo item
						// labelled with lastAction.
						if(this.UndoRedoChanged != null)
							this.UndoRedoChanged(this.DocumentControl, new DocumentUndoRedoItem(diffRals, ref lastAction));
                        //
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Save a set of minimal differences to the storage provider.
        /// </summary>
        /// <returns>Whether the save action succeeded.</returns>
        bool saveDiff(AlignmentDiffRange[] difference) {
            if (difference != null) {
                RowTagBase[][] retval = null;
                try {
                    // If storage rejects the diff, the document is reloaded from storage so the
                    // model and storage agree again; this reload also shows a warning and clears
                    // undo.
                    retval = this.DocumentStorageService.ReplaceRows(Array.ConvertAll(difference, d => new RentaZo.ReferenceDocuments.Common.StorageDiffRange(d.First, (uint)d.OldRows.Length, d.NewRows)));
                }
                catch {
                    this.reloadDocument(false);
                    return false;
                }
                if (retval != null) {
                    // Get data back
                    // Update RowTags cache in the model
                    foreach (RowTagBase[] retvalList in retval) {
                        if (retvalList != null)
                            foreach (RowTagBase tag in retvalList) {
                                this.ActualizeChanged(tag.LastChanged);
                            }
                    }
                }

                return true;
            }
            return false;
        }

        bool reloadDocument(bool silent) {
            bool success = false;
            try {
                DocumentRow[] documentRows = this.DocumentStorageService.RetrieveDocument();
                this.BuildFromStorageData(documentRows);
                this.GotoRow(0);
                success = true;
            }
            catch (Exception e) {
                string msg1 = "RetrieveDocument() failed.";
                RentazoAppException ex = new RentazoAppException(msg1, e);
                ExceptionHandler.Instance.Process(ex);
            }

            if (success) {
                if (!silent) {
                    string msg2 = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Message");
                    string msgCaption = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Caption");
                    MouseCursor.Show();
                    MessageBox.Show(AppModel.Instance.MainWindow, msg2, msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.DocumentControl.ClearUndoRedo();
                }
                return true;
            }
            else {
                // When the reload fails too, the document is closed, since its model can no longer
                // be trusted.
                MainWindowManager.Instance.OnCloseDocument(this, false);
                return false;
            }
        }

        /// <summary>
        /// Computes the set of changes that must be saved into storage.
        /// </summary>
        AlignmentDiffRange[] getDiff(AlignmentDocumentRow[] oldRows, AlignmentDocumentRow[] newRows) {
            Veri.Fy(this.EditMode);
            // Indices from the diff are used in old-row coordinates for the range start and
            // length; new rows are taken from the StartB position. Returns null when nothing
            // differs, and saveDiff treats null as nothing saved.
            Diff.Item[] diffs = Diff.DiffArrays<AlignmentDocumentRow>(oldRows, newRows);
            if (diffs.Length > 0) {
                AlignmentDiffRange[] scdlDiff = new AlignmentDiffRange[diffs.Length];
                for (int i = 0; i < diffs.Length; i++) {
                    AlignmentDocumentRow[] scdOldRows = new AlignmentDocumentRow[diffs[i].deletedA]; // its length: the rows replaced
                    if (scdOldRows.Length > 0)
                        Array.Copy(oldRows, diffs[i].StartA, scdOldRows, 0, diffs[i].deletedA);
                    AlignmentDocumentRow[] scdNewRows = new AlignmentDocumentRow[diffs[i].insertedB];
                    if (scdNewRows.Length > 0)
                        Array.Copy(newRows, diffs[i].StartB, scdNewRows, 0, diffs[i].insertedB);
                    scdlDiff[i] = new AlignmentDiffRange((uint)diffs[i].StartA, scdOldRows, scdNewRows);
                }
                return scdlDiff;
            }
            return null;
        }

        /// <summary>
        /// Reverses an array of AlignmentDiffRange, so the previous state of the document can be restored the way these AlignmentDiffRanges
        /// will result it.
        /// </summary>
        AlignmentDiffRange[] reverse(AlignmentDiffRange[] diffs) {
            AlignmentDiffRange[] retval = new AlignmentDiffRange[diffs.Length];
            int delta = 0;
            for (int di = 0; di < diffs.Length; di++) {
                // A range is only reversible when its length matches the old rows it holds.
                Veri.Fy(diffs[di].OldRows != null);
                // Each reversed range is moved by delta, the net number of rows gained so far.
                // Example: a first range that replaced 2 rows with 5 gives delta=+3, so a later
                // range at first=10 becomes 13.
                retval[di] = new AlignmentDiffRange((uint) (diffs[di].First + delta), diffs[di].NewRows, diffs[di].OldRows);
                delta += diffs[di].NewRows.Length - diffs[di].OldRows.Length;
            }
            return retval;
        }

        /// <summary>
        /// Undo one change from a document undo group
        /// </summary>
        public void Undo(IUndoRedoItem uri) {
            Veri.Fy(uri is DocumentUndoRedoItem);
            AlignmentDiffRange[] diffs = ((DocumentUndoRedoItem)uri).GetDiffs();

            if(diffs.Length > 0) {
                AlignmentDocumentRow[] curRows = this.storageData();

                // Ranges are applied from first to last, each to the array the previous one
                // produced, so each first is read in that array's coordinates.
                for(int di = 0; di < diffs.Length; di++) {
                    AlignmentDiffRange sdr = diffs[di];
                    // The new length grows by the old rows put back and shrinks by the new rows
                    // taken out: 100 rows, range replacing 2 old rows with 5 new, gives 97.
                    AlignmentDocumentRow[] newRows = new AlignmentDocumentRow[curRows.Length + sdr.OldRows.Length - sdr.NewRows.Length];
                    if(sdr.First > 0)
                        Array.Copy(curRows, 0L, newRows, 0L, sdr.First);
                    if(sdr.OldRows.Length > 0)
                        Array.Copy(sdr.OldRows, 0L, newRows, (long)sdr.First, sdr.OldRows.Length);
                    if(curRows.Length - sdr.First - sdr.NewRows.Length > 0)
                        Array.Copy(
                            curRows, sdr.First + sdr.NewRows.Length,
                            newRows, sdr.First + sdr.OldRows.Length,
                            curRows.Length - sdr.First - sdr.NewRows.Length
                            );
                    curRows = newRows;
                }

                // Storage gets the reversed ranges so it follows the same move back; the model is
                // then rebuilt from the local array when the save succeeds.
                if (this.saveDiff(this.reverse(diffs)))
                    this.BuildFromStorageData(curRows);
            }
        }

        /// <summary>
        /// Redo one change from a document undo group
        /// </summary>
        public void Redo(IUndoRedoItem uri) {
            Veri.Fy (uri is DocumentUndoRedoItem);
            AlignmentDiffRange[] diffs = ((DocumentUndoRedoItem)uri).GetDiffs();
            
            if(diffs.Length > 0) {
                AlignmentDocumentRow[] curRows = this.storageData();

                // Redo runs the ranges from last to first, the mirror of Undo's order. Changing
                // either direction alone breaks the link between them.
                for(int di = diffs.Length-1; di >= 0; di--) {
                    AlignmentDiffRange sdr = diffs[di];
                    AlignmentDocumentRow[] newRows = 
                        new AlignmentDocumentRow[curRows.Length + sdr.NewRows.Length - sdr.OldRows.Length];
                    if(sdr.First > 0)
                        Array.Copy(curRows, 0L, newRows, 0L, sdr.First);
                    if(sdr.NewRows.Length > 0)
                        Array.Copy(sdr.NewRows, 0L, newRows, (long)sdr.First, sdr.NewRows.Length);
                    if(curRows.Length - sdr.First - sdr.OldRows.Length > 0)
                        Array.Copy(
                            curRows, sdr.First + sdr.OldRows.Length,
                            newRows, sdr.First + sdr.NewRows.Length,
                            curRows.Length - sdr.First - sdr.OldRows.Length
                            );
                    curRows = newRows;
                }
                // The saved diffs are sent again unchanged, because they already describe the
                // forward change.
                if (this.saveDiff(diffs))
                    this.BuildFromStorageData(curRows);
            }
        }

        #region Methods for menu commands and context menu commands

        /// <summary>
        /// Restore the original (pre-splitting) segments
        /// </summary>
        public void RestoreOriginalSegments(int index, int col) {
            int pos;
            SegmentCollection segmentsCol = col == 1 ? this.Source : this.Target;
            Segment currentSegment = segmentsCol[index];
            // Segments that were never split are left alone. The list is cleared before the splits
            // so that a new split does not add to it.
            if(currentSegment.SplitPosList == null) return;
            this.Links.RemoveLinkFor(col, index);
            ArrayList splitList = currentSegment.SplitPosList;
            currentSegment.SplitPosList = null;
            // The split positions are undone from the last one to the first so that earlier
            // positions still point at the same text. Each split adds a link slot before index, so
            // links keep their positions.
            if(splitList.Count > 0) do {
                // Split all parts from right to left
                pos = (int)splitList[splitList.Count - 1];
                int tagNumSplitInSource;
                segmentsCol.SplitSegment(index, pos, out tagNumSplitInSource);
                // remove from split pos. list
                splitList.RemoveAt(splitList.Count - 1);
                // add to the links
                this.Links.InsertSegmentBefore(col, index);
            } while(splitList.Count > 0);
        }

        public void performTBLookUp(int minimumLength, bool primaryOnly) {
            int i;
            for(i = 0; i < this.Source.Count; i++) {
                this.Source[i].SubSegmentLookupInfos = new List<SubSegmentLookupInfo>();
            }
            for(i = 0; i < this.Target.Count; i++) {
                this.Target[i].SubSegmentLookupInfos = new List<SubSegmentLookupInfo>();
            }

            foreach(Segment sourceSeg in this.Source) {
                TBHit[] hits = new TBHit[0];
                if(!primaryOnly)
                    hits = TermbaseManager.Instance.Lookup(GridSegmentConverter.ToCoreSegment(sourceSeg), this.DocInfo.LanguagePair);
                else if(TermbaseManager.Instance.GetPrimaryInfo(this.DocInfo.TargetLangCode) != null)
                    hits = TermbaseManager.Instance.Lookup(GridSegmentConverter.ToCoreSegment(sourceSeg), this.DocInfo.LanguagePair, TermbaseManager.Instance.GetPrimaryInfo(this.DocInfo.TargetLangCode).Guid);
                foreach(TBHit hit in hits) {
                    if(hit.LengthInSegment >= minimumLength) {
                        SubSegmentLookupInfo sslInfo = new SubSegmentLookupInfo();
                        sslInfo.StartPos = hit.StartPosInSegment.Value;
                        sslInfo.Length = hit.LengthInSegment;
                        sslInfo.SetIDFromTBNameAndEntryID(hit.SourceTBName, hit.Entry.ID);
                        // (105's lookup info has no Tag: a new one holds none.)
                        sourceSeg.SubSegmentLookupInfos.Add(sslInfo);
                    }
                }
            }

            foreach(Segment targetSeg in this.Target) {
                TBHit[] hits = new TBHit[0];
                if(!primaryOnly)
                    hits = TermbaseManager.Instance.Lookup(GridSegmentConverter.ToCoreSegment(targetSeg), this.DocInfo.LanguagePair);
                else if(TermbaseManager.Instance.GetPrimaryInfo(this.DocInfo.TargetLangCode) != null)
                    hits = TermbaseManager.Instance.Lookup(GridSegmentConverter.ToCoreSegment(targetSeg), this.DocInfo.LanguagePair, TermbaseManager.Instance.GetPrimaryInfo(this.DocInfo.TargetLangCode).Guid);
                foreach(TBHit hit in hits) {
                    if(hit.LengthInSegment >= minimumLength) {
                        SubSegmentLookupInfo sslInfo = new SubSegmentLookupInfo();
                        sslInfo.StartPos = hit.StartPosInSegment.Value;
                        sslInfo.Length = hit.LengthInSegment;
                        sslInfo.SetIDFromTBNameAndEntryID(hit.SourceTBName, hit.Entry.ID);
                        // (105's lookup info has no Tag: a new one holds none.)
                        targetSeg.SubSegmentLookupInfos.Add(sslInfo);
                    }
                }
            }
        }

        public void BuildhitInfoDictionary(int minLength) {
            foreach(Segment seg in this.Source) {
            }
        }



        internal void RunAligner(AlignmentOptions alignOptions) {
            int ignoredWarningCount;
            this.runAligner(null, null, true, alignOptions, out ignoredWarningCount);
        }
        #endregion

        #region Conversion to storage rows, and sync back

        /// <summary>
        /// Converts the presentation contents of the document into its storage contents.
        /// </summary>
        public AlignmentDocumentRow[] storageData() {
            DateTime timeNow = DateTime.UtcNow;
            List<AlignmentDocumentRow> newStorageRows = new List<AlignmentDocumentRow>();
			
            // Maps each segment index to its link index; -1 means unlinked. When two links name
            // the same segment, the later link wins.
            int[] sourceLinks = new int[this.Source.Count];
            for(int i = 0; i < this.Source.Count; i++) sourceLinks[i] = -1;
            int[] targetLinks = new int[this.Target.Count];
            for(int i = 0; i < this.Target.Count; i++) targetLinks[i] = -1;
            // For every Segment in the segment collections, find the right link for it.
            for(int li = 0; li < this.Links.Count; li++) {
                if(this.Links[li].SourceIndex != -1)
                    sourceLinks[this.Links[li].SourceIndex] = li;
                if(this.Links[li].TargetIndex != -1)
                    targetLinks[this.Links[li].TargetIndex] = li;
            }

            int si = 0;
            int ti = 0;
            // Walks both columns at once; -2 marks a column that is used up, so one row is written
            // for every segment and each row has a source segment, a target segment or both.
            while(si < this.Source.Count || ti < this.Target.Count) {
                int sl = si < this.Source.Count ? sourceLinks[si] : -2;
                int tl = ti < this.Target.Count ? targetLinks[ti] : -2;

                // Cross-linked or inserted segment on the source side
                if(sl >= 0 && this.Links[sl].Type == AlignmentLinkType.CrossSegmentLink) {
                    newStorageRows.Add(new AlignmentDocumentRow(
                        newStorageRows.Count, GridSegmentConverter.ToCoreSegment(this.Source[si++]), null, 
                        this.RowTag(sl, SourceOrTargetSide.Target, null, timeNow))
                    );
                // Cross-linked or inserted segment on the target side
                } else if(tl >= 0 && this.Links[tl].Type == AlignmentLinkType.CrossSegmentLink) {
                    newStorageRows.Add(new AlignmentDocumentRow(
                        newStorageRows.Count, null, GridSegmentConverter.ToCoreSegment(this.Target[ti++]),
                        this.RowTag(tl, SourceOrTargetSide.Source, null, timeNow))
                    );
                // Not paired from 1 to 2
                } else if(sl == -1 || sl != -2 && this.Links[sl].Type == AlignmentLinkType.Auto && this.Links[sl].TargetIndex == -1) {
                    newStorageRows.Add(new AlignmentDocumentRow(
                        newStorageRows.Count, GridSegmentConverter.ToCoreSegment(this.Source[si++]), null, 
                        this.RowTag(-1, SourceOrTargetSide.None, null, timeNow))
                    );
                // Also notpaired from 2 to 1
                } else if(tl == -1 || tl != -2 && this.Links[tl].Type == AlignmentLinkType.Auto && this.Links[tl].SourceIndex == -1) {
                    newStorageRows.Add(new AlignmentDocumentRow(
                        newStorageRows.Count, null, GridSegmentConverter.ToCoreSegment(this.Target[ti++]), 
                        this.RowTag(-1, SourceOrTargetSide.None, null, timeNow))
                    );
                } else {
                    Veri.Fy(sl >= 0);
                    Veri.Fy(tl >= 0);
                    if(sl != tl) Veri.Fy(sl == tl, String.Format ("si={0} sl={1}[{2}]  ti={3} tl={4}[{5}]", 
                        si, sl, Links[sl].Type,
                        ti, tl, Links[tl].Type
                        ));
                    Veri.Fy(this.Links[sl].Type == AlignmentLinkType.Auto || this.Links[sl].Type == AlignmentLinkType.Manual);
                    newStorageRows.Add(new AlignmentDocumentRow(
                        newStorageRows.Count, GridSegmentConverter.ToCoreSegment(this.Source[si++]), GridSegmentConverter.ToCoreSegment(this.Target[ti++]), 
                        this.RowTag(sl, SourceOrTargetSide.None, null, timeNow))
                    );
                }
            }
            // Rows produced here carry timeNow, so the document's LastChanged moves to it even
            // when the rows equal the stored ones.
            this.lastChanged = timeNow;

            return newStorageRows.ToArray();
        }
        
        /// <summary>
        /// Adds an empty cell, either in the source or the target column, advancing the segment index.
        /// </summary>
        private bool addEmpty(SourceOrTarget side) {
            if(side == SourceOrTarget.Source) {
                if(si < this.Source.Count && this.Source[si].Comment == section &&
                    (sl == -1 || this.Links[sl].Type == AlignmentLinkType.Auto && this.Links[sl].TargetIndex == -1)
                ) {
                    // An unpaired source goes to the next row that has no link, in the same
                    // section, whose target slot does not belong to another section; if there is
                    // none, a new row is added at the end.
                    do {
                        this.lastNonEmptyS ++;
                    } while(lastNonEmptyS < GridData.Count && (
                        GridData[lastNonEmptyS].LIx != -1 ||
                        GridData[lastNonEmptyS].TargetSegment.Comment != Source[si].Comment
                    ));
                    if(this.lastNonEmptyS >= GridData.Count) {
                        GridData.Add(new AlignmentRowData(this, sectionHead));
                        sectionHead = false;
                    }
                    GridData[lastNonEmptyS].SIx = si;
                    // The Veri.Fy lines state that GridRowFromSource has one entry per source
                    // segment, in order.
                    Veri.Fy(this.si == GridRowFromSource.Count);
                    this.GridRowFromSource.Add(lastNonEmptyS);
                    this.si++;
                    return true;
                }
            } else {
                if(ti < this.Target.Count && this.Target[ti].Comment == section) {
                    if(this.tl == -1 || this.Links[tl].Type == AlignmentLinkType.Auto && this.Links[tl].SourceIndex == -1) {
                        do {
                            this.lastNonEmptyT ++;
                        } while(lastNonEmptyT < GridData.Count && (
                            GridData[lastNonEmptyT].LIx != -1 ||
                            GridData[lastNonEmptyT].SourceSegment.Comment != Target[ti].Comment
                        ));
                        if(this.lastNonEmptyT >= GridData.Count) {
                            GridData.Add(new AlignmentRowData(this, sectionHead));
                            sectionHead = false;
                        }
                        GridData[lastNonEmptyT].TIx = ti;
                        Veri.Fy(this.ti == GridRowFromTarget.Count);
                        this.GridRowFromTarget.Add(lastNonEmptyT);
                        this.ti++;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a user-input fragment, either on the source or the target side, advancing the segment index.
        /// </summary>
        private bool addUser(SourceOrTarget side) {
            if(side == SourceOrTarget.Source) {
                if(si < this.Source.Count && sl >= 0 && Source[si].Comment == section && this.Links[sl].Type == AlignmentLinkType.CrossSegmentLink) {
                    // A cross-linked segment always starts a new row and moves the fill point
                    // there, so later unpaired segments of that side go below it.
                    this.lastNonEmptyS = this.GridData.Count;
                    this.GridData.Add(new AlignmentRowData(this, sectionHead));
                    sectionHead = false;
                    GridData[lastNonEmptyS].SIx = si;
                    Veri.Fy(this.si == GridRowFromSource.Count);
                    this.GridRowFromSource.Add(lastNonEmptyS);
                    this.si++;
                    GridData[lastNonEmptyS].LIx = sl;
                    return true;
                }
            } else {
                if(ti < this.Target.Count && tl >= 0 && Target[ti].Comment == section && this.Links[tl].Type == AlignmentLinkType.CrossSegmentLink) {
                    this.lastNonEmptyT = this.GridData.Count;
                    GridData.Add(new AlignmentRowData(this, sectionHead));
                    sectionHead = false;
                    GridData[lastNonEmptyT].TIx = ti;
                    Veri.Fy(this.ti == GridRowFromTarget.Count);
                    this.GridRowFromTarget.Add(lastNonEmptyT);
                    this.ti++;
                    GridData[lastNonEmptyT].LIx = tl;
                    return true;
                }
            }
            return false;
        }

        Dictionary<string, bool> targetUnPaired;
        bool sectionHead;                   // whether the row is at the start of a new section
        int si, ti;
        int sl, tl;
        int lastNonEmptyS, lastNonEmptyT;
        string section;
        
        /// <summary>
        /// Finds out the section for the next segment pair to be handled in convertToGridData. If there is a pair that does not yet exist
        /// with one of its Comment fields, and it is still unhandled, it will focus on that. Else it will take the section of this->si's segment.
        /// </summary>
        private string actualSection(int si, int ti) {
            if(si == this.Source.Count && ti == this.Target.Count)
                return null;
            if(si == this.Source.Count)
                return this.Target[ti].Comment;
            if(ti == this.Target.Count)
                return this.Source[si].Comment;
            // Guards the next lookup: targetUnPaired has only the Comment keys of target segments.
            if(!this.targetUnPaired.ContainsKey(this.Source[si].Comment))
                return this.Source[si].Comment;
            if(this.targetUnPaired[this.Target[ti].Comment])
                return this.Target[ti].Comment;
            return this.Source[si].Comment;
        }

        #region Code related to the grid
        internal void convertToGridData() {
            // A value of true means a Comment that only target segments use. The grid puts such a
            // section in when the target walk reaches it, not merged with a source section.
            this.targetUnPaired = new Dictionary<string, bool>();
            int[] sourceLinks = new int[this.Source.Count];
            int[] targetLinks = new int[this.Target.Count];
            for(int i = 0; i < this.Target.Count; i++) {
                targetLinks[i] = -1;
                this.targetUnPaired[this.Target[i].Comment] = true;
            }
            for(int i = 0; i < this.Source.Count; i++) {
                sourceLinks[i] = -1;
                if(this.targetUnPaired.ContainsKey(this.Source[i].Comment))
                    this.targetUnPaired[this.Source[i].Comment] = false;
            }
            for(int li = 0; li < this.Links.Count; li++) {
                if(this.Links[li].SourceIndex != -1)
                    sourceLinks[this.Links[li].SourceIndex] = li;
                if(this.Links[li].TargetIndex != -1)
                    targetLinks[this.Links[li].TargetIndex] = li;
            }

            GridRowFromSource = new List<int>(this.Source.Count);
            GridRowFromTarget = new List<int>(this.Target.Count);
            Veri.Fy(this.GridData != null);
            this.GridData.Clear();

            this.si = 0;
            this.ti = 0;
            this.lastNonEmptyS = -1;
            this.lastNonEmptyT = -1;
            this.section = actualSection(this.si, this.ti);
            while(this.section != null) {
                // The first row of every section after the first is marked as a section head.
                this.sectionHead = this.GridData.Count > 0;
                while(
                    this.si < this.Source.Count && this.Source[si].Comment == section ||
                    this.ti < this.Target.Count && this.Target[ti].Comment == section
                ) {
                    this.sl = this.si < this.Source.Count ? sourceLinks[this.si] : -2;
                    this.tl = this.ti < this.Target.Count ? targetLinks[this.ti] : -2;

                    // The order is the rule: cross-linked segments take a row of their own first,
                    // then unpaired segments fill gaps, and only then is a pair put side by side.
                    if(this.addUser(SourceOrTarget.Source)) ;
                    else if(this.addUser(SourceOrTarget.Target)) ;
                    else if(this.addEmpty(SourceOrTarget.Source)) ;
                    else if(this.addEmpty(SourceOrTarget.Target)) ;
                    else {
                        // normal segment; must be in both windows at the same time
                        Veri.Fy(this.si < this.Source.Count);
                        Veri.Fy(this.ti < this.Target.Count);
                        Veri.Fy(this.sl == this.tl);
                        Veri.Fy(this.sl >= 0);
                        Veri.Fy(
                            this.Links[sl].Type == AlignmentLinkType.Auto && this.Links[tl].Type == AlignmentLinkType.Auto ||
                            this.Links[sl].Type == AlignmentLinkType.Manual && this.Links[tl].Type == AlignmentLinkType.Manual
                        );

                        this.lastNonEmptyT = this.GridData.Count;
                        this.lastNonEmptyS = this.GridData.Count;
                        GridData.Add(new AlignmentRowData(this, sectionHead));
                        sectionHead = false;
                        this.GridData[this.lastNonEmptyS].SIx = this.si;
                        Veri.Fy(this.si == GridRowFromSource.Count);
                        this.GridRowFromSource.Add(this.lastNonEmptyS);
                        this.si++;
                        this.GridData[this.lastNonEmptyT].TIx = this.ti;
                        Veri.Fy(this.ti == GridRowFromTarget.Count);
                        this.GridRowFromTarget.Add(this.lastNonEmptyT);
                        this.ti++;
                        this.GridData[this.lastNonEmptyS].LIx = this.sl;
                        this.GridData[this.lastNonEmptyS].Updated = true;
                    }

                    
                }
                // Gap filling in the next section starts after the rows already made, so it never
                // goes back into an earlier section.
                this.lastNonEmptyT = this.GridData.Count - 1;
                this.lastNonEmptyS = this.GridData.Count - 1;
                this.section = this.actualSection(this.si, this.ti);
            }
        }

        public void changeSegmentCommentsToNperA() {
            for(int i = 0; i < Source.Count; i ++)
                this.Source[i].Comment = "N/A";
            for(int i = 0; i < Target.Count; i ++)
                this.Target[i].Comment = "N/A";
        }
        #endregion
		#endregion

        private void runAligner(ProgressForm progressForm, Form ownerForm, bool lastDocument, AlignmentOptions alignOptions, out int warningCount) {
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RunAligner");          
            
            // restore original segments that have no user-set link
            for(int si = 0; si < Source.Count; si ++) {
                bool found = false;
                foreach(AlignmentLink link in Links) {
                    if(link.SourceIndex == si && link.Type != AlignmentLinkType.Auto) {
                        found = true;
                        break;
                    }
                }
                if(!found)
                    RestoreOriginalSegments(si, 1);
            }
            for(int ti = 0; ti < Target.Count; ti ++) {
                bool found = false;
                foreach(AlignmentLink link in Links) {
                    if(link.TargetIndex == ti && link.Type != AlignmentLinkType.Auto) {
                        found = true;
                        break;
                    }
                }
                if(!found)
                    RestoreOriginalSegments(ti, 2);
            }

            AlignmentLink[] sourceLinks = new AlignmentLink[Source.Count];
            AlignmentLink[] targetLinks = new AlignmentLink[Target.Count];
            Links.CheckIndices(this.Source.Count, this.Target.Count);
            foreach(AlignmentLink a in Links) {
                if(a.SourceIndex != -1)
                    sourceLinks[a.SourceIndex] = a;
                if(a.TargetIndex != -1)
                    targetLinks[a.TargetIndex] = a;
            }
            // Every segment with no link gets a one-sided AUTO link, so the aligner always sees
            // exactly one link per segment.
            for(int i = 0; i < sourceLinks.Length; i ++) {
                if(sourceLinks[i] == null)
                    Links.Add(new AlignmentLink(i, -1, AlignmentLinkType.Auto));
            }
            for(int i = 0; i < targetLinks.Length; i ++) {
                if(targetLinks[i] == null)
                    Links.Add(new AlignmentLink(-1, i, AlignmentLinkType.Auto));
            }
            Links.CheckIndices(this.Source.Count, this.Target.Count);

            Aligner aligner = null;
            if(this.DocumentControl == null)
                aligner = new Aligner(progressForm == null ? ownerForm : progressForm.Owner);
            else
                aligner = new Aligner(this.DocumentControl.FindForm());
            aligner.Source = this.Source;
            aligner.Target = this.Target;
            aligner.Links = this.Links;
            // Only used to report the file size; if the path no longer exists, FileInfo.Length
            // throws.
            if(this.OriginalSourceDocPath != null)
                aligner.SourceDocSize = (new FileInfo(this.OriginalSourceDocPath)).Length;

            bool ranOut = progressForm == null ? aligner.Run(this.documentControl == null ? ownerForm : null, alignOptions) :
                aligner.RunEmbedded(progressForm, this.Name, lastDocument, alignOptions);
            warningCount = aligner.GetWarningCount();
            // The aligner's collections replace the document's only when Run reports success;
            // otherwise the restored segments and the added one-sided links stay in place.
            if(ranOut) {
                Source = aligner.Source;
                Target = aligner.Target;
                Links = aligner.Links;
            }
        }

        #region Document-level interface towards the framework
        /// <summary>
        /// Called by the framework in response to an explicit user command about Save Document
        /// </summary>
        public void SaveDocument() {
            this.OnSaveDocument("");
        }

        /// <summary>
        /// Called by the framework when it reads in the document file, or when it opens the server-side file
        /// </summary>
        public override void OnOpenDocument(object openParam) {
            CorpusDocumentOpenParam cdop = (CorpusDocumentOpenParam)openParam;
            this.DocInfo = cdop.DocumentInfo;
            this.Name = this.DocInfo.Name;
            this.DocumentStorageService = cdop.DocumentStorageService;
            this.DocumentStorageService.OnEditSessionTimeout += new EditSessionTimeoutDelegate(onEditSessionTimeout);
            try {
                DocumentRow[] newStorageRows = this.DocumentStorageService.RetrieveDocument();
                this.BuildFromStorageData(newStorageRows);
                if (cdop.RowIndex != -1)
                    this.GotoRow(cdop.RowIndex);
            }
            catch {
                // If opening fails while edit mode was on, edit mode is ended, and errors from
                // that are ignored so the first failure is the one thrown.
                if (this.editMode) {
                    try {
                        this.DocumentStorageService.EndEditMode();
                    }
                    catch {
                    }
                }
                throw;
            }
            this.editMode = false;
            // Edit mode is only asked for on local documents that are writable at both the corpus
            // and the document level.
            if (!this.DocInfo.MyCorpusInfo.ReadOnly && !this.DocInfo.ReadOnly && this.DocumentStorageService.IsLocalDocument) {
                this.editMode = this.DocumentStorageService.BeginEditMode(this.LastChanged);
            }
        }

        /// <summary>
        /// Receive all data from the underlying storage, and parse it as a source, target and link column.
        /// </summary>
        /// <returns>The BuildFromStorageData algorithm returns a previous state of the contents. This was implemented to make ret-con
        /// operations easy.</returns>
        internal AlignmentDocumentRow[] BuildFromStorageData(DocumentRow[] rows) {
            this.GridData = new List<AlignmentRowData>();
            this.Source = new SegmentCollection();
            this.Target = new SegmentCollection();
            this.Links = new AlignmentLinkCollection(); // initalize it
            List<AlignmentDocumentRow> newStorageRows = new List<AlignmentDocumentRow>();
            Dictionary<Guid, int> sourceMapping = new Dictionary<Guid, int>();
            Dictionary<Guid, int> targetMapping = new Dictionary<Guid, int>();
            for(int rowIndex = 0; rowIndex != rows.Length; rowIndex ++) {
                AlignmentDocumentRow row = new AlignmentDocumentRow(rows[rowIndex]);
                newStorageRows.Add(row);
                this.ActualizeChanged(row.RowTag.LastChanged);
                Segment sSeg = row.SourceSegment == null ? null : GridSegmentConverter.ToGridSegment(row.SourceSegment);
                Segment tSeg = row.TargetSegment == null ? null : GridSegmentConverter.ToGridSegment(row.TargetSegment);
                int sIx = -1;
                if(sSeg != null) {
                    sIx = this.Source.Count;
                    this.Source.Add(sSeg);
                    sourceMapping[sSeg.Id] = sIx;
                }
                int tIx = -1;
                if(tSeg != null) {
                    tIx = this.Target.Count;
                    this.Target.Add(tSeg);
                    targetMapping[tSeg.Id] = tIx;
                }
                // A cross row names its partner by Guid; the partner must come from an earlier
                // row, and each partner can be used only once. If it is not found, the row keeps
                // its segment but no link is added.
                if(row.RowTag.Type.ToOlderLinkType() == AlignmentLinkType.CrossSegmentLink && row.RowTag.CrossGuid != Guid.Empty) {
                    if(sIx == -1) {
                        if(!sourceMapping.ContainsKey(row.RowTag.CrossGuid))
                            continue;
                        sIx = sourceMapping[row.RowTag.CrossGuid];
                        sourceMapping.Remove(row.RowTag.CrossGuid);
                    }
                    if(tIx == -1) {
                        if(!targetMapping.ContainsKey(row.RowTag.CrossGuid))
                            continue;
                        tIx = targetMapping[row.RowTag.CrossGuid];
                        targetMapping.Remove(row.RowTag.CrossGuid);
                    }
                }
                // One-sided AUTO rows are left without a link, since runAligner adds one-sided
                // AUTO links again whenever it needs them.
                if(row.RowTag.Type.ToOlderLinkType() != AlignmentLinkType.Auto || sIx != -1 && tIx != -1) {
                    this.Links.Add(new AlignmentLink(sIx, tIx, row.RowTag.Type.ToOlderLinkType(), row.RowTag.Confidence));
                }
            }
            this.Links.CheckIndices(this.Source.Count, this.Target.Count);
            this.convertToGridData();

            // Returns the previous OrigRows and replaces them with the rows just read, so later
            // diffs are computed against storage as it now is.
            AlignmentDocumentRow[] retval = this.OrigRows;
            this.OrigRows = newStorageRows.ToArray();
            return retval;
        }

        /// <summary>
        /// called by the framework in response to a certain user commands (File|New, opening of a new page)
        /// </summary>
        public override bool OnNewDocument(string name) {
            this.Name = name;
            return true;
        }

        /// <summary>
        /// called by the framework when the document needs to be closed. Can be called with or without the
        /// user being prompted for save. If the user cancels the close of document, the document is not
        /// unloaded.
        /// </summary>
        public override void OnCloseDocument() {
            if (this.DocInfo != null)
                this.DocInfo.Document = null;
            try {
                if (this.DocumentStorageService != null) {
                    // The handler is removed before Dispose so no timeout comes to a closed
                    // document.
                    this.DocumentStorageService.OnEditSessionTimeout -= new EditSessionTimeoutDelegate(onEditSessionTimeout);
                    this.DocumentStorageService.Dispose();
                    this.DocumentStorageService = null;
                }
            }
            catch (Exception e) {
                Log.WriteWarning("Exception eaten when closing a document", e);
            }
            base.OnCloseDocument();
        }

        /// <summary>
        /// Indicates whether the document is in Edit Mode on the storage server.
        /// </summary>
        public bool EditMode {
            get { return this.editMode; } 
            set { this.editMode = value; }
        }
        bool editMode;

        public bool SetEditMode(bool value) {
            if (value) {
                if (!this.editMode) {
                    try {
                        // When the server refuses because the local copy is older, the document is
                        // reloaded to get the newer LastChanged, and edit mode is tried once more.
                        if (!this.DocumentStorageService.BeginEditMode(this.LastChanged)) {
                            this.reloadDocument(true);
                            this.DocumentControl.UpdateView();
                            if (!this.DocumentStorageService.BeginEditMode(this.LastChanged)) {
                                return false;
                            }
                        }
                    }
                    catch {
                        return false;
                    }
                    this.editMode = true;
                }
                return true;
            }
            else if (this.editMode) {
                try {
                    this.DocumentStorageService.EndEditMode();
                }
                catch (Exception ex) {
                    if (ClientCorpusManager.IsServerUnavailableException(ex))
                        Log.WriteError("EndEditMode() failed because server is not available.", ex);
                    else {
                        string msg1 = "EndEditMode() failed";
                        RentazoAppException ex2 = new RentazoAppException(msg1, ex);
                        ExceptionHandler.Instance.Process(ex2);
                    }
                }
                // Edit mode is turned off locally even when EndEditMode fails, and the call
                // returns false.
                this.editMode = false;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Called by the storage service when the edit session has timed out; reloads the document.
        /// </summary>
        private void onEditSessionTimeout() {
            Veri.Fy(this.EditMode);
            this.EditMode = false;
            this.DocumentControl.ClearEditMode();
            if (this.reloadDocument(true))
                this.DocumentControl.UpdateView();
        }

        /// <summary>
        /// called by the framework so the document can delete any files or folders within the
        /// given working directory. 
        /// </summary>
        public override void OnCleanup(string workingDirectory) {
            try {
                if (Directory.Exists(workingDirectory)) {
                    string fileRoot = workingDirectory + "\\" + this.Name;
                    string[] fileList = Directory.GetFiles(workingDirectory);
                    foreach(string fileName in fileList) {
                        // Deletes files whose full path starts with the working directory plus the
                        // document name, and that includes other documents whose names begin with
                        // this one.
                        if (fileName.IndexOf(fileRoot) == 0)
                            File.Delete(fileName);
                    }
                }
            }
            catch (Exception ex) {
                string msg = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentDocument.OnCleanup");
                RentazoAppException ex2 = new RentazoAppException(msg, ex);
                ExceptionHandler.Instance.Process(ex2);
            }
        }
        #endregion


        /// <summary>
        /// Runs the aligner once an import has finished.
        /// </summary>
        private void importFinishedCore(ProgressForm progressForm, Form ownerForm, bool lastDocument, AlignmentOptions alignOptions,
            out int warningCount
        ) {
            this.runAligner(progressForm, ownerForm, lastDocument, alignOptions, out warningCount);
        }

        /// <summary>
        /// Runs the aligner after an import. If structural alignment is not requested, the comments of all segments
        /// are set to "N/A" first.
        /// </summary>
        /// <param name="progressForm">Handles to owner windows etc.</param>
        /// <param name="lastDocument">Passed on to the aligner.</param>
        /// <param name="structuralAlignment">Whether to do structural alignment or a recovery-level alignment.</param>
        /// <param name="alignOptions">Parameters for the aligner algorithm.</param>
        public void ImportFinished(ProgressForm progressForm, bool lastDocument, bool structuralAlignment,
            AlignmentOptions alignOptions, out int warningCount
        ) {
            if(!structuralAlignment) {
                // set comment in all segments to N/A
                for(int i = 0; i < this.Source.Count; i ++)
                    this.Source[i].Comment = "N/A";
                for(int i = 0; i < this.Target.Count; i ++)
                    this.Target[i].Comment = "N/A";
            }
            // First do the TB lookup, then the alignment.
            if(alignOptions.PerformTBBasedAlignment && alignOptions.PerformTBLookupNow)
                this.performTBLookUp(alignOptions.MinimalTermLength, alignOptions.PrimaryOnly);
            importFinishedCore(progressForm, null, lastDocument, alignOptions, out warningCount);
        }

        #region ISearchable, IReplaceable interface for the document

        /// <summary>
        /// Implementation of ISearchable.Name.
        /// </summary>
        public override string DisplayName {
            get {
                return this.Name;
            }
            set {
            }
        }

        /// <summary>
        /// Implementation of ISearchable.DocumentID.
        /// </summary>
        public Guid DocumentGuid {
            get {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Is this a valid empty alignment document?
        /// </summary>
        public bool IsEmpty() {
		    // Only the source column is looked at; a document with only targets counts as empty.
		    return this.Source.Count == 0;
        }

        /// <summary>
        /// used by the document base class in many places: to get the UI element
        /// that is used in this.parentForm to be the presentational form of
        /// the document
        /// </summary>
        protected AlignmentControlEx DocumentControl {
            get { 
                return (AlignmentControlEx)this.documentControl; 	
            }
        }

        /// <summary>
        /// Implementation of ISearchable.SearchPosition.
        /// </summary>
        public DocumentEditPosition SearchPosition {
            get {
                if(documentControl != null) {
                    return DocumentControl.EditPosition;
                }
                else {
                    return null;
                }
            }
            set {
                if(documentControl != null) {
                    DocumentControl.GotoRow(value.row); // 158's control takes no position: its row
                }
            }
        }

        /// <summary>
        /// Implementation of ISearchable.SelectionEndPosition.
        /// </summary>
        public DocumentEditPosition SelectionEndPosition {
            get { 
                return null;
            }
        }

        public int SearchSegmentCount {
            get { 
                return Source.Count; 
            }
        }

        // (ISearchable.IsEmpty, the explicit form of IsEmpty() above, went with the older interface.)

        /// <summary>
        /// Implementation of ISearchable.CanWrapAround
        /// </summary>
        public bool CanWrapAround {
            get { return true; }
        }

        /// <summary>
        /// Implementation of ISearchable.FindNext.
        /// </summary>
        /// <remarks>If the operation is successful (term found) the SearchPosition will also be modified.</remarks>
        public DocumentEditPosition FindNext(string text, bool matchCase, int sourceOrTarget, bool wholeWords, DocumentEditPosition fromPosition, DocumentEditPosition limitPosition) {
            RentaZo.TranslationMemory.Common.SearchSettings ss = new RentaZo.TranslationMemory.Common.SearchSettings();
            ss.CaseSensitive = matchCase;
            ss.OnlyWholeWords = wholeWords;
            ss.StartPosition = fromPosition == null ? 0 : fromPosition.charPos;
            ss.StartSegment = fromPosition == null ? 0 : fromPosition.row;
			return this.findNext(ss, fromPosition, text, sourceOrTarget, limitPosition);
        }

        /// <summary>
        /// Implementation of ISearachable.GetSegmentAtPosition
        /// </summary>
        public Segment GetSegmentAtPosition(DocumentEditPosition position) {
            // where == 1 means the source column; every other value means the target column.
            return position.where == 1 ? this.GridData[position.row].SourceSegment : this.GridData[position.row].TargetSegment;
        }

        /// <summary>
        /// Implementation of ISearchable.MatchAddWarning.
        /// </summary>
        public void MatchAddWarning(DocumentEditPosition position, SegmentInfo warning, bool updateUI) {
        }

        /// <summary>
        /// Implementation of ISearchable.ShowMatch.
        /// </summary>
        public void ShowMatch(DocumentEditPosition position, string text) {
            if (this.documentControl != null)
                this.DocumentControl.GotoRow(position.row); // 158's control shows a FindResult: here the match's row
        }
        

        /// <summary>
        /// Implementation of ISearchable.StartSearch.
        /// </summary>
        public void StartSearch(bool replaceAll, bool markAll) {
        }

        /// <summary>
        /// Implementation of ISearchable.EndOfFindReplaceOperation.
        /// </summary>
        public void EndOfFindReplaceOperation() {
        }
        #endregion
        #region IReplaceable interface for alignment

        #region Misc methods
        /// <summary>
        /// Removes all links from the link list - except the ones set manually.
        /// </summary>
        public void RemoveAllAutoLinks() {
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RemoveAllAuto");
            AlignmentLinkCollection newAlis = new AlignmentLinkCollection();
            foreach(AlignmentLink ali in Links) {
                if(ali.Type != AlignmentLinkType.Auto) 
                    newAlis.Add(ali);
            }
            Links = newAlis;
        }

        /// <summary>
        /// Converts all auto links to manual ones; auto links with only one side become cross links.
        /// </summary>
        public void ConfirmAllAutoLinks() {
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.ConfirmAllAuto");
            foreach(AlignmentLink ali in Links)
                if(ali.Type == AlignmentLinkType.Auto) {
                    // One-sided AUTO links become TOTALAUTO, which storageData writes as inserted
                    // segments.
                    if(ali.SourceIndex != -1 && ali.TargetIndex != -1)
                        ali.Type = AlignmentLinkType.Manual;
                    else ali.Type = AlignmentLinkType.CrossSegmentLink;
                }
        }
        #endregion

        #region Commands that alter the source or target structure
        /// <summary>
        /// Split a segment into two smaller segments at a specified position, and adjust link data in the Links table.    
        /// </summary>
        public bool SplitSegment(SourceOrTarget column, int segmentIXToBeSplit, int splitPos, int tagNumToPos) {
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Split");
            int tagNumSplitInSource;
            // splitting source
            if(column == SourceOrTarget.Source) {
                Source[segmentIXToBeSplit].RemoveAllNoSplitJoinReasons();
                Source[segmentIXToBeSplit].AdjustSplitPos(splitPos, ref tagNumToPos);    

                // AdjustSplitPos can change tagNumToPos before the split. If the split fails, the
                // split flags have already been cleared.
                if(!Source.SplitSegment(segmentIXToBeSplit, splitPos, tagNumToPos, out tagNumSplitInSource))
                    return false;
                Source[segmentIXToBeSplit].AddNoSplitJoinReason();
                Source[segmentIXToBeSplit+1].AddNoSplitJoinReason();
            // splitting target    
            } else {
                Target[segmentIXToBeSplit].RemoveAllNoSplitJoinReasons();
                Target[segmentIXToBeSplit].AdjustSplitPos(splitPos, ref tagNumToPos);    

                if(!Target.SplitSegment(segmentIXToBeSplit, splitPos, tagNumToPos, out tagNumSplitInSource))
                    return false;
                Target[segmentIXToBeSplit].AddNoSplitJoinReason();
                Target[segmentIXToBeSplit+1].AddNoSplitJoinReason();
            }
            // Adjust links
            foreach(AlignmentLink link in Links) {
                if(column == SourceOrTarget.Source) {
                    // Only links after the split segment move up; a link on the segment itself
                    // stays with its first half.
                    if(link.SourceIndex > segmentIXToBeSplit) link.SourceIndex ++;
                } else {
                    if(link.TargetIndex > segmentIXToBeSplit) link.TargetIndex ++;
                }
            }
            // all done
            return true;
        }

        /// <summary>
        /// Removes all links referring to a source or target in a given column.
        /// </summary>
        private void removeReferredLinks(SourceOrTarget column, int first, int last) {
            // Remove past links. Backwards so we don't have to rewind
            for(int li = Links.Count - 1; li >= 0; li --) {
                int linkedRow = column == SourceOrTarget.Source ? Links[li].SourceIndex : Links[li].TargetIndex;
                if(linkedRow >= first && linkedRow <= last) {
                    Links.RemoveAt(li);
                }
            }
        }

        /// <summary>
        /// Join a consecutive group of segments to make up one big segment; adjust the Links table.
        /// </summary>
        public bool JoinSegments(SourceOrTarget column, int first, int last) {
            // Only segments with the same Comment (section) can be joined; a single segment counts
            // as done.
            if(first == last) return true;
            // Find out whether this is even possible
            for(int i = first + 1; i <= last; i ++) {
                if(column == SourceOrTarget.Source && this.Source[i].Comment != this.Source[first].Comment)
                    return false;
                if(column == SourceOrTarget.Target && this.Target[i].Comment != this.Target[first].Comment)
                    return false;
            }

            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Join");
            // Join them into one!
            int tagNumMergeInr;
            if(column == SourceOrTarget.Source) {
                for(int i = first; i <= last; i ++) {
                    this.Source[i].RemoveAllNoSplitJoinReasons();
                }
                // MergeSegments must report last-first merges; if not, the split flags are already
                // cleared and nothing else is changed.
                if(last - first != Source.MergeSegments(first, last-first+1, out tagNumMergeInr))
                    return false;
                this.Source[first].SplitPosList = null;
                this.Source[first].AddNoSplitJoinReason();
            } else {
                for(int i = first; i <= last; i ++) {
                    this.Target[i].RemoveAllNoSplitJoinReasons();
                }
                if(last - first != Target.MergeSegments(first, last-first+1, out tagNumMergeInr))
                    return false;
                Target[first].SplitPosList = null;
                Target[first].AddNoSplitJoinReason();
            }

            // The manual link closest to the beginning of the joined range survives.
            int closestIndex = column == SourceOrTarget.Source ? Source.Count : Target.Count;
            AlignmentLink survivorLink = null;
            foreach(AlignmentLink link in Links) {
                int linkedRow = column == SourceOrTarget.Source ? link.SourceIndex : link.TargetIndex;
                if(linkedRow >= first && linkedRow <= last) {
                    if(linkedRow < closestIndex && link.Type == AlignmentLinkType.Manual) {
                        closestIndex = linkedRow;
                        survivorLink = link;
                    }
                }
            }
            removeReferredLinks(column, first, last);
            // Reinsert survivor link, with updated value of the merged segment
            if(survivorLink != null) {
                if(column == SourceOrTarget.Source) {
                    survivorLink.SourceIndex = first;
                } else {
                    survivorLink.TargetIndex = first;
                }
                Links.Add(survivorLink);
            }
            // Adjust links
            foreach(AlignmentLink link in Links) {
                if(column == SourceOrTarget.Source) {
                    // The indices after the joined range move down by the number of segments
                    // removed: joining 3..6 moves index 9 to 6.
                    if(link.SourceIndex > first) link.SourceIndex -= last - first;
                } else {
                    if(link.TargetIndex > first) link.TargetIndex -= last - first;
                }
            }
            return true;
        }
        #endregion

        #region Commands that alter the links tables
        /// <summary>
        /// Links segments on side to segments on the other row... basically cross-linking. Used to fix a faulty alignment.
        /// </summary>
        /// <param name="s">index of the first source segment</param>
        /// <param name="t">index of the first target segment</param>
        /// <param name="count">number of segment pairs to link</param>
        public bool SynchroLink(int s, int t, int count) {
            // Each pair in the block must share a section; otherwise nothing changes and no undo
            // label is set.
            for(int i = 0; i < count; i ++)
                if(Source[s + i].Comment != Target[t + i].Comment)
                    return false;
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Synchro");
            for(int i = Links.Count - 1; i >= 0; i --) {
                AlignmentLink link = Links[i];
                // A link is kept only when it stays wholly outside the block: one-sided links
                // outside it, links entirely before or after it, and cross links that jump over
                // it. Every other link is removed, and count MANUAL pairs go in.
                if(!(link.SourceIndex == -1 && (link.TargetIndex < t || link.TargetIndex > t + count - 1)) &&
                   !(link.TargetIndex == -1 && (link.SourceIndex < s || link.SourceIndex > s + count - 1)) &&
                   !(link.SourceIndex < s && link.TargetIndex < t) &&
                   !(link.SourceIndex > s + count - 1 && link.TargetIndex > t + count - 1) &&
                   !(link.SourceIndex < s && link.TargetIndex > t + count - 1 && link.Type == AlignmentLinkType.CrossSegmentLink) &&
                   !(link.SourceIndex > s + count - 1 && link.TargetIndex < t && link.Type == AlignmentLinkType.CrossSegmentLink)
                )
                    Links.RemoveAt(i);
            }
            for(int i = 0; i < count; i ++) {
                AlignmentLink newLink = new AlignmentLink(s + i, t + i, AlignmentLinkType.Manual);
                Links.Add(newLink);
            }
            return true;
        }

        /// <summary>
        /// Crosslinks source and target segments. Used to fix unpairable translations.
        /// </summary>
        public bool CrossLink(int s, int t, int count) {
            for(int i = 0; i < count; i ++)
                if(Source[s + i].Comment != Target[t + i].Comment)
                    return false;
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Cross");
            removeReferredLinks(SourceOrTarget.Source, s, s + count - 1);
            removeReferredLinks(SourceOrTarget.Target, t, t + count - 1);
            for(int i = 0; i < count; i ++) {
                AlignmentLink newLink = new AlignmentLink(s + i, t + i, AlignmentLinkType.CrossSegmentLink);
                Links.Add(newLink);
            }
            return true;
        }

        /// <summary>
        /// Creates "NULL-link" for the selected segments.
        /// </summary>
        public bool Insertion(SourceOrTarget column, int from, int to) {
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.Insertion");
            removeReferredLinks(column, from, to);
            for(int i = from; i <= to; i ++) {
                AlignmentLink newLink;
                if(column == SourceOrTarget.Source)
                    newLink = new AlignmentLink(i, -1, AlignmentLinkType.CrossSegmentLink);
                else
                    newLink = new AlignmentLink(-1, i, AlignmentLinkType.CrossSegmentLink);
                Links.Add(newLink);
            }
            return true;
        }

        /// <summary>
        /// Deletes all links from the selected portion of a column.
        /// </summary>
        public void RemoveLinks(SourceOrTarget column, int from, int to) {
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RemoveLinks");
            removeReferredLinks(column, from, to);
        }
        #endregion

        #region Commands that alter the metadata

        /// <summary>
        /// Changes all tags in source to zero for the selected sements
        /// </summary>
        public void RemoveAllTags(SourceOrTarget column, int from, int to) {
            // Asks for confirmation only when more than one segment is selected.
            if(to > from) {
                string msg = column == SourceOrTarget.Source ? 
                    RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.SText") :
                    RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.TText");
                string msgCap = RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.Caption");
                MouseCursor.Show();
                DialogResult res = MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(this.DocumentControl, msg, msgCap, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if(res == DialogResult.Cancel) return;
            }
            this.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RemoveAllTags");

            for(int i = from; i <= to; i ++) {
                if(column == SourceOrTarget.Source)
                    this.Source[i].ResetTags();
                else
                    this.Target[i].ResetTags();
            }
        }
        #endregion

        #endregion


    
        #region ElementBase overrides
        /// <summary>
        /// Is this type of document supports basic formatting in the text?
        /// </summary>
        public bool SupportsBasicFormatting { 
            get { return true; } 
        }

        /// <summary>
        /// Gets the type of the reference document
        /// </summary>
        public override RefDocType RefDocumentType {
            get { return RefDocType.Alignment; }
        }
        #endregion

        #region IDocument overrides

        /// <summary>
        /// Called by the framework after an import has finished.
        /// </summary>
        public override void OnAfterImport() 
        {
        }

        public override void GotoRow(int rowIndex) {
            // Controls, like AlignmentControl, wait until they are shown and then read 
            // this to set their current segment on the shown segments, pre-loaded from the DB
            this.postponedGotoRow = rowIndex;
            // if the documentControl is already visible (no Import pending) then set the value
            // there
            if (this.DocumentControl != null)
                this.DocumentControl.GotoRow(rowIndex);
        }
        #endregion

        #region Document-internal internal and protected members
        /// <summary>
        /// When constructed, it is set by the framework. Afterwards, this defines where to go in the document, if any.
        /// </summary>
        internal int postponedGotoRow = -1;
        
        /// <summary>
        /// Text version of the last performed operation, so the undo message is more informative.
        /// </summary>
        internal string lastAction = "";

        /// <summary>
        /// Returns confidence level for all auto links in Links
        /// </summary>
        public List<float> ConfidenceList() {
            List<float> retval = new List<float>();
            retval.Capacity = Links.Count;
            foreach(AlignmentLink link in Links) {
                // Confidence values are collected only for two-sided AUTO links.
                if(link.Type == AlignmentLinkType.Auto && link.SourceIndex != -1 && link.TargetIndex != -1) {
                    retval.Add(link.Confidence);
                }
            }
            return retval;
        }

        #region Metadata
        private DateTime lastChanged = DateTime.MinValue;

        /// <summary>
        /// LastChanged 
        /// </summary>
        /// <value>A DateTime object containing a UTC timestamp.</value>
        public DateTime LastChanged { get { return lastChanged; } set { lastChanged = value; } }
        /// <summary>
        /// LastChanged only moves forward, so an older row timestamp never brings it back.
        /// </summary>
        private void ActualizeChanged(DateTime time) { this.LastChanged = time > this.LastChanged ? time : this.LastChanged; }
        private AlignmentRowTag RowTag(int lix, SourceOrTargetSide other, string user, DateTime lastChanged) {
            AlignmentRowTag retval = new AlignmentRowTag();
            retval.UserName = user;
            retval.LastChanged = lastChanged;
            if(lix == -1) {
                retval.Type = AlignmentLinkType.Auto.ToRowTagLinkType();
                retval.Confidence = 0;
                retval.CrossGuid = Guid.Empty;
            } else {
                retval.Type = this.Links[lix].Type.ToRowTagLinkType();
                retval.Confidence = this.Links[lix].Confidence;
                switch(other) {
                    case SourceOrTargetSide.None:
                        retval.CrossGuid = Guid.Empty;
                        break;
                    case SourceOrTargetSide.Source:
                        // A missing partner gives Guid.Empty, which BuildFromStorageData reads as
                        // a row that is not cross-linked.
                        retval.CrossGuid = this.Links[lix].SourceIndex == -1 ? Guid.Empty : Source[Links[lix].SourceIndex].Id;
                        break;
                    case SourceOrTargetSide.Target:
                        retval.CrossGuid = this.Links[lix].TargetIndex == -1 ? Guid.Empty : Target[Links[lix].TargetIndex].Id;
                        break;
                }
            }
            return retval;
        }
        #endregion
        #endregion
    }
}
