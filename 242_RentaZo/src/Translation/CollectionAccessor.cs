using System;
using System.Collections.Generic;
using System.Collections;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Doc;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Translation {
	/// <summary>
	/// A CollectionAccessor object is inserted between a TranslationDocData object (the "real" data model)
	/// and its consumers (views). The purpose of the CollectionAccessor object is to provide a (filtered and sorted) view of the data for its consumers;
	/// provide undo/redo functionality; and parse the stuff to be displayed in the view on all changes (this last is not yet done).
	/// In principle, accessing the translation source(s), target(s) and statuses directly should be enough for views that
	/// perform no filtering/sorting. To support undo/redo, any changes made to the data need to go through a CollectionAccessor object.
	/// </summary>
	/// <remarks>
	/// Filtering and/or sorting makes things more complex by requiring translations from the model (origRowIX parameters) to
	/// the view (currRowIX parameters) and back. In general, the ix's used by consumers (views) are origRowIX's, except stated otherwise.
	/// </remarks>
	public class CollectionAccessor {
		private TranslationDocData data;

		private SegmentCollection source;
		private SegmentCollection target;
		private TranslationStatusCollection stats;

		private int firstDirtyRow = -1;
		private int lastDirtyRow = -1;

		int[] fsi = null;
		object filterTag = null;
		object sortTag = null;

		bool[] needsUpdateOnView;
		int rowsInNeedOfUpdate = 0;

		List<UndoRedoItem> undoList = new List<UndoRedoItem>();
		List<UndoRedoItem> redoList = new List<UndoRedoItem>();

		public int SmallChangeLimit = 20;
		public int BigChangeLimit = 5;

		private bool segsCacheReady = false;
		private int segsConfirmed;
		private int segsProofread;
		private int segsEmpty;
		private int segsPre;
		private int segsFrag;
		private int segsEdited;

		class SortPredicate : Comparer<int> {
			private ISortPredicate pred;
			private SegmentCollection source;
			private SegmentCollection target;
			private TranslationStatusCollection stats;

			public SortPredicate(ISortPredicate pred, SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats) {
				this.pred = pred;
				this.source = source;
				this.target = target;
				this.stats = stats;
			}

			public override int Compare(int x, int y) {
				TranslationRowData trd1 = new TranslationRowData();
				trd1.SourceSegment = this.source[x];
				trd1.TargetSegment = this.target[x];
				trd1.Status = this.stats[x];

				TranslationRowData trd2 = new TranslationRowData();
				trd2.SourceSegment = this.source[y];
				trd2.TargetSegment = this.target[y];
				trd2.Status = this.stats[y];

				return this.pred.Compare(trd1, trd2);
			}
		}

		internal CollectionAccessor(TranslationDocData data) {
            this.data = data;
            this.source = data.source;
            this.target = data.target;
            this.stats = data.translationStatusCollection;
			if (this.source != null) {
				this.needsUpdateOnView = new bool[this.source.Count];
			}
        }

		/// <summary>
		/// Keeps the smallest and largest dirty model rows. Example: dirtying rows 7 and then 3
		/// gives first=3 and last=7.
		/// </summary>
		private void dirty(int idx) {
			this.stats[rx(idx)].dirty = true;
			if (this.firstDirtyRow == -1 || rx(idx) < this.firstDirtyRow) {
				this.firstDirtyRow = rx(idx);
			}
			if (this.lastDirtyRow == -1 || rx(idx) > this.lastDirtyRow) {
				this.lastDirtyRow = rx(idx);
			}
		}

		private void contentDirty(int idx) {
			this.stats[rx(idx)].ContentDirty = true;
			this.stats[rx(idx)].UploadNeeded = true;
		}

		/// <summary>
		/// Flags the view row as needing a redraw only once, so rowsInNeedOfUpdate counts distinct
		/// rows.
		/// </summary>
		private void change(int idx, bool contentChanged) {
			dirty(idx);
			if (contentChanged) {
				contentDirty(idx);
			}
			if (!this.needsUpdateOnView[idx]) {
				this.needsUpdateOnView[idx] = true;
				this.rowsInNeedOfUpdate++;
			}
		}

		// DEBUG
		private bool checkAllClean() {
			for (int i = 0; i != this.RowCount; i++) {
				if (this.stats[rx(i)].dirty) {
					return false;
				}
			}
			// When no row is dirty, the dirty bounds are reset as a side effect.
			this.firstDirtyRow = this.lastDirtyRow = -1;
			return true;
		}

		// DEBUG
		private List<int> getDirtyRows() {
			List<int> res = new List<int>();
			for (int i = 0; i != this.RowCount; i++) {
				if (this.stats[rx(i)].dirty) {
					res.Add(i);
				}
			}
			return res;
		}

		public bool IsSorted {
			get { return this.sortTag != null; }
		}

		// filterTag == null: document not filtered
		public bool IsFiltered {
			get { return this.filterTag != null; }
		}

		// call this to change sorting
		public int UnSort(int currentRowOriginalIX) {
			if (!this.checkAllClean()) {
				throw new CollectionInvariantException(
					"Changing filter but data is dirty",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}
			if (this.sortTag == null) {
				throw new CollectionInvariantException(
					"Calling UnSort but document is not sorted",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			int[] oldFsi = this.fsi;
			if (this.filterTag != null) {
				// While filtered, unsorting keeps the filtered subset and puts it back in
				// ascending model order. Without a filter, the index map is dropped entirely.
				List<int> newFsi = new List<int>(this.fsi);
				newFsi.Sort();
				this.fsi = newFsi.ToArray();
			} else {
				this.fsi = null;
			}
			// The filter-and-sort item stores both the old and the new index maps, so undo can
			// restore the view ordering directly.
			this.addFilterSortUndoItem(new URFilterSort(this.source.Count, currentRowOriginalIX, oldFsi, this.fsi, true, true, this.sortTag, null));
			this.sortTag = null;

			return this.GetCurrentIndex(currentRowOriginalIX);
		}

		// call this to change sorting
		public int Sort(ISortPredicate pred, int currentRowOriginalIX) {
			if (!this.checkAllClean()) {
				throw new CollectionInvariantException(
					"Changing filter but data is dirty",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			int[] oldFsi = this.fsi;

			List<int> newFsi;
			if (this.fsi == null) {
				newFsi = new List<int>(this.source.Count);
				for (int i = 0; i != this.source.Count; i++) {
					newFsi.Add(i);
				}
			} else {
				newFsi = new List<int>(this.fsi);
			}

            SortPredicate newPred = new SortPredicate(pred, source, target, stats);
			// Sorts model indexes. SortPredicate builds row data for each index pair and asks the
			// user predicate to compare them.
			newFsi.Sort(newPred);
			this.fsi = newFsi.ToArray();

			object tmp = this.sortTag;
            this.sortTag = pred;

			this.addFilterSortUndoItem(new URFilterSort(this.source.Count, currentRowOriginalIX, oldFsi, this.fsi, true, false, tmp, this.sortTag));

			return this.GetCurrentIndex(currentRowOriginalIX);
		}

		// call this to change filter
		public int Filter(IFilterPredicate pred, int currentRowOriginalIX, object undoTag) {
			// DEBUG
			if (!this.checkAllClean()) {
				throw new CollectionInvariantException(
					"Changing filter but data is dirty",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			List<int> newFsi = new List<int>();

			TranslationRowData trd;
			// The predicate runs only over the rows in the current view. Filtering an already
			// filtered view narrows it further rather than starting from all rows.
			for (int i = 0; i != this.RowCount; i++) {
				trd = new TranslationRowData();
				trd.SourceSegment = this.source[rx(i)];
				trd.TargetSegment = this.target[rx(i)];
				trd.Status = this.stats[rx(i)];

				if (pred.Visit(trd)) {
					// The model index is stored in the new map, not the view index.
					newFsi.Add(rx(i));
				}
			}

			int[] oldFsi = this.fsi;
			this.fsi = newFsi.ToArray();

			// Re-applies the active sort to the new subset. Sort adds its own undo item before the
			// filter item is added.
			if (this.sortTag != null) {
				this.Sort((ISortPredicate)this.sortTag, currentRowOriginalIX);
			}

			this.segsCacheReady = false;

			// The view length changed, so the update flags are reallocated to match the new
			// RowCount.
			this.needsUpdateOnView = new bool[this.RowCount];
			this.rowsInNeedOfUpdate = 0;

			this.addFilterSortUndoItem(new URFilterSort(this.source.Count, currentRowOriginalIX, oldFsi, this.fsi, false, false, this.filterTag, undoTag));
			this.filterTag = undoTag;

			return this.GetCurrentIndex(currentRowOriginalIX);
		}

		// call this to change filter
		public int DropFilter(int currentRowOriginalIX) {
			// DEBUG
			if (!this.checkAllClean()) {
				throw new CollectionInvariantException(
					"Changing filter but data is dirty",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// Nothing to drop when there is no index map; the current row index is already a model
			// index.
			if (this.fsi == null) {
				return this.GetCurrentIndex(currentRowOriginalIX);
			}

			int[] oldFsi = this.fsi;
			this.fsi = null;

			if (this.sortTag != null) {
				this.Sort((ISortPredicate)this.sortTag, currentRowOriginalIX);
			}

			this.segsCacheReady = false;

			this.needsUpdateOnView = new bool[this.RowCount];
			this.rowsInNeedOfUpdate = 0;

			this.addFilterSortUndoItem(new URFilterSort(this.source.Count, currentRowOriginalIX, oldFsi, this.fsi, false, true, this.filterTag, null));
			this.filterTag = null;

			return this.GetCurrentIndex(currentRowOriginalIX);
		}

		public bool IsFilteredSorted {
			get {
				return this.filterTag != null || this.sortTag != null;
			}
		}

		// gives the model row index for a view row index
		private int rx(int idx) {
			// Without a map, view and model indexes are the same. With a map, fsi[view] gives the
			// model row.
			if (this.fsi == null) {
				return idx;
			} else {
				return this.fsi[idx];
			}
		}

        /// <summary>
        /// counts the warnings that:
        ///   are regular warnings (not find\replace marks and not document synchro marks);
        ///   and are not ignored.
        /// Pre-condition: status != null.
        /// Post-condition: return value &gt;= 0.
        /// </summary>
        /// <param name="status">the status to process</param>
		private static int nonIgnoredRegularWarningCount(TranslationSegmentStatus status) {
			int res = 0;
			if (status.Warnings == null) {
				return res;
			}
            
            foreach (SegmentInfo si in status.Warnings) {
                // Only generators 2 and 3 count as regular warnings. Find/replace marks (4),
                // bilingual-update warnings (5) and document sync marks (6) are excluded.
                if (si.GeneratorId == 2 || si.GeneratorId == 3) {
                    // i.e. this is a regular warning
                    if (!si.Ignore) {
                        // not ignored
                        res++;
                    }
                }
            }			
            return res;
		}

        /// <summary>
        /// determines if there is at least one warning from the given gerator.
        /// Pre-condition: status != null.
        /// </summary>
        /// <param name="status">the status to process</param>
        /// <param name="generatorId">the generator ID whose existence is tested</param>
		private static bool hasWarningFromGenerator(TranslationSegmentStatus status, int generatorId) {
			if (status.Warnings == null) {
				return false;
            }
			foreach (SegmentInfo si in status.Warnings) {
				if (si.GeneratorId == generatorId) {
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// determines if the row is locked
        /// and the reqested flavor of locked matching is in the filter
        /// Pre-condition: status != null && rfo != null
        /// </summary>
        /// <param name="status">the status to process</param>
        /// <param name="rfo">the filter used on the document</param>
        /// <returns>true if the row is considered matching the filter</returns>
		private static bool lockedMatchesFilter(TranslationSegmentStatus status, RowFilterOptions rfo) {
			// if non-lock is requested, locked rows don't match
			if (rfo.LockedMatching == RowFilterOptions.LockedMatchingOptions.LockedMatchingNotLocked &&
				status.Locked) {
				return false;
			}
			// if lock is requested, unlocked rows don't match
			if (rfo.LockedMatching == RowFilterOptions.LockedMatchingOptions.LockedMatchingLocked &&
				!status.Locked) {
				return false;
			}
			return true;
		}

        /// <summary>
        /// determines if the row contains document sync warnings (a.k.a. changes warnings and conflict warnings)
        /// Pre-condition: status != null
        /// </summary>
		private static void getSycnhroWarnings(TranslationSegmentStatus status, out bool hasChange, out bool hasConflict) {
			hasChange = false; hasConflict = false;
			if (status.Warnings == null || status.Warnings.Count == 0) {
				return;
			}
            
            foreach (SegmentInfo si in status.Warnings) {
                // Document sync code 3 means both a change and a conflict, code 2 means a change
                // only, and code 1 means a conflict only.
                if (si.GeneratorId == 6 && si.Code == 3) {
                    hasChange = true;
                    hasConflict = true;
                }
                if (si.GeneratorId == 6 && si.Code == 2) {
					hasChange = true;
                }
                if (si.GeneratorId == 6 && si.Code == 1) {
					hasConflict = true;
                }
            }
		}

        /// <summary>
        /// determines whether the status of the row is such, that it should match the given filter
        /// Pre-condition: (status != null && rfo != null && lockedMatchesFilter(status, rfo) == true
        /// </summary>
        /// <param name="status">the row's status</param>
        /// <param name="rfo">the rilter used for filtering the document</param>
		private static bool statusMatchesFilter(TranslationSegmentStatus status, RowFilterOptions rfo) {
			if (rfo.StatusNotStarted && status.TranslationState == TranslationState.NotStarted) {
				return true;
			}
			if (rfo.StatusEdited && status.TranslationState == TranslationState.Edited) {
				return true;
            }
			if (rfo.AutoSplitJoined &&
				(status.TranslationState == TranslationState.JoinedByRules ||
				 status.TranslationState == TranslationState.SplitByRules ||
				 status.TranslationState == TranslationState.JoinedAndSplitByRules)) {
				return true;
            }
            if (rfo.StatusFuzzyOrFragments &&
                (status.TranslationState == TranslationState.FragmentAssembled ||
                 status.TranslationState == TranslationState.PreTranslated && status.MatchRate < 100)) {
                return true;
            }
            if (rfo.Status101Match &&
                status.MatchRate == 101 &&
                !status.MultipleExactMatches &&
                (status.TranslationState == TranslationState.SplitByRules ||
                 status.TranslationState == TranslationState.JoinedAndSplitByRules ||
                 status.TranslationState == TranslationState.PreTranslated)) {
                return true;
            }
			if (rfo.Status100Match &&
				status.MatchRate == 100 &&
				!status.MultipleExactMatches &&
				(status.TranslationState == TranslationState.SplitByRules ||
				 status.TranslationState == TranslationState.JoinedAndSplitByRules ||
				 status.TranslationState == TranslationState.PreTranslated)) {
				return true;
			}
			if (rfo.StatusMultiple100_101Matches &&
				status.MultipleExactMatches &&
				status.MatchRate >= 100 &&
				(status.TranslationState == TranslationState.SplitByRules ||
				 status.TranslationState == TranslationState.JoinedAndSplitByRules ||
				 status.TranslationState == TranslationState.PreTranslated)) {
				return true;
			}
			if (rfo.StatusConfirmed && status.TranslationState == TranslationState.ConfirmedTranslation && !status.ProofRead) {
				return true;
			}
			if (rfo.StatusProofread && status.TranslationState == TranslationState.ConfirmedTranslation && status.ProofRead) {
				return true;
			}

			// warnings options
			if (rfo.HasError && status.Errors.Count > 0) {
				return true;
            }
			if (rfo.HasLiveWarning && nonIgnoredRegularWarningCount(status) > 0) {
				return true;
            }
            if (rfo.HasFindReplaceMark && hasWarningFromGenerator(status, 4)) {
                return true;
            }

			// repetition
			if (rfo.RepetitionYes && status.Repetition) {
				return true;
            }
            if (rfo.RepetitionNo && !status.Repetition) {
				return true;
            }

            if (rfo.HasComment && status.Note != null && status.Note.Length > 0) {
                return true;
            }
                        
            if (rfo.AutoPropagated && status.Propagated) {
                return true;
            }
			
			if (rfo.BilingUpdateWarning && hasWarningFromGenerator(status, 5)) {
				return true;
            }

			bool hasChange; bool hasConflict;
			getSycnhroWarnings(status, out hasChange, out hasConflict);

			// A conflict without a change counts as accepted, and a conflict with a change counts
			// as rejected.
			if (rfo.HasConflictAccepted && !hasChange && hasConflict) {
				return true;
            }
			if (rfo.HasConflictRejected && hasChange && hasConflict) {
				return true;
            }
			if (rfo.HasChange && hasChange && !hasConflict) {
				return true;
            }
            // comment text
			if (rfo.CommentText != null) {
				if (status.Note == null) {
					return false;
                }

			    // Case-insensitive substring match on the note, using invariant culture.
			    if (status.Note.IndexOf(rfo.CommentText, 0, StringComparison.InvariantCultureIgnoreCase) != -1) {
					return true;
                }		
            }
			return false;
		}



		//************** static, row level data filter
		//return YES if row is for display
		public static bool RowMatchesFilter(TranslationRowData trd, RowFilterOptions rfo) {
			if (rfo == null) {
				return true;
			}

			// Locking acts as a hard gate: a row that fails the lock option never matches,
			// whatever else is set.
			if (!lockedMatchesFilter(trd.Status, rfo)) {
				return false;
			}

			if (statusMatchesFilter(trd.Status, rfo)) {
				return true;
			}

			// inline tag source
			if (rfo.HasRentaZoTagSource && trd.SourceSegment.SegmentParts.Length > 1) {
				return true;
			}

			// inline tag target
			if (rfo.HasRentaZoTagTarget && trd.TargetSegment.SegmentParts.Length > 1) {
				return true;
			}

			// generic inline tag filtering
			if (rfo.InlineTagsSource != null) {
				// special case: none specified -> filter for any inline tag
				if (rfo.InlineTagsSource.Count == 0 && trd.SourceSegment.ITags.Length != 0) {
					return true;
				}
				// specific names specified
				if (rfo.InlineTagsSource.Count > 0) {
					foreach (string wanted in rfo.InlineTagsSource) {
						foreach (ITag t in trd.SourceSegment.ITags) {
							// special case: unnamed, but specified inline tag must match with any name
							if (wanted == "") {
								return true;
                            }
							if (String.Equals(t.Name, wanted, StringComparison.InvariantCultureIgnoreCase)) {
								return true;
							}
						}
					}
				}
			}

			if (rfo.InlineTagsTarget != null) {
				// special case: none specified -> filter for any inline tag
				if (rfo.InlineTagsTarget.Count == 0 && trd.TargetSegment.ITags.Length != 0) {
					return true;
				}
				// specific names specified
				if (rfo.InlineTagsTarget.Count > 0) {
					foreach (string wanted in rfo.InlineTagsTarget) {
						foreach (ITag t in trd.TargetSegment.ITags) {
							if (String.Equals(t.Name, wanted, StringComparison.InvariantCultureIgnoreCase)) {
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		public bool RowMatchesFilter(int i, RowFilterOptions rfo) {
			return RowMatchesFilter(new TranslationRowData { SourceSegment = this.source[rx(i)], TargetSegment = this.target[rx(i)], Status = this.stats[rx(i)] }, rfo);
		}


		public void ClearSegsCache() {
            this.segsCacheReady = false;
        }

		private void countSegsCache() {
            // assums one-to-one between the stats and the rows, which's good,
            //  since we're recounting it.
            if (stats == null) return;

			// The counts cover only the rows in view, so they follow the current filter. The All*
			// properties read the model's totals instead.
			this.segsConfirmed = this.segsProofread = this.segsEmpty = this.segsPre = this.segsFrag = this.segsEdited = 0;

            // depends on the modifying methods so that cache gets reset when
            //  the model actually changes
            for (int i = 0; i != this.RowCount; i++) {
				TranslationState state = this.stats[rx(i)].TranslationState;
				switch (state) {
				case TranslationState.ConfirmedTranslation:
					if (this.stats[rx(i)].ProofRead) {
						this.segsProofread++;
					} else {
						this.segsConfirmed++;
					}
					break;
				case TranslationState.FragmentAssembled:
					this.segsFrag++;
					break;
				case TranslationState.NotStarted:
					this.segsEmpty++;
					break;
				case TranslationState.Edited:
					this.segsEdited++;
					break;
				case TranslationState.PreTranslated:
					this.segsPre++;
					break;
				// Rows joined by rules are counted as empty.
				case TranslationState.JoinedByRules:
					this.segsEmpty++;
					break;
				default:
					break;
				}
			}

			this.segsCacheReady = true;
		}

		// global
		public int SegsConfirmed {
			get {
				if (!this.segsCacheReady){ countSegsCache(); }
				return this.segsConfirmed;
			}
		}

		public int AllSegsConfirmed {
			get { 
				return this.data.SegsConfirmed; 
			} 
		}

		// global
		public int SegsProofread {
            get {
				if (!this.segsCacheReady){ countSegsCache(); }
				return this.segsProofread;
			}
		}

		public int AllSegsProofread {
			get {
				return this.data.segsProofread;
			}
		}
        
        // global
		public int SegsEmpty {
			get {
				if (!this.segsCacheReady){ countSegsCache(); }
				return this.segsEmpty;
			}
		}

		// global
		public int SegsPre {
			get {
				if (!this.segsCacheReady){ countSegsCache(); }
				return this.segsPre;
			}
		}

		// global
		public int SegsFrag {
			get {
				if (!this.segsCacheReady){ countSegsCache(); }
				return this.segsFrag;
			}
		}

		// global
		public int SegsEdited {
			get {
				if (!this.segsCacheReady){ countSegsCache(); }
				return this.segsEdited;
			}
		}



		// all rows in view (filtered)
		public int RowCount {
			get {
				if (this.fsi == null) {
					return this.source.Count;
				} else {
					return this.fsi.Length;
				}
			}
		}

		// all existing rows; ignores filter
		public int AllRowCount {
			get {
				return this.source.Count;
			}
		}

		// get original row from current
		public int GetOriginalIndex(int row) {
			return this.rx(row);
		}

		// get current row from original
		public int GetCurrentIndex(int row) {
			// Any negative row, including -1 for no current row, is returned unchanged. This makes
			// the -1 check below unreachable.
			if (this.fsi == null || row < 0) {
				return row;
			}
			if (row == -1) {		// no current segment
				return row;
			}
			// Linear search through the map. Returns -1 when the model row has been filtered out
			// of the view.
			for (int i = 0; i != this.RowCount; i++) {
				if (this.rx(i) == row) {
					return i;
				}
			}
			return -1;
		}

		public void CallConstPredicateOnRow(int row, IConstRowPredicate pred) {
			TranslationRowData trd = new TranslationRowData();
			trd.SourceSegment = this.source[rx(row)];
			trd.TargetSegment = this.target[rx(row)];
			trd.Status = this.stats[rx(row)];
			pred.Visit(trd);
		}

		// checks read-only and locked
		public bool IsTargetEditable(int row) {
			if (this.GetReadonly(row)) {
				return false;
			}
			if (this.GetLocked(row)) {
				return false;
			}
			return true;
		}

		public bool SourceEqualTargetForConfirm(int row) {
			return ConfirmChecker.SourceEqualTarget(this.source[rx(row)], this.target[rx(row)]);
		}

		//************** undo/redo methods

		/// <summary>
		/// Event invoked when the values returned by CollectionAccessor.UndoListLength and/or
		/// CollectionAccessor.RedoListLength change.
		/// </summary>
		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

		private bool maintainUndoRedo = false;
		public bool MaintainUndoRedo {
			get {
				return this.maintainUndoRedo;
			}
			set {
				if (!value) {
					// Undo tracking cannot be turned off while a bookmark or full copy is open;
					// their state would otherwise be lost mid-operation.
					if (this.mergeBookMark != -1 || this.beforeFullCopy != null) {
						throw new CollectionInvariantException(
							"Setting MaintainUndoRedo to false but there is a bookmark or full copy open",
							-1,
							this.undoList,
							this.IsFiltered,
							this.IsSorted,
							this.needsUpdateOnView,
							this.getDirtyRows());
					}
				}
				this.maintainUndoRedo = value;
				if (!this.maintainUndoRedo) {
					this.undoList.Clear();
					this.redoList.Clear();
					this.mergeBookMark = -1; this.beforeFullCopy = null;
					if (this.UndoRedoListChanged != null) {
						this.UndoRedoListChanged();
					}
				}
			}
		}

		public void ClearUndoRedoLists() {
			if (this.mergeBookMark != -1 || this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"ClearUndoRedo() called but there is a bookmark or full copy open",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			this.undoList.Clear();
			this.redoList.Clear();
			this.mergeBookMark = -1; this.beforeFullCopy = null;
			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		public int UndoListLength {
			get {
				return this.undoList.Count;
			}
		}

		public IUndoRedoItem GetUndoListItem(int ix) {
			return this.undoList[ix];
		}

		public int RedoListLength {
			get {
				return this.redoList.Count;
			}
		}

		public IUndoRedoItem GetRedoListItem(int ix) {
			return this.redoList[ix];
		}

		// bookmark method family
		private int mergeBookMark = -1;
		
		public bool HasMergeBookmark {
			get {
				return this.mergeBookMark != -1;
			}
		}

		public bool HasFullUndoCopy {
			get {
				return this.beforeFullCopy != null;
			}
		}

		// the new item is stored (URRowEditItem object), or merged into the top item
		// if that one belongs to the same row and accepts the merge
		public void AddRowUndoRedo(int rowIX, IRowUndoRedoItem ruri) {
			if (!this.maintainUndoRedo) {
				return;
			}

			// evil condition: panic
			if (this.mergeBookMark != -1) {
				throw new CollectionInvariantException(
					"Adding row-level undo item but there is an unclosed bookmark",
					rowIX,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"Adding row-level undo item but there is a full copy open",
					rowIX,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// abandon redo, rebuild
			this.redoList.Clear();

			bool wantNewItem = true;
			URRowEditItem top = null;
			if (this.undoList.Count == 0) {
				// An empty list has nothing to merge into, so a new item is added.
				wantNewItem = false;
			} else {
				// Merges only into a row item on top of the list for the same row, and only if the
				// new item accepts it. Anything else starts a new URRowEditItem.
				top = this.undoList[this.undoList.Count - 1] as URRowEditItem;
				if (top == null || top.RowNum != rowIX) {
					wantNewItem = false;
				} else {
					wantNewItem = ruri.CanMergeWithPrevious(top.RowUndoRedoItem);
				}
			}

			if (wantNewItem) {
				// merge top with this
				top.RowUndoRedoItem.MergeIntoMe(ruri);
			} else {
				this.undoList.Add(new URRowEditItem(rowIX, ruri));
			}

			this.purgeOldUndoItems();
			if (this.mergeBookMark == -1 && this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		private bool topIsRowUndoRedo() {
			if (this.undoList.Count == 0) {
				return false;
			}

			return this.undoList[this.undoList.Count - 1] is URRowEditItem;
		}

		private bool anyRowUndoRedo() {
			if (this.undoList.Count == 0) {
				return false;
			}

			for (int i = this.undoList.Count - 1; i >= 0; i--) {
				if (this.undoList[i] is URRowEditItem) {
					return true;
				}
			}

			return false;
		}

		private void mergeRowEditsIntoItem(UndoRedoItem uri) {
			if (!(uri is URSetTarget)) {
				throw new CollectionInvariantException(
					"Merging row edits into an undo item that is not URSetTarget",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			URSetTarget urst = uri as URSetTarget;

			int nremove = 0;

			// merge recent row edits into urst
			for (int i = this.undoList.Count - 1; i >= 0; i--) {
				if (this.undoList[i] is URRowEditItem) {
					URRowEditItem uri2 = (this.undoList[i] as URRowEditItem);
					if (!uri2.RowUndoRedoItem.RowStatus) {
						this.undoList.RemoveAt(i);
						urst.AddRowEdit(uri2);
						nremove++;
					}
				}
			}

			if (this.mergeBookMark != -1) {
				// Removing row items that sit below the bookmark shifts the bookmark's position
				// down. Without this, MergeFromBookMark would gather the wrong range.
				this.mergeBookMark -= nremove;
			}
		}

		private void mergeRowStatusChangesIntoItem(UndoRedoItem uri) {
			if (!(uri is URSetStatus)) {
				throw new CollectionInvariantException(
					"Merging row status changes into an undo item that is not URSetStatus",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			URSetStatus urst = uri as URSetStatus;

			// merge recent row status changes into urst
			int nremove = 0;
			// Same walk as in mergeRowEditsIntoItem, but only row items that are status edits
			// (RowStatus true) are taken.
			for (int i = this.undoList.Count - 1; i >= 0; i--) {
				if (this.undoList[i] is URRowEditItem) {
					URRowEditItem uri2 = this.undoList[i] as URRowEditItem;
					if (uri2.RowUndoRedoItem.RowStatus) {
						this.undoList.RemoveAt(i);
						urst.AddRowEdit(uri2);
						nremove++;
					}
				}
			}

			if (this.mergeBookMark != -1) {
				this.mergeBookMark -= nremove;
			}
		}

		// creates a bookmark for MergedURItems to pick it up later
		public void OpenMergeBookMark() {
			if (!this.maintainUndoRedo) {
				return;
			}

			if (this.mergeBookMark != -1) {
				throw new CollectionInvariantException(
					"Starting new merge bookmark but there is an unclosed bookmark",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			if (this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"Starting new merge bookmark but there is a full copy open",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			this.mergeBookMark = this.undoList.Count;
		}

		// replaces the items added since the bookmark with one MergedURItems item
		public void MergeFromBookMark(string displayText) {
			if (!this.maintainUndoRedo) {
				return;
			}

			if (this.mergeBookMark == -1) {
				throw new CollectionInvariantException(
					"Merging from bookmark but no bookmark has been set",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"Merging from bookmark but there is a full copy open",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// Nothing was added since the bookmark was opened, so the bookmark is closed without
			// pushing an empty merged item.
			if (this.mergeBookMark == this.undoList.Count) {
				// nothing happened, the start and end of changes are the same
				this.mergeBookMark = -1;
				return;
			}

			// evil condition: these must have been merged already
			foreach (UndoRedoItem uri in this.undoList) {
				if (uri is URRowEditItem) {
					throw new CollectionInvariantException(
						"Merging from bookmark but there are URRowEdit items in undo list",
						-1,
						this.undoList,
						this.IsFiltered,
						this.IsSorted,
						this.needsUpdateOnView,
						this.getDirtyRows());
				}
			}

			List<UndoRedoItem> l = new List<UndoRedoItem>();
			for (int i = this.mergeBookMark; i != this.undoList.Count; i++) {
				l.Add(this.undoList[i]);
			}
			// Everything from the bookmark to the top is replaced by one MergedURItems, so a
			// single undo reverts the whole group. Example: bookmark 3 and list length 6 move
			// items 3, 4 and 5 into the merged item.
			this.undoList.RemoveRange(this.mergeBookMark, this.undoList.Count - this.mergeBookMark);

			this.undoList.Add(new MergedURItems(displayText, l));
			this.mergeBookMark = -1;
			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		// compact saved copy of the document taken when the full copy was opened
		private byte[] beforeFullCopy;
		private bool splitJoinOccuredInFullCopy;

		// creates a full undo-level copy to undo operations which cannot be easily reverted incrementally
		// must not be nested; runs slowly
		// this is for row split, join, text replace from list-like data (term base for example)
		public void OpenFullCopy() {
			if (!this.maintainUndoRedo) {
				return;
			}

			// evil condition: panic
			if (this.mergeBookMark != -1) {
				throw new CollectionInvariantException(
					"Opening full copy but there is a merge bookmark",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"Opening full copy but there is already a copy open",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.topIsRowUndoRedo()) {
				throw new CollectionInvariantException(
					"Opening full copy but there is URRowEditItem on top",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// Snapshot of the whole document in compact form; undoing restores this byte copy, so
			// every change made while the copy is open is covered by it and addUndoItem adds no
			// separate item. The constructor argument is only an initial buffer size.
			ByteBuffer bb = new ByteBuffer(84987);
			this.data.CompactSave(bb);
			this.beforeFullCopy = bb.GetRawBufferCopy();
			this.splitJoinOccuredInFullCopy = false;
		}

		// drops the oldest undo items while there are more small or big changes than allowed
		private void purgeOldUndoItems() {
			int smallChanges = 0;
			int bigChanges = 0;
			foreach (UndoRedoItem item in this.undoList) {
				if (item.BigChange) {
					bigChanges++;
				} else if (!(item is URRowEditItem)) {
					smallChanges++;
				}
			}
			// Row-level items count toward neither limit, so they are never the reason for
			// purging. The loop still drops whatever item is oldest, and a row-level item dropped
			// this way changes neither count. With SmallChangeLimit 20, a 21st small item
			// removes the oldest item.
			while (smallChanges > this.SmallChangeLimit || bigChanges > this.BigChangeLimit) {
				if (this.undoList[0].BigChange) {
					bigChanges--;
				} else if (!(this.undoList[0] is URRowEditItem)) {
					smallChanges--;
				}
				this.undoList.RemoveAt(0);
			}
		}

		// stores the before and after copies as one undo item
		public void CloseFullCopy(string displayText) {
			if (!this.maintainUndoRedo) {
				return;
			}

			// evil condition: panic
			if (this.mergeBookMark != -1) {
				throw new CollectionInvariantException(
					"Closing full copy but there is a merge bookmark",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.beforeFullCopy == null) {
				throw new CollectionInvariantException(
					"Closing full copy but there is no copy open",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// abandon redo, rebuild
			this.redoList.Clear();

			// The before copy's length is used as the initial size of the after buffer, since the
			// two snapshots are usually close in size.
			ByteBuffer bb = new ByteBuffer(this.beforeFullCopy.Length);
			this.data.CompactSave(bb);
			this.undoList.Add(new URFullCopy(displayText, this.beforeFullCopy, bb, this.splitJoinOccuredInFullCopy));

			this.beforeFullCopy = null;
			this.purgeOldUndoItems();
			if (this.mergeBookMark == -1 && this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		private void addFilterSortUndoItem(URFilterSort item) {
			if (!this.maintainUndoRedo) {
				return;
			}

			// evil condition: panic
			if (this.mergeBookMark != -1 || this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"Adding filter/sort undo item but there is an open bookmark or full copy",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.topIsRowUndoRedo()) {
				throw new CollectionInvariantException(
					"Adding filter/sort undo item but there is URRowEditItem on top",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// abandon redo, rebuild
			this.redoList.Clear();

			this.undoList.Add(item);
			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		private void addUndoItem(UndoRedoItem item) {
			if (!this.maintainUndoRedo) {
				return;
			}

			// evil condition: panic
			if (item.BigChange && this.mergeBookMark != -1) {
				throw new CollectionInvariantException(
					"Adding large undo item but there is an unclosed bookmark",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (item.BigChange && this.topIsRowUndoRedo()) {
				throw new CollectionInvariantException(
					"Adding large undo item but there is URRowEditItem on top",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// the full copy covers this change
			if (this.beforeFullCopy != null) {
				return;
			}

			// abandon redo, rebuild
			this.redoList.Clear();

			// Pending row-level edits are absorbed into the driving item first, so undoing it also
			// reverts the keystroke-level edits made before it.
			if (item is URSetTarget) {
				this.mergeRowEditsIntoItem(item);
			}
			if (item is URSetStatus) {
				this.mergeRowStatusChangesIntoItem(item);
			}

			this.undoList.Add(item);

			// Purging is skipped while a bookmark is open. Removing items from the front would
			// make the bookmark index point at the wrong place.
			if (this.mergeBookMark == -1) {
				this.purgeOldUndoItems();
			}

			if (this.mergeBookMark == -1 && this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		// removes the row-level undo items of the given row
		public void PurgeRowLevelUndo(int row) {
			if (!this.maintainUndoRedo) {
				return;
			}

			// evil condition: panic
			if (this.mergeBookMark != -1) {
				throw new CollectionInvariantException(
					"PurgeRowLevelUndo called but there is an unclosed bookmark",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.beforeFullCopy != null) {
				throw new CollectionInvariantException(
					"PurgeRowLevelUndo called but there is a full copy open",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			bool gotSome = false;
			for (int i = this.undoList.Count - 1; i >= 0; i--) {
				if (this.undoList[i] is URRowEditItem) {
					URRowEditItem uri = (this.undoList[i] as URRowEditItem);
					if (uri.RowNum == row) {
						this.undoList.RemoveAt(i);
						gotSome = true;
					}
				}
			}

			if (gotSome && this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		public bool IsTopUndoRowLevel {
			get {
				// Throws if the undo list is empty. Callers must check UndoListLength first.
				return this.undoList[this.undoList.Count - 1] is URRowEditItem;
			}
		}

		// rowIX: row for undo op
		// rowUndoRedo: the row-level undo item
		// lastRowLevelItem: we just undid the last row-level item
		public void UndoLastRowLevel(out int rowIX, out IRowUndoRedoItem rowUndoRedo, out bool lastRowLevelItem) {
			if (!this.maintainUndoRedo) {
				throw new CollectionInvariantException(
					"UndoLastRowLevel called but no Undo/Redo info maintained",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (!this.IsTopUndoRowLevel) {
				throw new CollectionInvariantException(
					"UndoLastRowLevel called but top item is not row level",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			UndoRedoItem uri = this.undoList[this.undoList.Count - 1];

			URRowEditItem ruri = uri as URRowEditItem;
			rowIX = ruri.RowNum;
			rowUndoRedo = ruri.RowUndoRedoItem;

			this.undoList.RemoveAt(this.undoList.Count - 1);

			// at the bottom or the list or stuff other than our row level of undo stuff
			lastRowLevelItem = (this.undoList.Count == 0) || !this.IsTopUndoRowLevel;

			this.redoList.Add(uri);

			this.segsCacheReady = false;

			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		// all other items but row-level; these force document editor to refresh itself
		// -1 is returned as row for the full copy items
		public void UndoLast(out int rowIX, out InfoProvisionType providersToRun, out int rowCountChange, out object undoTag) {
			if (!this.maintainUndoRedo) {
				throw new CollectionInvariantException(
					"UndoLast called but no Undo/Redo info maintained",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: panic
			if (this.IsTopUndoRowLevel) {
				throw new CollectionInvariantException(
					"UndoLast called but top item is row level",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			UndoRedoItem uri = this.undoList[this.undoList.Count - 1];
			undoTag = 0;

			// Always false here, so the undone item always moves onto the redo list.
			bool nobigChangeSpecialCase = false;

			// The tag returned here is what the caller must pass back to Filter or Sort to rebuild
			// its UI state.
			if (uri is URFilterSort) {		// UndoTag must be what the filter etc. receives as an argument
				URFilterSort uf = uri as URFilterSort;
				int newRow;
				uf.Undo(out newRow, out this.fsi);
				this.needsUpdateOnView = new bool[this.RowCount];
				rowIX = this.GetCurrentIndex(newRow);
				if (uf.FilterOrSortItem == UndoApplicationType.Filter) {
					undoTag = uf.UndoTagBefore;
					this.filterTag = uf.UndoTagBefore;
				} else {
					if (uf.UndoTagBefore == null) {
						undoTag = 42;
					} else {
						undoTag = uf.UndoTagBefore;
					}
					this.sortTag = uf.UndoTagBefore;
				}

				// invalidate everything
				rowCountChange = (1 << 16);

				// just update everything
				for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
					this.needsUpdateOnView[i] = true;
				}
				this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
			} else if (uri is URFullCopy) {
				uri.FullUndo(this.data);
				this.data.fullSaveNeeded = true;
				rowIX = -1;
				// Full undo replaces the collections inside the model, so the cached references
				// must be taken again or they would point at the discarded collections.
				this.source = this.data._source;
				this.target = this.data._target;
				this.stats = this.data._translationStatusCollection;
				if ((uri as URFullCopy).RowCountChanged) {
					this.needsUpdateOnView = new bool[this.RowCount];
					rowCountChange = (1 << 16);	// ENTIRELY ARBITRARY: just to force grid update
				} else {
					rowCountChange = 0;
				}
				for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
					this.needsUpdateOnView[i] = true;
				}
				this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
			} else if (uri is OneRowItem || uri is MergedURItems) {
				int tmp = uri.Undo(this.source, this.target, this.stats, this.needsUpdateOnView, ref this.rowsInNeedOfUpdate);
				rowIX = tmp;
				rowCountChange = 0;
			} else {
				throw new CollectionInvariantException(
					"Forgotten undo/redo type",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			this.undoList.RemoveAt(this.undoList.Count - 1);
			if (!nobigChangeSpecialCase) {
				// move it onto the redo list
				this.redoList.Add(uri);
			} else  {
				this.redoList.Clear();
			}

			this.segsCacheReady = false;
			// This also invalidates the model-level count cache.
			this.data.segsCacheReady = false;

			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
			providersToRun = uri.ProvidersToRun;
		}

		public bool IsTopRedoRowLevel {
			get {
				return this.redoList[this.redoList.Count - 1] is URRowEditItem;
			}
		}


		// same as undo, counted from the back of redoList of course
		// put it back on undoList
		public void RedoLastRowLevel(out int rowIX, out IRowUndoRedoItem rowUndoRedo, out bool isFirstRowLevelItem) {
			if (!this.maintainUndoRedo) {
				throw new CollectionInvariantException(
					"RedoLastRowLevel called but no Undo/Redo info maintained",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}
			// evil condition: panic
			if (!this.IsTopRedoRowLevel) {
				throw new CollectionInvariantException(
					"RedoLastRowLevel called but top item is not row level",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			UndoRedoItem uri = this.redoList[this.redoList.Count - 1];

			URRowEditItem ruri = uri as URRowEditItem;
			rowIX = ruri.RowNum;
			rowUndoRedo = ruri.RowUndoRedoItem;

			// first row-state item to be redone just before the whole edit
			if (this.undoList.Count == 0) {
				isFirstRowLevelItem = true;
			} else if (this.undoList[this.undoList.Count - 1] is URRowEditItem) {
				isFirstRowLevelItem = false;
			} else {
				isFirstRowLevelItem = true;
			}

			this.redoList.RemoveAt(this.redoList.Count - 1);
			this.undoList.Add(uri);

			this.segsCacheReady = false;

			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}
		}

		// redo last _driving_ item
		// same as undo
		public void RedoLast(out int rowIX, out InfoProvisionType providersToRun, out int rowCountChange, out object undoTag) {
			if (!this.maintainUndoRedo) {
				throw new CollectionInvariantException(
					"UndoLast called but no Undo/Redo info maintained",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			UndoRedoItem uri = this.redoList[this.redoList.Count - 1];
			undoTag = 0;
			if (uri is URFilterSort) {		// UndoTag must be what the filter etc. receives as an argument
				URFilterSort uf = uri as URFilterSort;
				int newRow;
				uf.Redo(out newRow, out this.fsi);
				this.needsUpdateOnView = new bool[this.RowCount];
				rowIX = this.GetCurrentIndex(newRow);
				if (uf.FilterOrSortItem == UndoApplicationType.Filter) {
					undoTag = uf.UndoTagAfter;
					this.filterTag = uf.UndoTagAfter;
				} else {
					if (uf.UndoTagAfter == null) {
						undoTag = 42;
					} else {
						undoTag = uf.UndoTagAfter;
					}
					this.sortTag = uf.UndoTagAfter;
				}

				rowCountChange = (1 << 16);	// ENTIRELY ARBITRARY: just to force grid update

				// just update everything
				for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
					this.needsUpdateOnView[i] = true;
				}
				this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
			} else if (uri is URFullCopy) {
				uri.FullRedo(this.data);
				this.data.fullSaveNeeded = true;
				rowIX = -1;
				this.source = this.data._source;
				this.target = this.data._target;
				if ((uri as URFullCopy).RowCountChanged) {
					this.needsUpdateOnView = new bool[this.RowCount];
					rowCountChange = (1 << 16);	// ENTIRELY ARBITRARY: just to force grid update
				} else {
					rowCountChange = 0;
				}
				for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
					this.needsUpdateOnView[i] = true;
				}
				this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
				// The stats reference is refreshed after the update flags, but before anything
				// here reads it.
				this.stats = this.data._translationStatusCollection;
			} else if (uri is OneRowItem || uri is MergedURItems) {
				int tmp = uri.Redo(this.source, this.target, this.stats, this.needsUpdateOnView, ref this.rowsInNeedOfUpdate);
				rowIX = tmp;
				rowCountChange = 0;
			} else {
				throw new CollectionInvariantException(
					"Forgotten undo/redo type",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// move it to the undo list
			this.redoList.RemoveAt(this.redoList.Count - 1);
			this.undoList.Add(uri);

			this.segsCacheReady = false;
			this.data.segsCacheReady = false;

			if (this.UndoRedoListChanged != null) {
				this.UndoRedoListChanged();
			}

			providersToRun = uri.ProvidersToRun;
		}



		/* editing and keeping track of changes */

		public int FirstDirtyRow {
			get {
				return this.firstDirtyRow;
			}
		}

		public int LastDirtyRow {
			get {
				return this.lastDirtyRow;
			}
		}

		public void ClearDirtyBounds() {
			this.firstDirtyRow = this.lastDirtyRow = -1;
		}

		public bool RowNeedsUpdate(int row) {
			return this.needsUpdateOnView[row];
		}

		public void ClearUpdateFlag(int row) {
            if (this.needsUpdateOnView[row]) {
                this.needsUpdateOnView[row] = false;
                this.rowsInNeedOfUpdate--;
            }
        }

		public void ClearAllUpdateFlags() {
			if (this.rowsInNeedOfUpdate == 0) {
				return;
			}
			for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
				this.needsUpdateOnView[i] = false;
			}
            this.rowsInNeedOfUpdate = 0;
		}

		public void SetAllUpdateFlags() {
			for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
				this.needsUpdateOnView[i] = true;
			}
			this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
		}

		public RepetitionInfo TheRepetitionInfo(int row) {
			return this.stats[rx(row)].RepetitionInfo;
		}
		public void SetRepetitionInfo(int row, RepetitionInfo val) {
			this.stats[rx(row)].RepetitionInfo = val;
		}

		// inject the updated highlight info for source segments
		// only if the segments match; silently do not do otherwise
		public void AddHilites(int row, Segment segHi) {
			// ignore stuff for other segments
			// (the UI sometimes outpaces the state machine)
			if (source[rx(row)].Id != segHi.Id) {
				// NOP
				return;
			}

			// special case: empty highlights
			// don't drop the old ones, hand them back instead
			if (segHi.HighLights == null ||
				segHi.HighLights.Length == 0) {
				if (source[rx(row)].HighLights != null &&
					source[rx(row)].HighLights.Length != 0) {
					segHi.HighLights = source[rx(row)].HighLights;
				}
				return;
			}

			// merge incoming highlights with the stored ones
			List<HighLight> merged = new List<HighLight>((source[rx(row)].HighLights == null) ? new HighLight[0] : source[rx(row)].HighLights);
			bool matchedH;
			foreach (HighLight h in segHi.HighLights) {
				matchedH = false;
				foreach (HighLight h2 in merged) {
					if (h2.Start == h.Start && h2.Length == h.Length &&
						h2.creator.GetCreatorObject().GetType().Name == h.creator.GetCreatorObject().GetType().Name) {
						matchedH = true;
						break;
					}
				}
				if (!matchedH) {
					merged.Add(h);
				}
			}

			if (merged.Count != 0) {
				// update both
				source[rx(row)].HighLights = merged.ToArray();
				segHi.HighLights = merged.ToArray();
			}
		}

		// clears all highlighting
		public void ClearHilites(int row) {
			source[rx(row)].HighLights = null;
		}

		public void ClearSpellingErrors(int row) {
			target[rx(row)].SpellingErrors = null;
		}

		public bool SetSpellingErrors(int origRowIX, Segment trgFromUI) {
			// if the target still matches the one from the UI, take over its spelling errors
			int h1 = target[origRowIX].GetHashCode(true, true);
			int h2 = trgFromUI.GetHashCode(true, true);
			// still current stuff, update
			if (h1 == h2) {
				target[origRowIX].SpellingErrors = trgFromUI.SpellingErrors;
				return true;
			}
			target[origRowIX].SpellingErrors = null;
			return false;
		}

		public SpellingErrorInText[] GetSpellingErrors(int row) {
			return target[rx(row)].SpellingErrors;
		}

		private bool canSplitSegment(int row, bool xcp) {
			// evil condition: not implemented
			if (this.IsFilteredSorted) {
				throw new CollectionInvariantException(
					"Attempting to split segment in a filtered/sorted accessor",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// invalid index must have been catched or we are crashing
			if (row >= this.source.Count || row < 0) {
				throw new ArgumentException("Invalid split index: row=" + row);
			}

			if (this.data.NoSplitJoin) {
				if (xcp) {
					throw new CollectionInvariantException(
					"Attempting to split segment but document does not allow splits and joins",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
				}
				return false;
			}

			// A segment carrying a no-split/join reason on either side blocks the split.
			if (this.source[row].NoSplitJoinMQ || this.target[row].NoSplitJoinMQ) {
				if (xcp) {
					throw new CollectionInvariantException(
					"Attempting to split but at segment does not allow splits and joins",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
				}
				return false;
			}

			if (this.stats[row].IsReadonly() || this.stats[row].Locked) {
				if (xcp) {
					throw new CollectionInvariantException(
					"Attempting to split but at segment is read-only or locked",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
				}
				return false;
			}

			return true;
		}

		// return information on whther a row is splittable
		public bool CanSplitSegment(int row) {
			return this.canSplitSegment(row, false);
		}

		private Segment cloneForUndo(int rowIX, bool fromTarget) {
			Segment s;

			SegmentCollection sc = fromTarget ? this.target : this.source;

			s = sc[rowIX].Clone();
			s.BuildWords();
			s.EnterForcedEnd = sc[rowIX].EnterForcedEnd;
			s.SetNoSplitJoinCounterFrom(sc[rowIX]);
			s.StartingWS = sc[rowIX].StartingWS;
			s.EndingWS = sc[rowIX].EndingWS;
			s.Id = sc[rowIX].Id;
			s.sequenceNumber = sc[rowIX].sequenceNumber;
			s.outOfOrderLabels = sc[rowIX].outOfOrderLabels;

			return s;
		}

		// no split on filtered view is allowed
		public void SplitSegment(int row, int textPos, int tagIdx, bool allowDirtyViewOrData) {
			// evil condition: not implemented
			if (this.IsFilteredSorted) {
				throw new CollectionInvariantException(
					"Attempting to split segments in a filtered/sorted accessor",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: not implemented
			if (!this.checkAllClean() && !allowDirtyViewOrData) {
				throw new CollectionInvariantException(
					"Attempting to split segments but data is dirty",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}
			if (this.rowsInNeedOfUpdate != 0 && !allowDirtyViewOrData) {
				throw new CollectionInvariantException(
					"Attempting to split segments but view is not up-to-date",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// nobody calls this without starting a full copy
			if (this.maintainUndoRedo && this.beforeFullCopy == null) {
				throw new CollectionInvariantException(
					"Attempting to split segments but there is no open full copy",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// invalid index must have been catched or we are crashing
			if (row >= this.source.Count || row < 0) {
				throw new ArgumentException("Invalid split index: row=" + row);
			}

			this.canSplitSegment(row, true);

			Segment dstaY, dstAY, dstaZ, dstAZ;

			dstaY = this.source[row].Clone();
			dstAY = this.target[row].Clone();
			// The old source hash is kept so the repetition index can swap it for the two new
			// hashes afterwards.
			int orighash = this.source[row].Hash;
			// prepare data for undo operation
			dstaZ = this.cloneForUndo(row, false);
			dstAZ = this.cloneForUndo(row, true);
			TranslationSegmentStatus dstStatus = this.stats[row].Clone();

			
			// The split happens on a clone here to produce the two halves with fresh Ids and
			// hashes. The collection split below is what updates the holders in other rows.
			Segment newSegmentParty = dstaY.Split(textPos, tagIdx);
			dstaY.BuildWords();
			newSegmentParty.BuildWords();
			// The forced end goes with the second half, because it ends where the original segment
			// ended.
			dstaY.EnterForcedEnd = false;
			newSegmentParty.EnterForcedEnd = this.source[row].EnterForcedEnd;
			// clone noSplitJoinCounter
			dstaY.SetNoSplitJoinCounterFrom(this.source[row]);
			newSegmentParty.SetNoSplitJoinCounterFrom(this.source[row]);
			// new and fresh IDs
			dstaY.Id = Guid.NewGuid();
			newSegmentParty.Id = Guid.NewGuid();
			dstaY.Hash = dstaY.GetHashCode(true, true);
			newSegmentParty.Hash = newSegmentParty.GetHashCode(true, true);
			dstaY.sequenceNumber = this.source[row].sequenceNumber;
			dstaY.outOfOrderLabels = this.source[row].outOfOrderLabels;
			newSegmentParty.sequenceNumber = this.source[row].sequenceNumber;
			newSegmentParty.outOfOrderLabels = this.source[row].outOfOrderLabels;
			dstaY.NormalizeCharFormats();
			newSegmentParty.NormalizeCharFormats();
			this.data.FixFilteredPropertyForIAtts(dstaY);
			this.data.FixFilteredPropertyForIAtts(newSegmentParty);

			// mark the model as being changed and the caches as invalid
			this.data.isDataCorrupt = true;
			this.data.segsCacheReady = false;
			this.segsCacheReady = false;
            

			List<int> dummyOutInts = new List<int>();
			this.source.SplitSegment(row, textPos, tagIdx, false, dummyOutInts);


			// correct statuses
			this.target.Insert(row + 1, new Segment());
			TranslationSegmentStatus dstStatusClone = dstStatus.Clone();
			this.stats.Insert(row, dstStatusClone);

			this.source[row] = dstaY;
			this.source[row + 1] = newSegmentParty;
			this.stats[row + 1] = dstStatus.Clone();
			this.setTarget(row, dstAY, true);		// this calls the Fix..ForIAtts thing
			SegmentCollection.FixTextHoldersInSplitJoinRow(this.source[row], 1, dstaY.Tags.Count);
			List<int> dummyOutInts2 = new List<int>();
			this.target.FixTextHolders(row + 1, 1, 0, dummyOutInts2);
			for (int i = 0; i != dummyOutInts.Count; i++) {
				// Text holder fixes may only touch rows before the split; anything later would
				// have its index shifted.
				if (dummyOutInts[i] > row) {
					throw new InvalidProgramException("SegmentCollection.MergeSegments adjusted row after the split index");
				}
				this.change(dummyOutInts[i], true);
			}
			for (int i = 0; i != dummyOutInts2.Count; i++) {
				if (dummyOutInts2[i] > row) {
					throw new InvalidProgramException("SegmentCollection.MergeSegments adjusted row after the split index");
				}
				this.change(dummyOutInts2[i], true);
			}
			// The first half's target takes the following-object flag of its source's last part.
			this.target[row].SegmentParts[this.target[row].SegmentParts.Length - 1].HasFollowingObject
				= this.source[row].SegmentParts[this.source[row].SegmentParts.Length - 1].HasFollowingObject;
			this.setTarget(row + 1, Segment.CreateSegmentWithText(""), true);


			this.target[row].Id = dstaY.Id;
			this.target[row + 1].Id = newSegmentParty.Id;
			// Both halves are reset to Edited with no match, no repetition and empty errors and
			// warnings, since old match data does not fit either half.
			this.stats[row].MatchRate
				= this.stats[row + 1].MatchRate
				= 0;
			this.stats[row].TranslationState
				= this.stats[row + 1].TranslationState
				= TranslationState.Edited;
			this.stats[row].Repetition
				= this.stats[row + 1].Repetition
				= false;
			this.stats[row].Errors = new SegmentInfoCollection();
			this.stats[row].Warnings = new SegmentInfoCollection();
			this.stats[row + 1].Errors = new SegmentInfoCollection();
			this.stats[row + 1].Warnings = new SegmentInfoCollection();

			// Recorded so the full copy undo item knows the row count changed and forces a grid
			// rebuild.
			this.splitJoinOccuredInFullCopy = true;

			this.data.repetitionInsideDoc.CorrectAfterSplit(orighash, dstaY.Hash, newSegmentParty.Hash, row);


			// all cleanup after split
			// clear cached stuff, model-wide and view-level
			this.data.segsCacheReady = false;
			this.data.isDataCorrupt = false;
			// The row count changed, so the update flags are reallocated for all rows and every
			// row is redrawn.
			this.needsUpdateOnView = new bool[this.source.Count];
			for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
				this.needsUpdateOnView[i] = true;
			}
			this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
			for (int row2 = row; row2 != row + 2; row2++) {
				this.change(row2, true);
			}
		}

		private bool canJoinSegments(int start, int len, bool xcp) {
			// evil condition: not implemented
			if (this.IsFilteredSorted) {
				throw new CollectionInvariantException(
					"Attempting to join segments in a filtered/sorted accessor",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// invalid index must have been catched or we are crashing
			if (start >= this.source.Count-1 || start < 0 || len < 2 || start + len > this.source.Count) {
				throw new ArgumentException("Invalid join range: start=" + start + " len=" + len);
			}

			if (this.data.NoSplitJoin) {
				if (xcp) {
					throw new CollectionInvariantException(
						"Attempting to join segments but document does not allow splits and joins",
						-1,
						this.undoList,
						this.IsFiltered,
						this.IsSorted,
						this.needsUpdateOnView,
						this.getDirtyRows());
				}
				return false;
			}

			for (int i = start; i != start + len; i++) {
				if (this.source[i].NoSplitJoinMQ || this.target[i].NoSplitJoinMQ) {
					if (xcp) {
						throw new CollectionInvariantException(
							"Attempting to join but at least one segment does not allow splits and joins",
							-1,
							this.undoList,
							this.IsFiltered,
							this.IsSorted,
							this.needsUpdateOnView,
							this.getDirtyRows());
					}
					return false;
				}

				if (this.stats[i].IsReadonly() || this.stats[i].Locked) {
					if (xcp) {
						throw new CollectionInvariantException(
							"Attempting to join but at least one segment is read-only or locked",
							-1,
							this.undoList,
							this.IsFiltered,
							this.IsSorted,
							this.needsUpdateOnView,
							this.getDirtyRows());
					}
					return false;
				}
			}

			return true;
		}

		public bool CanJoinSegments(int start, int len) {
			return this.canJoinSegments(start, len, false);
		}

		public void JoinSegments(int start, int len, bool allowDirtyViewOrData) {
			// evil condition: not implemented
			if (this.IsFilteredSorted) {
				throw new CollectionInvariantException(
					"Attempting to join segments in a filtered/sorted accessor",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// evil condition: not implemented
			if (!this.checkAllClean() && !allowDirtyViewOrData) {
				throw new CollectionInvariantException(
					"Attempting to join segments but data is dirty",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}
			if (this.rowsInNeedOfUpdate != 0 && !allowDirtyViewOrData) {
				throw new CollectionInvariantException(
					"Attempting to join segments but view is not up-to-date",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// nobody calls this without starting a full copy
			if (this.maintainUndoRedo && this.beforeFullCopy == null) {
				throw new CollectionInvariantException(
					"Attempting to join segments but there is no open full copy",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// invalid index must have been catched or we are crashing
			if (start >= this.source.Count || start < 0 || len < 2 || start + len > this.source.Count) {
				throw new ArgumentException("Invalid join range: start=" + start + " len=" + len);
			}

			this.canJoinSegments(start, len, true);

			{
				Segment dstaY, dstAY;

				dstaY = this.source[start].Clone();
				dstAY = this.target[start].Clone();

				int[] orighashes = new int[len];

				// prepare data for undo operation
				Segment[] srcUndo = new Segment[len];
				Segment[] trgUndo = new Segment[len];
				TranslationSegmentStatus[] statUndo = new TranslationSegmentStatus[len];

				for (int i = 0; i != len; i++) {
					srcUndo[i] = this.cloneForUndo(start + i, false);
					trgUndo[i] = this.cloneForUndo(start + i, true);
					statUndo[i] = this.stats[start + i].Clone();
				}


				// split points not shared by both segments -- needed for repetitions
				dstaY.SplitPosList = dstAY.SplitPosList = null;

				// append the following segments
				int i2;
				for (int i1 = start + 1; i1 != start + len; i1++) {
					i2 = dstaY.Tags.Count;
					dstaY.AddSegment(this.source[i1].Clone(), true);
					// Each appended segment's text holders are renumbered from the tag count
					// before the append. Example: with 3 tags already present, the next segment's
					// tags start at 3.
					SegmentCollection.FixTextHoldersInSplitJoinRow(dstaY, -1, i2);

					int k = dstAY.Tags.Count;
					dstAY.AddSegment(this.target[i1].Clone(), true);
					SegmentCollection.FixTextHoldersInSplitJoinRow(dstAY, -1, k);
				}

				// Hashes are read after the clones but before the merge, while the original rows
				// are still in place.
				for (int i = 0; i != len; i++) {
					orighashes[i] = this.source[start + i].Hash;
				}
                
				dstaY.BuildWords();
				dstaY.EnterForcedEnd = this.source[start].EnterForcedEnd;
				dstaY.StartingWS = this.source[start].StartingWS;
				// Leading whitespace comes from the first row and trailing whitespace from the
				// last.
				dstaY.EndingWS = this.source[start + len - 1].EndingWS;
				// new ID
				dstaY.Id = Guid.NewGuid();
				dstaY.Hash = dstaY.GetHashCode(true, true);
				dstaY.sequenceNumber = this.source[start].sequenceNumber;
				dstaY.outOfOrderLabels = this.source[start].outOfOrderLabels;
				dstaY.NormalizeCharFormats();
				this.data.FixFilteredPropertyForIAtts(dstaY);

				this.data.isDataCorrupt = true;
				this.segsCacheReady = false;

				List<int> dummyOutInts = new List<int>();
				List<int> dummyOutInts2 = new List<int>();
				this.source.MergeSegments(start, len, dummyOutInts);
				this.target.MergeSegments(start, len, dummyOutInts2);

				// remove the statuses of the merged rows
				for (int i = 0; i != len-1; i++) {
					this.stats.RemoveAt(start + 1);
				}

				for (int i = 0; i != dummyOutInts.Count; i++) {
					if (dummyOutInts[i] >= start) {
						throw new InvalidProgramException("SegmentCollection.MergeSegments adjusted row after join's start index");
					}
					this.change(dummyOutInts[i], true);
				}
				for (int i = 0; i != dummyOutInts2.Count; i++) {
					if (dummyOutInts2[i] >= start) {
						throw new InvalidProgramException("SegmentCollection.MergeSegments adjusted row after join's start index");
					}
					this.change(dummyOutInts2[i], true);
				}
				this.source[start] = dstaY;
				this.setTarget(start, dstAY, true);
				this.target[start].Id = this.source[start].Id;
				this.stats[start].MatchRate = 0;
				this.stats[start].TranslationState = TranslationState.Edited;
				this.stats[start].Repetition = false;
				this.stats[start].Errors = new SegmentInfoCollection();
				this.stats[start].Warnings = new SegmentInfoCollection();

				this.splitJoinOccuredInFullCopy = true;

				this.data.repetitionInsideDoc.CorrectAfterJoin(orighashes, dstaY.Hash, start);


				// all cleanup after join
				// clear cached stuff, model-wide and view-level
				this.data.segsCacheReady = false;
				this.data.isDataCorrupt = false;
				this.needsUpdateOnView = new bool[this.source.Count];
				for (int i = 0; i != this.needsUpdateOnView.Length; i++) {
					this.needsUpdateOnView[i] = true;
				}
				this.rowsInNeedOfUpdate = this.needsUpdateOnView.Length;
				// Marks rows from start through start+len-2, stopping early if the shrunken
				// document ends first.
				for (int row = start; row != start + len - 1; row++) {
					if (row >= this.RowCount) {
						break;
					}
					this.change(row, true);
				}
			}
		}

		// the given range is removed and the new rows are inserted in its place
		// repetition state and hash are corrected for old segments
		public void ReplaceRowRange(int replaceFrom, int replaceLength,
			IList<Segment> newSource, IList<Segment> newTarget, IList<TranslationSegmentStatus> newStatus) {
			// validate indexes first
			if (replaceFrom < 0 || replaceLength < 0 || replaceFrom + replaceLength > this.data.FullRowCount) {
				throw new ArgumentOutOfRangeException("replaceFrom or replaceLength");
			}

			// normal arguments
			if (newSource.Count != newTarget.Count || newTarget.Count != newStatus.Count) {
				throw new ArithmeticException("new segment counts not equal");
			}

			// evil condition: not implemented
			if (this.IsFilteredSorted) {
				throw new CollectionInvariantException(
					"Attempting to ReplaceRowRange segments in a filtered/sorted accessor",
					-1,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			int[] oldRowSourceHashes = new int[replaceLength];
			for (int i = 0; i != replaceLength; i++) {
				oldRowSourceHashes[i] = this.source[replaceFrom + i].Hash;
			}

			
			// words, source hash and formatting of the new sources
			for (int i = 0; i != newStatus.Count; i++) {
				newSource[i].BuildWords();
				newSource[i].Hash = newSource[i].GetHashCode(true, true);
				newSource[i].NormalizeCharFormats();
				this.data.FixFilteredPropertyForIAtts(newSource[i]);
			}

			this.data.isDataCorrupt = true;
			this.segsCacheReady = false;
                       

			// remove and reinsert, adjust repetition structure accordingly

			for (int i = 0; i != replaceLength; i++) {
				this.source.RemoveAt(replaceFrom);
				this.target.RemoveAt(replaceFrom);
				this.stats.RemoveAt(replaceFrom);
			}

			// Rows are inserted from the bottom at the same index, so they end up in the original
			// order.
			for (int i = newSource.Count - 1; i >= 0; i--) {			// from bottom
				this.source.Insert(replaceFrom, newSource[i]);
				this.target.Insert(replaceFrom, new Segment());
				// Target and status are set through the helpers for their normalisation. No
				// separate undo item is recorded here.
				this.setTarget(replaceFrom, newTarget[i], true);		// no separate undo item
				this.stats.Insert(replaceFrom, new TranslationSegmentStatus());
				this.setStatus(replaceFrom, newStatus[i], false);
			}

			int[] newRowSourceHashes = new int[newSource.Count];
			for (int i = 0; i != newStatus.Count; i++) {
				newRowSourceHashes[i] = this.source[replaceFrom + i].Hash;
			}

			this.data.repetitionInsideDoc.CorrectAfterRegionReplace(oldRowSourceHashes, newRowSourceHashes, replaceFrom);

			List<int> dummyOutInts = new List<int>();
			// Shifts the text holders after the replaced range by the net change in row count.
			// Example: replacing 2 rows with 5 gives a shift of +3.
			if (replaceFrom + replaceLength - 1 < this.RowCount) {
				this.source.FixTextHolders(replaceFrom + replaceLength - 1, newSource.Count - replaceLength, 0, dummyOutInts);
				this.target.FixTextHolders(replaceFrom + replaceLength - 1, newSource.Count - replaceLength, 0, dummyOutInts);
			}


			// all cleanup after replace
			// clear cached stuff, model-wide and view-level
			this.data.segsCacheReady = false;
			this.data.isDataCorrupt = false;
			this.needsUpdateOnView = new bool[this.source.Count];
			// The reallocated flags start cleared. Only the new rows are marked by change() below.
			this.rowsInNeedOfUpdate = 0;
			for (int i = replaceFrom; i < replaceFrom + newSource.Count; i++) {
				this.change(i, true);
			}
		}

		// row getters dup the objects so that no side effects are possible from outside
		public TranslationRowData GetRow(int idx) {
			return new TranslationRowData { SourceSegment = this.GetSource(idx), TargetSegment = this.GetTarget(idx), Status = this.GetStatus(idx) };
		}

		// return row source
		public Segment GetSource(int idx) {
			Segment dup = this.source[rx(idx)].Clone();
			dup.HighLights = this.source[rx(idx)].HighLights;
			return dup;
		}

		/// <summary>
		/// Do not use this overload. Reference material only.
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public Segment _GetSourceDirectly(int idx) {
			return this.source[rx(idx)];
		}

		public Segment GetPrecedingSource(int idx) {
			// segment with context: no preceding segment
			if (this.source[rx(idx)].Context != null) {
				return null;
            }
			// in view, return orig. pointer; otherwise
			//  we have to compute it from neighbouring segments
			if (this.data.IsView) {
				return this.source[rx(idx)].PreviousSegment;
            }
			if (rx(idx) == 0) {
                return null;
            }
			return this.source[rx(idx) -1].Clone();
		}

		public Segment GetFollowingSource(int idx) {
			// segment with context: no following segment
			if (this.source[rx(idx)].Context != null) {
				return null;
            }
			// in view, return orig. pointer; otherwise
			//  we have to compute it from neighbouring segments
			if (this.data.IsView) {
				return this.source[rx(idx)].NextSegment;
            }
			if (rx(idx) == this.source.Count - 1) {
                return null;
            }
			return this.source[rx(idx) + 1].Clone();
		}

		/// <summary>
		/// gets the row's source, in string format, pretty much as the user sees it.
		/// INLINE TAGS ARE NOT RETURNED.
		/// </summary>
		public string GetSourceText(int idx) {
			return this.source[rx(idx)].Text;
		}

		public bool GetSourceHasITags(int idx) {
			for (int t = 0; t < this.source[rx(idx)].Tags.Count; t++) {
				if (this.source[rx(idx)].Tags[t] is ITag) {
					return true;
				}
			}
			return false;
		}

		public Segment GetTarget(int idx) {
			return this.target[rx(idx)].Clone();
		}

		public string GetTargetText(int idx) {
			return this.target[rx(idx)].Text;
		}

		public int GetTargetTagCount(int idx) {
			return this.target[rx(idx)].Tags.Count;
		}


		private void setTarget(int row, Segment s, bool suppressUndo) {
			Segment UndoValue = this.target[rx(row)];

			// NOTE: clone SOLELY to set StartingWS, EndingWS and ids (and EnterForcedEnd)
			this.target[rx(row)] = s.Clone();

			this.target[rx(row)].BuildWords();
			// if config based data says no formatting is supported,
			//  clear formatting
			if (this.data.commonConfiguration != null && !this.data.commonConfiguration.SupportsBasicFormating) {
				this.target[rx(row)].CharFormats = new CharFormat[0];
			} else {
				this.target[rx(row)].NormalizeCharFormats();
			}

			// clone EnterForcedEnd
			this.target[rx(row)].EnterForcedEnd = this.source[rx(row)].EnterForcedEnd;
			// clone noSplitJoinCounter
			this.target[rx(row)].SetNoSplitJoinCounterFrom(this.source[rx(row)]);
			// clone StartingWS and EndingWS
			this.target[rx(row)].StartingWS = this.source[rx(row)].StartingWS;
			this.target[rx(row)].EndingWS = this.source[rx(row)].EndingWS;
			// clone IDs
			this.target[rx(row)].Id = this.source[rx(row)].Id;
			this.target[rx(row)].sequenceNumber = this.source[rx(row)].sequenceNumber;
			this.target[rx(row)].outOfOrderLabels = this.source[rx(row)].outOfOrderLabels;

			this.data.FixFilteredPropertyForIAtts(this.target[rx(row)]);

			// Aligns the target's segment parts with the source's after every target write.
			SegPartMatcher.MatchSegPartsSourceToTarget(this.source[rx(row)], this.target[rx(row)]);



			if (!suppressUndo) {
				this.addUndoItem(new URSetTarget(row, rx(row), UndoValue, this.target[rx(row)]));
			}

			// do nothing with the UI at this point
		}

		// can send a void segment to indicate empty target
		public void SetTarget(int row, Segment s) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
            this.SetTargetEvenIfLocked(row,s);
		}

		public void SetTargetEvenIfLocked(int row, Segment s) {
            this.setTarget(row, s, false);
			this.change(row, true);
		}

		public void SetTargetFromView(int row, Segment s) {
			// The view may write back only rows it has already redrawn. Otherwise it could
			// overwrite newer model data with stale display data.
			if (this.needsUpdateOnView[row]) {
				throw new CollectionInvariantException(
					"View sets target but view is not up-to-date",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// no target sets in this cases; an event handler may still try 
			//  setting the target of a protected segment
			if (this.stats[rx(row)].Locked || !this.IsTargetEditable(row)) {
				return;
			}

			// nothing to do if the target did not change and there are no row-level edits
			if (Segment.EqualWithOptions(this.target[rx(row)], s, true, true, true, true) &&
                !this.anyRowUndoRedo()) {
				return;
			}

            this.setTarget(row, s, false);
            this.dirty(row);
            this.contentDirty(row);
		}

		public void SetSource(int row, Segment s) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
            this.setSource(row, s, false);
            this.change(row, true);
		}

		/// <summary>
		/// Called by document synchronization. Do not use directly.
		/// </summary>
		public void SetSourceForDocumentSync(int row, Segment s) {
            this.setSource(row, s, false);
            this.change(row, true);
        }

        /// <summary>
        /// sets the source at a given position, and optionally stores the model's original source.
        /// </summary>
        /// <param name="row">the row to be set</param>
        /// <param name="s">the new segment</param>
        /// <param name="setSegmentOriginal">if true, copy origianl from the model data</param>
        private void setSource(int row, Segment s, bool setSegmentOriginal) {
            Segment dup = this.source[rx(row)].Clone();
            dup.resetText(s.Text);
            dup.RightToLeftRuns = s.RightToLeftRuns;
            dup.RTLIndication = s.RTLIndication;
			// if config based data says no formatting is supported,
			//  clear formatting
			if (this.data.commonConfiguration != null && !this.data.commonConfiguration.SupportsBasicFormating) {
				dup.CharFormats = new CharFormat[0];
			} else {
				dup.CharFormats = s.CharFormats;
			}
			// Note that this writes into the caller's segment: its last part takes the old
			// source's following-object flag.
			s.SegmentParts[s.SegmentParts.Length - 1].HasFollowingObject =
				dup.SegmentParts[dup.SegmentParts.Length - 1].HasFollowingObject;

            // collect the placeholder inline tags of the old source that are missing from the new one
            List<Tag> lefts = new List<Tag>();
            // When the new source has fewer parts, empty parts are added at position 0, so the old
            // part IDs below can still be copied by index.
            int nPartsToRemove = this.source[rx(row)].SegmentParts.Length - s.SegmentParts.Length;
            foreach (Tag ta in this.source[rx(row)].Tags) {
                if (ta is ITag) {
                    // Placeholder inline tags missing from the new text are carried over at
                    // position 0, so they are not lost.
                    if ((ta as ITag).PlaceHolder) {
                        bool found = false;
                        foreach (Tag ta2 in s.Tags) {
                            if (ta2 is ITag && (ta2 as ITag).Equals((ta as ITag), true)) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            lefts.Add((ta as ITag).Clone() as Tag);
                        }
                    }
                }
            }

            dup.Tags = new List<Tag>();

            // insert the segment parts that the new source lacks
            for (int i = 0; i < nPartsToRemove; i++) {
                SegmentPart sp = new SegmentPart();
                sp.HasFollowingObject = true;
                sp.pos = 0;
                dup.AddTag(sp);
            }

            foreach (Tag ta in lefts) {
                ta.pos = 0;
                dup.AddTag(ta);
            }

            foreach (Tag ta in s.Tags) {
                dup.AddTag(ta);
            }

            // keep the part IDs of the old source
            for (int i = 0; i != this.source[rx(row)].SegmentParts.Length; i++) {
                dup.SegmentParts[i].PartID = this.source[rx(row)].SegmentParts[i].PartID;
            }

            dup.BuildWords();

            // don't overwrite an already stored original
            if (setSegmentOriginal) {
                // The first source edit keeps the untouched segment as the original. Later edits
                // keep that first original, so RevertSource always returns to it.
                if (this.source[rx(row)].original == null) {
                    dup.original = this.source[rx(row)];
                } else {
                    dup.original = this.source[rx(row)].original;
                }
            }
            this.addUndoItem(new URSetSource(row, rx(row), this.source[rx(row)], dup));
            this.source[rx(row)] = dup;
            this.dirty(row);
            this.contentDirty(row);
            if (!this.needsUpdateOnView[row]) {
                this.needsUpdateOnView[row] = true;
                this.rowsInNeedOfUpdate++;
            }
        }

		public void SetSourceFromView(int row, Segment s) {
            if (this.needsUpdateOnView[row]) {
                throw new CollectionInvariantException(
                    "View sets source but view is not up-to-date",
                    row,
                    this.undoList,
                    this.IsFiltered,
					this.IsSorted,
                    this.needsUpdateOnView,
                    this.getDirtyRows());
            }
            // the row must be edited so that the source is edited
            if (this.stats[rx(row)].TranslationState != TranslationState.Edited) {
                throw new CollectionInvariantException(
                    "View sets source but state in data is not \"edited\"",
                    row,
                    this.undoList,
                    this.IsFiltered,
					this.IsSorted,
                    this.needsUpdateOnView,
                    this.getDirtyRows());
            }
			if (this.stats[rx(row)].Locked || !this.IsTargetEditable(row)) {
				return;
			}

            this.setSource(row, s, true);
        }

		/// <summary>
		/// Reverts the source to source.Original. The caller NEEDS to set the row into the Edited state
		/// in order to get the change into the model.
		/// </summary>
		/// <param name="row">the row to revert</param>
		public void RevertSource(int row) {
            if (this.needsUpdateOnView[row]) {
                throw new CollectionInvariantException(
                    "View sets source but view is not up-to-date",
                    row,
                    this.undoList,
                    this.IsFiltered,
					this.IsSorted,
                    this.needsUpdateOnView,
                    this.getDirtyRows());
            }
            // the row must be edited so that the source is edited
            if (this.stats[rx(row)].TranslationState != TranslationState.Edited) {
                throw new CollectionInvariantException(
                    "View sets source but state in data is not \"edited\"",
                    row,
                    this.undoList,
                    this.IsFiltered,
					this.IsSorted,
                    this.needsUpdateOnView,
                    this.getDirtyRows());
            }
			if (this.stats[rx(row)].Locked || !this.IsTargetEditable(row)) {
				return;
			}

			if (this.source[rx(row)].original == null) {
                throw new CollectionInvariantException(
                    "Reverting to source but no original stored",
                    row,
                    this.undoList,
                    this.IsFiltered,
                    this.IsSorted,
                    this.needsUpdateOnView,
                    this.getDirtyRows());
            }
            this.addUndoItem(new URSetSource(row, rx(row), this.source[rx(row)]));
            Segment dup = this.source[rx(row)].original;
            this.source[rx(row)] = dup;
            this.dirty(row);
            if (!this.needsUpdateOnView[row]) {
                this.needsUpdateOnView[row] = true;
                this.rowsInNeedOfUpdate++;
            }
        }

		public bool IsSourceEdited(int row) {
            return this.source[rx(row)].original != null;
        }


		// sets the document ID on the segment infos
		private void injectDocGuid(SegmentInfoCollection sic) {
			if (sic == null) return;
			foreach (SegmentInfo si in sic) {
				si.TranslationDocId = this.data.DocumentGuid;
			}
		}


		public TranslationSegmentStatus GetStatus(int idx) {
			TranslationSegmentStatus dup = this.stats[rx(idx)].Clone();
            // status is where data vends out Errors and Warnings
			this.injectDocGuid(dup.Errors);
			this.injectDocGuid(dup.Warnings);
			return dup;
		}
        
		public int GetSourceHash(int idx)
		{
			return this.source[rx(idx)].Hash;
		}
        
        /// <summary>
        /// cloning status segment infos directly assigns them; this method clones fom one status
        ///  into another
        /// </summary>
        /// <param name="from">the status to read from</param>
        /// <param name="to">the status to write into</param>
		private void cloneErrorsWarnings(TranslationSegmentStatus from, TranslationSegmentStatus to) {
			to.Errors = new SegmentInfoCollection();
			if (from.Errors == null) {
				to.Errors = null;
			} else {
				foreach (SegmentInfo si in from.Errors) {
					to.Errors.Add(si.Clone());
					// SegmentId must be kept
					to.Errors[to.Errors.Count - 1].SegmentId = si.SegmentId;
				}
			}

			to.Warnings = new SegmentInfoCollection();
			if (from.Warnings == null) {
				to.Warnings = null;
			} else {
				foreach (SegmentInfo si in from.Warnings) {
					to.Warnings.Add(si.Clone());
					// see above
					to.Warnings[to.Warnings.Count - 1].SegmentId = si.SegmentId;
                }
			}
		}

        /// <summary>
		/// optionally keeps the previously assigned warnings and errors
        /// </summary>
        private void setStatus(int row, TranslationSegmentStatus st, bool keepErrorsWarnings) {
            TranslationSegmentStatus UndoValue = this.stats[rx(row)];
            // Stores a clone and attaches the model's status info.
            this.stats[rx(row)] = st.Clone();
            this.stats[rx(row)].DocumentStatusInfo = this.data.documentStatusInfo;
			if (keepErrorsWarnings) {
				this.cloneErrorsWarnings(UndoValue, this.stats[rx(row)]);
			}

            // update caches
            if (this.segsCacheReady) {
                // remove old
                if (UndoValue.TranslationState == TranslationState.ConfirmedTranslation && UndoValue.ProofRead) {
                    this.segsProofread--;
                    if (this.data.segsCacheReady) {
                        this.data.segsProofread--;
                    }
                } else if (UndoValue.TranslationState == TranslationState.ConfirmedTranslation && !UndoValue.ProofRead) {
                    this.segsConfirmed--;
                    if (this.data.segsCacheReady) {
                        this.data.segsConfirmed--;
                    }
                } else if (UndoValue.TranslationState == TranslationState.NotStarted) {
                    this.segsEmpty--;
                } else if (UndoValue.TranslationState == TranslationState.PreTranslated) {
                    this.segsPre--;
                } else if (UndoValue.TranslationState == TranslationState.FragmentAssembled) {
                    this.segsFrag--;
                } else if (UndoValue.TranslationState == TranslationState.Edited) {
                    this.segsEdited--;
                }

                // add new
                if (st.TranslationState == TranslationState.ConfirmedTranslation && st.ProofRead) {
                    this.segsProofread++;
                    if (this.data.segsCacheReady) {
                        this.data.segsProofread++;
                    }
                } else if (st.TranslationState == TranslationState.ConfirmedTranslation && !st.ProofRead) {
                    this.segsConfirmed++;
                    if (this.data.segsCacheReady) {
                        this.data.segsConfirmed++;
                    }
                } else if (st.TranslationState == TranslationState.NotStarted) {
                    this.segsEmpty++;
                } else if (st.TranslationState == TranslationState.PreTranslated) {
                    this.segsPre++;
                } else if (st.TranslationState == TranslationState.FragmentAssembled) {
                    this.segsFrag++;
                } else if (st.TranslationState == TranslationState.Edited) {
                    this.segsEdited++;
                }
            } else {
                this.data.segsCacheReady = false;
            }

			// avoid passing null DocumentStatusInfo through the model
			if (this.stats[rx(row)].DocumentStatusInfo == null) {
				if (st.DocumentStatusInfo == null) {
					this.stats[rx(row)].DocumentStatusInfo = UndoValue.DocumentStatusInfo;
				} else {
					this.stats[rx(row)].DocumentStatusInfo = st.DocumentStatusInfo.Clone();
				}
			}

			// pass down repetition info
			if (UndoValue.RepetitionInfo != null) {
				this.stats[rx(row)].RepetitionInfo = UndoValue.RepetitionInfo.Clone();
			} else {
				this.stats[rx(row)].RepetitionInfo = null;
			}

			this.dirty(row);
            this.addUndoItem(new URSetStatus(row, rx(row), UndoValue, this.stats[rx(row)]));
        }

		// this sets the status to the given one, specified quite literally;
		//  must not be used to set content-changes or explicit translation state changes
		public void SetStatus(int row, TranslationSegmentStatus st) {
			// On a locked row, only a status that would also be locked is ignored. Passing an
			// unlocked status can unlock the row.
			if (this.stats[rx(row)].Locked && st.Locked) {
				return;
			}
            this.setStatus(row, st, true);
            this.change(row, true);
        }

        /// <summary>
        /// Called by document synchronization. Do not use directly.
        /// </summary>
        public void SetStatusForDocumentSync(int row, TranslationSegmentStatus st) {
            this.setStatus(row, st, false);
            this.change(row, true);
        }

        /// <summary>
        /// sets a published status from the view; clones segmentInfo collections
        /// </summary>
        /// <param name="row">the row index to be set</param>
        /// <param name="st">the status to be set</param>
		public void SetStatusFromView(int row, TranslationSegmentStatus st) {
			if (this.needsUpdateOnView[row]) {
				throw new CollectionInvariantException(
					"View sets target but view is not up-to-date",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			// no setting of lock/unlocked status on locked segments
			if (this.stats[rx(row)].Locked && st.Locked) {
				// allow note changes
				if (this.stats[rx(row)].Note != st.Note) {
					// special case: note changes only
					string note = st.Note;
					st = this.stats[rx(row)].Clone();
					st.Note = note;
				} else {
					// NOP
					return;
				}
			}

			// the view must not confirm
			if (st.TranslationState == TranslationState.ConfirmedTranslation) {
				if (this.stats[rx(row)].TranslationState != TranslationState.ConfirmedTranslation) {
					throw new CollectionInvariantException(
						"View must not set translation state to any \"confirmed\" flavor",
						row,
						this.undoList,
						this.IsFiltered,
						this.IsSorted,
						this.needsUpdateOnView,
						this.getDirtyRows());
				}
				if (this.stats[rx(row)].ProofRead != st.ProofRead) {
					throw new CollectionInvariantException(
						"View must not set translation state to any \"confirmed\" flavor",
						row,
						this.undoList,
						this.IsFiltered,
						this.IsSorted,
						this.needsUpdateOnView,
						this.getDirtyRows());
                }
            }
            
            this.setStatus(row, st, true);
			// Errors and warnings are copied again from the view's status. This overrides the kept
			// ones and re-stamps the document Id.
			this.cloneErrorsWarnings(st, this.stats[rx(row)]);
			this.injectDocGuid(this.stats[rx(row)].Errors);
			this.injectDocGuid(this.stats[rx(row)].Warnings);

            this.dirty(row);
            this.contentDirty(row);
        }

		public TranslationState GetTranslationState(int row) {
			return this.stats[rx(row)].TranslationState;
		}

		class CommitInfo {
			public byte Role;
			public DateTime Timestamp;
			public string UserName;
			public bool Propagating;
			public CommitInfo(byte role, DateTime timestamp, string userName, bool propagating) {
				this.Role = role;
				this.Timestamp = timestamp;
				this.UserName = userName;
				this.Propagating = propagating;
			}
		}

		/// <summary>
		/// helper that updates the model appropiately in the case of setting a translation state
		/// </summary>
		/// <param name="row">the row index in the model</param>
		/// <param name="commitInfo">commit metadata or null in case of uncommitted translation states</param>
		private void setTranslationState(int row, TranslationState ts, bool proofReader, CommitInfo commitInfo) {
			if (ts == TranslationState.ConfirmedTranslation && commitInfo == null) {
				throw new ArgumentException("Setting state to a confirmed flavor but no commit info provided");
            }
			if (ts != TranslationState.ConfirmedTranslation && commitInfo != null) {
				throw new ArgumentException("Commit info must be null when setting state to a non-committed flavor");
			}
			if (commitInfo != null) {
				// Proofreading is allowed only for roles 2, 4 and 127, and role 2 requires it.
				if (proofReader && commitInfo.Role != 4 && commitInfo.Role != 127 &&
					commitInfo.Role != 2) {
							throw new ArgumentException("Proofreader flag is only allowed if role is NotDefined or Reviewer 2");
				}
				if (!proofReader && commitInfo.Role == 2) {
					throw new ArgumentException("Proofreader flag must be true if role is Reviewer 2");
				}
			}

			TranslationState prev = this.stats[rx(row)].TranslationState;
			bool prevProofRead = this.stats[rx(row)].ProofRead;
			bool prevProped = this.stats[rx(row)].Propagated;
			int prevTranslatorCommitMatchRate = this.stats[rx(row)].TranslatorCommitMatchRate;
			bool current = proofReader;
			bool propagating = commitInfo != null && commitInfo.Propagating;
			bool didNothingTrue = false;
            
			// nothing done - don't invalidate caches
			if (prev == ts && ts == TranslationState.ConfirmedTranslation && prevProofRead == current && prevProped == propagating) {
                didNothingTrue = true;
			}
			if (didNothingTrue) {
				return;
			}
            
			// cache rebuild, remove
			if (prev == TranslationState.ConfirmedTranslation && prevProofRead) {
				this.segsProofread--;
				if (this.data.segsCacheReady) {
					this.data.segsProofread--;
                }
			} else if (prev == TranslationState.ConfirmedTranslation && !prevProofRead) {
				this.segsConfirmed--;
				if (this.data.segsCacheReady) {
					this.data.segsConfirmed--;
                }
			} else if (this.stats[rx(row)].TranslationState == TranslationState.NotStarted) {
				this.segsEmpty--;
			} else if (this.stats[rx(row)].TranslationState == TranslationState.PreTranslated) {
				this.segsPre--;
			} else if (this.stats[rx(row)].TranslationState == TranslationState.FragmentAssembled) {
				this.segsFrag--;
			}
			else if (this.stats[rx(row)].TranslationState == TranslationState.Edited) {
                this.segsEdited--;
            }

			// set values
			this.stats[rx(row)].TranslationState = ts;
			this.stats[rx(row)].ProofRead = current;
			this.stats[rx(row)].Propagated = propagating;

			DateTime undoDate = DateTime.MinValue;
			DateTime redoDate = DateTime.MinValue;
			string undoUserName = null;
			string redoUserName = null;
            URSetTraslationStateComplex.RoleTypes role = URSetTraslationStateComplex.RoleTypes.NotDefined;

            // store date & user of commit
			if (commitInfo != null) {
				// Only role 0 records the translator's commit match rate. The values -100, -150,
				// -200 and -300 stand for the repetition and fragment cases, and any other value
				// is the actual match rate.
				if (commitInfo.Role == 0) {
					if (!this.stats[rx(row)].Repetition) {
						if (this.stats[rx(row)].FragmentAssembledMatch) {
							this.stats[rx(row)].TranslatorCommitMatchRate = -300;
						} else {
							this.stats[rx(row)].TranslatorCommitMatchRate = this.stats[rx(row)].MatchRate;
						}
					} else {
						if (commitInfo.Propagating) {
							this.stats[rx(row)].TranslatorCommitMatchRate = -200; //propped
                        } else {
							if (prevProped) {
								this.stats[rx(row)].TranslatorCommitMatchRate = -100; // propped commit
							} else {
								// A negative rate means the previous commit was already a special
								// case, so the row stays marked as a repetition that was not
								// propagated.
								if (prevTranslatorCommitMatchRate < 0) {
									this.stats[rx(row)].TranslatorCommitMatchRate = -150; // repetition not prop
								} else if (this.stats[rx(row)].FragmentAssembledMatch) {
									this.stats[rx(row)].TranslatorCommitMatchRate = -300;
								} else {
									this.stats[rx(row)].TranslatorCommitMatchRate = this.stats[rx(row)].MatchRate;
								}
							}
						}
					}
				}

				if (commitInfo.Role == 0) {
					role = URSetTraslationStateComplex.RoleTypes.Translator;
					undoDate = this.stats[rx(row)].TranslatorCommitTimestamp;
					redoDate = this.stats[rx(row)].TranslatorCommitTimestamp = commitInfo.Timestamp;
					undoUserName = this.stats[rx(row)].TranslatorCommitUserName;
					redoUserName = this.stats[rx(row)].TranslatorCommitUserName = commitInfo.UserName;
				} else if (commitInfo.Role == 1) {
					role = URSetTraslationStateComplex.RoleTypes.Reviewer1;
					undoDate = this.stats[rx(row)].Reviewer1CommitTimestamp;
					redoDate = this.stats[rx(row)].Reviewer1CommitTimestamp = commitInfo.Timestamp;
					undoUserName = this.stats[rx(row)].Reviewer1CommitUserName;
					redoUserName = this.stats[rx(row)].Reviewer1CommitUserName = commitInfo.UserName;
				} else if (commitInfo.Role == 2) {
					role = URSetTraslationStateComplex.RoleTypes.Reviewer2;
					undoDate = this.stats[rx(row)].Reviewer2CommitTimestamp;
					redoDate = this.stats[rx(row)].Reviewer2CommitTimestamp = commitInfo.Timestamp;
					undoUserName = this.stats[rx(row)].Reviewer2CommitUserName;
					redoUserName = this.stats[rx(row)].Reviewer2CommitUserName = commitInfo.UserName;
				}
			} else {
				// Leaving the confirmed state clears the propagated flag. FragmentAssembledMatch
				// records whether the row came from fragments.
				this.stats[rx(row)].Propagated = false;
				if (ts == TranslationState.FragmentAssembled) {
					this.stats[rx(row)].FragmentAssembledMatch = true;
				} else if (ts == TranslationState.PreTranslated) {
					this.stats[rx(row)].FragmentAssembledMatch = false;
				}
			}

			// cache rebuild, add
			if (this.stats[rx(row)].TranslationState == TranslationState.ConfirmedTranslation && this.stats[rx(row)].ProofRead) {
				this.segsProofread++;
				if (this.data.segsCacheReady) {
                    this.data.segsProofread++;
                }
			} else if (this.stats[rx(row)].TranslationState == TranslationState.ConfirmedTranslation && !this.stats[rx(row)].ProofRead) {
				this.segsConfirmed++;
				if (this.data.segsCacheReady) {
					this.data.segsConfirmed++;
                }
			} else if (this.stats[rx(row)].TranslationState == TranslationState.NotStarted) {
				this.segsEmpty++;
			} else if (this.stats[rx(row)].TranslationState == TranslationState.PreTranslated) {
				this.segsPre++;
			} else if (this.stats[rx(row)].TranslationState == TranslationState.FragmentAssembled) {
				this.segsFrag++;
			} else if (this.stats[rx(row)].TranslationState == TranslationState.Edited) {
				this.segsEdited++;
			}

			this.addUndoItem(new URSetTraslationStateComplex(row, rx(row), prev, this.stats[rx(row)].TranslationState, 
                prevProofRead, this.stats[rx(row)].ProofRead,
                prevProped, this.stats[rx(row)].Propagated,
                prevTranslatorCommitMatchRate, this.stats[rx(row)].TranslatorCommitMatchRate,
                role, undoDate, redoDate, undoUserName, redoUserName));
		}

		/// <summary>
		/// sets the translation state of a segment to confirmed
		/// NOOP if segment is locked
		/// </summary>
		/// <param name="row">the row ix in the model to be set</param>
		/// <param name="proofReader">whether the segment is confirmed as proofread</param>
		/// <param name="role">the role of the user who confirms</param>
		public void SetTranslationStateConfirmed(int row, bool proofReader, byte role, string userName, bool propagating, bool clearDocSyncWarnings) {
			if (this.stats[rx(row)].Locked) {
				return;
			}

			TranslationState state = TranslationState.ConfirmedTranslation;
			// Commit times are stored in UTC.
			CommitInfo ci = new CommitInfo(role, DateTime.Now.ToUniversalTime(), userName, propagating);
			this.setTranslationState(row, state, proofReader, ci);
			if (clearDocSyncWarnings) {
				this.ClearDocumentSyncMarks(row);
			}

			this.change(row, true);
			return;
		}

		/// <summary>
		/// Sets the translation state of a segment to the specified non-confirmed state. Use SetTranslationStateConfirmed
		/// for the confirmed flavors.
		/// NOOP if segment is locked
		/// </summary>
		/// <param name="row"></param>
		/// <param name="ts"></param>
		public void SetTranslationStateNotConfirmed(int row, TranslationState ts) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
			if (ts == TranslationState.ConfirmedTranslation) {
				throw new ArgumentException("SetTranslationStateNotConfirmed must not set translation state to any \"confirmed\" flavor; use SetTranslationStateConfirmed instead");
			}

			this.setTranslationState(row, ts, false, null);
			this.change(row, true);
			return;
		}
        
        // returns clones of the row's errors
		public SegmentInfoCollection GetErrors(int row) {
			SegmentInfoCollection tmp = new SegmentInfoCollection();

			if (this.stats[rx(row)].Errors != null) {
				foreach (SegmentInfo si in this.stats[rx(row)].Errors) {
					tmp.Add(si.Clone());
				}
			}
            return tmp;
        }
        
		public void SetErrors(int row, SegmentInfoCollection errors) { // errors == null == clear
			this.stats[rx(row)].Errors = new SegmentInfoCollection();
			if (errors != null) {
				foreach (SegmentInfo si in errors) {
					this.stats[rx(row)].Errors.Add(si.Clone());
				}
			}
            
			foreach (SegmentInfo si in this.stats[rx(row)].Errors) {
				si.SegmentId = this.source[rx(row)].Id; // binding
				si.TranslationDocId = this.data.DocumentGuid;   // binding
			}
			this.change(row, true);
		}

		public SegmentInfoCollection GetWarnings(int row) {
			SegmentInfoCollection tmp = new SegmentInfoCollection();

			if (this.stats[rx(row)].Warnings != null) {
				foreach (SegmentInfo si in this.stats[rx(row)].Warnings) {
					tmp.Add(si.Clone());
				}
			}
			return tmp;
		}

		public void SetWarnings(int row, SegmentInfoCollection warnings) { // warnings == null == clear
			this.stats[rx(row)].Warnings = new SegmentInfoCollection();
			if (warnings != null) {
				foreach (SegmentInfo si in warnings) {
					this.stats[rx(row)].Warnings.Add(si.Clone());
				}
			}
			foreach (SegmentInfo si in this.stats[rx(row)].Warnings) {
				si.SegmentId = this.source[rx(row)].Id; // binding
				si.TranslationDocId = this.data.DocumentGuid;   // binding
			}
			this.change(row, false);
		}
        
		public int GetWarningsCount(int row) {
			if (this.stats[rx(row)].Warnings != null) {
				return this.stats[rx(row)].Warnings.Count;
			}
            return 0;
        }

		public int GetWarningsCountNotIgnored(int row) {
			if (this.stats[rx(row)].Warnings != null) {
				return this.stats[rx(row)].Warnings.CountNotIgnored;
			}
			return 0;
		}

		public int GetWarningsCountFindReplaceWarning(int row) {
			if (this.stats[rx(row)].Warnings != null) {
				return this.stats[rx(row)].Warnings.CountFindReplaceWarning;
			}
			return 0;
		}

		// gets a segment info from segment error or warning arrays
		public SegmentInfo GetCurrentSegmentInfo(int row, SegmentInfo si) {
			// The local names are swapped: this loop searches Errors first, then Warnings. Each
			// visited item also gets the document Id stamped on it.
			SegmentInfoCollection warnings = this.stats[rx(row)].Errors;
			SegmentInfoCollection errors = this.stats[rx(row)].Warnings;
			if (warnings != null) {
				foreach (SegmentInfo it in warnings) {
					it.TranslationDocId = this.data.DocumentGuid;
					if (it.Equals(si)) {
					    return it.Clone();
					}
				}
			}
			if (errors != null) {
				foreach (SegmentInfo it in errors) {
					it.TranslationDocId = this.data.DocumentGuid;
					if (it.Equals(si)) {
						return it.Clone();
					}
				}
			}
			return null;
        }

        // finds a warning equal to the given one and sets ignore on it
		/// <summary>
		/// returns true if found, false otherwise.
		/// </summary>
		/// <param name="row">the index of the segment in question</param>
		/// <param name="si">information about the SegInf (problem) to be selected (position, type, etc.)</param>
		/// <param name="ignore">value to be set to the ignore flag of the problem found</param>
		/// <returns>true if found, false otherwise</returns>
		public bool SetSegmentInfoIgnored(int row, SegmentInfo si, bool ignore) {
			SegmentInfoCollection warnings = this.stats[rx(row)].Warnings;
			if (warnings != null) {
				foreach (SegmentInfo s in warnings) {
					s.TranslationDocId = this.data.DocumentGuid;
					if (s.Equals(si)) {
                        s.Ignore = ignore;
                        this.change(row, false);
						return true;
					}
				}
			}
            return false;
        }

		public void AddFindReplaceMark(int row, SegmentInfo siWarning) {
			if (siWarning.GeneratorId != 4) {
				throw new CollectionInvariantException(
					"AddFindReplaceMark must only be used to add find/replace marks",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}
			// Unlike SetWarnings, the mark is added without marking the row dirty.
			this.stats[rx(row)].Warnings.Add(siWarning);
			if (!this.needsUpdateOnView[row]) {
				this.needsUpdateOnView[row] = true;
				this.rowsInNeedOfUpdate++;
			}
		}


		public void ClearFindReplaceMarks(int row) {
			SegmentInfoCollection warnings = this.stats[rx(row)].Warnings;
			if (warnings == null || warnings.Count == 0) {
				return;
			}
            
			bool found = false;
			foreach (SegmentInfo si in warnings) {
				if (si.GeneratorId == 4) {
					found = true;
					break;
				}
			}
			if (!found) {
				return;
			}

            // new collection manipulated DIRECTLY
			SegmentInfoCollection tmp = new SegmentInfoCollection();
			foreach (SegmentInfo si in warnings) {
				if (si.GeneratorId != 4) {
					tmp.Add(si);
				}
			}
			this.stats[rx(row)].Warnings = tmp;

			if (!this.needsUpdateOnView[row]) {
				this.needsUpdateOnView[row] = true;
				this.rowsInNeedOfUpdate++;
			}
		}

		public void AddDocumentSyncMark(int row, SegmentInfo siWarning) {
			if (siWarning.GeneratorId != 6) {
				throw new CollectionInvariantException(
					"AddDocSyncWarning must only be used to add document sync warnings",
					row,
					this.undoList,
					this.IsFiltered,
					this.IsSorted,
					this.needsUpdateOnView,
					this.getDirtyRows());
			}

			this.stats[rx(row)].Warnings.Add(siWarning);
			if (!this.needsUpdateOnView[row]) {
				this.needsUpdateOnView[row] = true;
				this.rowsInNeedOfUpdate++;
			}
		}

		public void ClearDocumentSyncMarks(int row) {
			SegmentInfoCollection warnings = this.stats[rx(row)].Warnings;
			if (warnings == null || warnings.Count == 0) {
				return;
			}

            // new collection manipulated DIRECTLY
            SegmentInfoCollection tmp = new SegmentInfoCollection();
            foreach (SegmentInfo si in warnings) {
                if (si.GeneratorId != 6) tmp.Add(si);
            }

            // do nothing when there was no document sync mark
            if (tmp.Count == warnings.Count) return;

			this.stats[rx(row)].Warnings = tmp;
			this.dirty(row);
			if (!this.needsUpdateOnView[row]) {
				this.needsUpdateOnView[row] = true;
				this.rowsInNeedOfUpdate++;
			}
		}

		// warningCode == -1 causes counting of all, non-ignored document sync warnings
		public int GetWarningsCountDocumentSync(int row, int warningCode) {
			if (this.stats[rx(row)].Warnings != null) {
				return this.stats[rx(row)].Warnings.CountDocumentSyncMarks(warningCode);
			}
			return 0;
		}

		// helper for status dump
		public TimeStamp GetLastModifiedTime(int row) {
			return this.stats[rx(row)].LastModifiedTime;
		}

		// helper for status dump
		public byte GetLastModifiedRole(int row) {
			return this.stats[rx(row)].LastModifiedRole;
		}

		// "Locked" property of translation row
		public bool GetLocked(int row) {
			return this.stats[rx(row)].Locked;
		}

		// "Locked" property of translation row
		public void SetLocked(int row, bool value) {
			// Locking requires an open full copy while undo is tracked, since lock changes have no
			// undo item of their own.
			if (this.maintainUndoRedo && this.beforeFullCopy == null) {
                throw new CollectionInvariantException(
                    "SetLock must only be called in a full copy exists",
                    row,
                    this.undoList,
                    this.IsFiltered,
					this.IsSorted,
                    this.needsUpdateOnView,
                    this.getDirtyRows());
            }

			this.stats[rx(row)].Locked = value;
			this.data.lockedSegsCountCacheReady = false;
			this.change(row, true);
		}

		// row is read-only for the current flavor of user
		public bool GetReadonly(int row) {
			return this.stats[rx(row)].IsReadonly();
		}

		// upload target and status info needed
		public bool GetUploadNeeded(int row) {
			return this.stats[rx(row)].UploadNeeded;
		}

		// uploaded
		public bool ClearUploadNeeded(int row) {
			// Returns the assigned value, which is always false.
			return this.stats[rx(row)].UploadNeeded = false;
		}

		/// <summary>
		/// Counts non-ignored errors.
		/// </summary>
		/// <param name="row">the row to query</param>
		/// <returns>count of errors that are not ignored</returns>
		public int GetErrorCount(int row) {
			if (this.stats[rx(row)].Errors != null) {
				return this.stats[rx(row)].Errors.CountNotIgnored;
			}
			return 0;
		}

		// "ProofRead" property of translation row
		public bool GetProofRead(int row) {
			return this.stats[rx(row)].ProofRead;
		}


		/// <summary>
		/// sets the segment "propagated" flag to true
		/// calls change() if value is actually set
		/// NOOP if segment is locked
		/// </summary>
		/// <param name="row">index in the filtered view of the segment</param>
		/// <exception cref="ArgumentException">the segment is confirmed</exception>
		public void SetPropagated(int row) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
			if (this.stats[rx(row)].TranslationState == TranslationState.ConfirmedTranslation) {
				throw new ArgumentException("SetPropagated must only be used to make non-confirmed segments propagated; otherwise use SetTranslationStateConfirmed");
            }
			bool oldValue = this.stats[rx(row)].Propagated;
			if (oldValue) {
				// NOP
				return;
			}
            this.stats[rx(row)].Propagated = true;
            this.change(row, true);
			// The undo item is added after change(), so the recorded row and its flags already
			// reflect the new value.
			this.addUndoItem(new URSetTraslationStateValueType(row, rx(row), oldValue, true, URSetTraslationStateValueType.Values.Propagated));
		}

		// MatchRate property of translation row
		// calls change if actually set
		public void SetMatchRate(int row, int val) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
			int oldValue = this.stats[rx(row)].MatchRate;
			if (oldValue == val) {
				// NOP
				return;
			}
            this.stats[rx(row)].MatchRate = val;
            this.change(row, true);
			this.addUndoItem(new URSetTraslationStateValueType(row, rx(row), oldValue, val));
		}

		// MultipleExactMatches property of translation row
		// calls change() if value is actually set
		public void SetMultipleExactMatches(int row, bool val) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
			bool oldValue = this.stats[rx(row)].MultipleExactMatches;
			if (oldValue == val) {
				// NOP
				return;
			}
            this.stats[rx(row)].MultipleExactMatches = val;
            this.change(row, true);
			this.addUndoItem(new URSetTraslationStateValueType(row, rx(row), oldValue, val, URSetTraslationStateValueType.Values.MultipleExactMatches));
		}

		// "MachineTranslated" property of translation row
		// calls change() is value is actually set
		public bool GetMachineTranslated(int row) {
			return this.stats[rx(row)].MachineTranslated;
		}

		public void SetMachineTranslated(int row, bool val) {
			if (this.stats[rx(row)].Locked) {
				return;
			}
			bool oldValue = this.stats[rx(row)].MachineTranslated;
			if (oldValue == val) {
				// NOP
				return;
			}
            this.stats[rx(row)].MachineTranslated = val;
            this.change(row, true);
			this.addUndoItem(new URSetTraslationStateValueType(row, rx(row), oldValue, val, URSetTraslationStateValueType.Values.MachineTranslated));
		}

		// gets the segment machine translation result
        public MTCache GetMTResult(int row) {
			if (this.stats[rx(row)].LookupCache == null)  {
				return null;
			}
			return this.stats[rx(row)].LookupCache.MTResult;
		}

		// sets the segment machine translation result
		public void SetMTResult(int row, MTCache mtResult) {
			if (this.stats[rx(row)].LookupCache == null) {
				this.stats[rx(row)].LookupCache = new LookupCache();
			}
			this.stats[rx(row)].LookupCache.MTResult = mtResult;
		}

		// Repetition property of translation row
		public bool GetRepetition(int row) {
			return this.stats[rx(row)].Repetition;
		}

		public void SetRepetition(int row, bool val) {
			if (this.stats[rx(row)].Repetition != val) {
				this.stats[rx(row)].Repetition = val;
				this.change(row, false);
			}
		}

		/// <summary>
		/// gives an object that can tell whther the segment is a repetition, with aligned split points, and optionally gives access to
		/// the original hash and target text of source and target segments to be matched by this method
		/// </summary>
		/// <param name="row">the ix of the row to test</param>
		/// <returns>whther the segment is a repetition, with aligned split points, and optionally gives access to
		/// the original hash and target text of source and target segments to be matched by this method</returns>
		public RepetitionInfo GetRepetitionInfo(int row) {
			return this.stats[rx(row)].RepetitionInfo;
		}

		public void AddNoSplitJoinReason(int row) {
			this.source[rx(row)].AddNoSplitJoinReason();
			this.target[rx(row)].AddNoSplitJoinReason();
			this.change(row, false);
		}

		public void RemoveNoSplitJoinReason(int row) {
			this.source[rx(row)].RemoveNoSplitJoinReason();
			this.target[rx(row)].RemoveNoSplitJoinReason();
			this.change(row, false);
		}

		public bool IsTargetTextEmpty(int row) {
			return this.target[rx(row)].IsTextEmpty();
		}

		public int GetMatchRate(int row) {
			return this.stats[rx(row)].MatchRate;
		}

		public Guid GetSourceId(int row) {
			return this.source[rx(row)].Id;
		}

		public string GetComment(int row) {
			return this.stats[rx(row)].Note;
		}

		public void SetComment(int row, string comment) {
			string oldComment = this.stats[rx(row)].Note;
            this.stats[rx(row)].Note = comment;
            this.change(row, true);
			this.addUndoItem(new URSetTraslationStateValueType(row, rx(row), oldComment, comment));
		}

		public bool GetMutipleExactMatches(int row) {
			return this.stats[rx(row)].MultipleExactMatches;
		}

		public bool GetPropagated(int row) {
			return this.stats[rx(row)].Propagated;
		}

		public int GetTranslatorCommitMatchRate(int row) {
			return this.stats[rx(row)].TranslatorCommitMatchRate;
		}

		public string GetTranslatorCommitUserName(int row) {
			return this.stats[rx(row)].TranslatorCommitUserName;
		}

        /// <summary>
        /// checks whetehr the segment contains a segment part with the specified ID. Such determination is used
        /// to locate hyper text elements.
		/// </summary>
        /// <param name="row">the row for which this method will test</param>
        /// <param name="segPartID">the ID to be tested</param>
        /// <returns>true if there is one such part, false if the part is missing or the argument is negative</returns>
		public bool HasSegmentPart(int row, int segPartID) {
			foreach (SegmentPart sp in this.source[rx(row)].SegmentParts) {
				int idx = sp.GetLabelIndex();
				// Negative label indexes mean the part has no label and never match.
				if (idx >= 0 && idx == segPartID) {
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// returns the IDs of the segment parts in the given segment. Such returned IDs are used
        /// to locate hyper text elements.
        /// </summary>
		/// <param name="row">index of segment to be queried.</param>
        /// <returns>segment part ID arraylist; possibly empty</returns>
		public System.Collections.Generic.List<int> GetSegmentPartIdxList(int row) {
			return this.source[rx(row)].GetSegmentPartIdxList();
		}

        public System.Collections.Generic.List<int> GetSegmentPartIndexesForPreview(int origRowIdx) {
			List<int> res = new List<int>();
            // Preview uses the source's part indexes when the target has no text yet. The row
            // index here is a model index and is not mapped through the view.
            Segment s = this.target[origRowIdx].IsTextEmpty() ? this.source[origRowIdx] : this.target[origRowIdx];
			foreach(SegmentPart sp in s.SegmentParts) {
				int idx = sp.GetLabelIndex();
				if (idx >= 0) {
					res.Add(idx);
				}
			}
			return res;
        }
	}
}
