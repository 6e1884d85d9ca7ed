using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using System.Collections.ObjectModel;
using RentaZo.CoreStructures;
using RentaZo.Translation.Data;
using RentaZo.Translation.Data.LockSegment;

namespace RentaZo.Translation
{
	/// <summary>
	/// Base class for bilingual updaters that want to support False/True split/join. 
	/// Intended to support them naturally, by not replacing all the rows &mdash; but only those which
	/// had really changed.
	/// </summary>
	public class SplitJoinResolvingUpdater : BilingualUpdater
	{
		// dependencies
		private readonly IDocumentChangeChecker documentChangeChecker;

		//settings
		private readonly bool useReceivedSegmentation;

		private readonly bool markChanges;

		private readonly bool makeChangedRowsEdited;

		public BilingualUpdater.LastModifierUserBehaviors lastModifUserBehavior;

		public override LastModifierUserBehaviors LastModifierUserBehavior
		{
			get { return lastModifUserBehavior; }
		}

		public SplitJoinResolvingUpdater(bool useReceivedSegmentation,
			bool markChanges,
			BilingualUpdater.LastModifierUserBehaviors lastModifUserBehavior,
			bool makeChangedRowsEdited,
			IDocumentChangeChecker documentChangeChecker = null)
		{
			this.useReceivedSegmentation = useReceivedSegmentation;
			this.markChanges = markChanges;
			this.lastModifUserBehavior = lastModifUserBehavior;
			this.makeChangedRowsEdited = makeChangedRowsEdited;
			this.documentChangeChecker = documentChangeChecker;
		}

		protected override BilingualUpdateReport doUpdate(IDocumentAccessor document,
			ReadOnlyCollection<TranslationRowImpl> updaterRows,
			ExternalPreviewInfo externalPreviewInfo)
		{
			var report = new BilingualUpdateReport();
			report.DocResult = BilingualUpdateReport.DocResults.Updated;

			if (this.markChanges)
			{
				// Clears every existing change mark first, so after the update the marks show only
				// what this import changed.
				for (var i = 0; i != document.RowCount; i++)
				{
					document.ClearChangeMark(i);
				}
			}

			// Split/joined regions are rows whose segmentation differs between the document and
			// the received rows. Sorting by local start lets rowCountDrift build up from top to
			// bottom.
			var splitJoinedRegions = document.Rows.FindSplitJoinedRegions(
				updaterRows.Select(x => x.RowID).ToList());
			splitJoinedRegions.Sort((x, y) => x.LocalDocument.Start.CompareTo(y.LocalDocument.Start));

			splitJoinedRegions = document.Rows.RefineSplitJoinedRegions(splitJoinedRegions, updaterRows);

			// Rows inside any split/joined region are left out of the per-row pass and handled
			// region by region below.
			var splitJoinedRowIndices = splitJoinedRegions.Select(r => Enumerable.Range(r.LocalDocument.Start, r.LocalDocument.Length)).SelectMany(x => x);
			var nonSplitJoinedRowIndices = Enumerable.Range(0, document.Rows.Count).Except(splitJoinedRowIndices).ToList();

			// handle split-joined rows later:
			var rowIdToUpdaterRowIBackup = new Dictionary<Guid, int>();
			for (int i = 0; i < updaterRows.Count; i++)
			{
				rowIdToUpdaterRowIBackup[updaterRows[i].RowID] = i;
			}
			foreach (var docRowIX in nonSplitJoinedRowIndices)
			{
				// Every row outside a split/joined region must have a received row with the same
				// RowID. If one is missing, the dictionary lookup throws KeyNotFoundException.
				var updaterRowIX = rowIdToUpdaterRowIBackup[document[docRowIX].RowID];
				var updaterRow = updaterRows[updaterRowIX];

				var commentsChanged = false;
				var targetChanged = false;
				var sourceChanged = false;
				var updatedDecoration = false;

				// A row that fails the conditions or is read-only still takes new comments, but
				// its source, target and other decoration are left alone.
				if (!checkConditions(document, docRowIX, updaterRow, report) ||
						checkIsReadonly(document, docRowIX, updaterRow, report))
				{
					if (DocumentExtensions.CommentsHaveChanged(document[docRowIX].Decoration, updaterRow.Decoration, false))
					{
						document.MergeComments(docRowIX, updaterRow.Decoration.Comments);
						updatedDecoration = this.updateDecorationForRow(document, docRowIX, updaterRow.__Decoration,
								/*onlyUpdateComments*/true, false, documentChangeChecker);
						commentsChanged = true;
						if (this.markChanges)
						{
							document.AddChangeMark(docRowIX, RentaZo.CoreStructures.RowDecorationImpl.RowChangeMarks.Changed);
						}
						report.UpdatedRowCount++;
						if (this.lastModifUserBehavior == LastModifierUserBehaviors.FromBilingualFile)
						{
							((IRowDecorationStorage)document[docRowIX].Decoration).SetLastModified(updaterRow.Decoration.LastModified, updaterRow.Decoration.LastModifyingUser);
						}
					}
					continue;
				}

				var locked = document[docRowIX].Decoration.Locked;
				if (locked)
				{
					// The row is unlocked for the edit and locked again after it. Passing true
					// makes change tracking get checked, so a disallowed unlock throws here and
					// does not fail silently.
					document.SetLocked(docRowIX, false, true /*Needed to realy check for change tracking. Otherwise we would not get exception if change tracking should not be disabled, and locked field would not be set false earlier. */);
				}

				// A locked row may be edited only when the checker allows locking. A null checker
				// counts as not allowed.
				var lockedCheckOkay = locked == false || (locked && documentChangeChecker?.CanLockSegment() == true);
				var needTargetUpdate = !updaterRow.Target.Equals(document[docRowIX].Target);
				var needSourceUpdate = !updaterRow.Source.Equals(document[docRowIX].Source);
				if (needTargetUpdate && lockedCheckOkay)
				{
					document.SetTarget(docRowIX, updaterRow.Target);
					targetChanged = true;
				}
				if (needSourceUpdate && lockedCheckOkay)
				{
					document.SetSource(docRowIX, updaterRow.Source, false, editSourceChecker: documentChangeChecker);
					// sourceChanged is set only when the new source really took effect, because
					// SetSource may leave the old source in place.
					if (updaterRow.Source.Equals(document[docRowIX].Source))
					{
						sourceChanged = true;
					}
				}
				if ((needSourceUpdate || needTargetUpdate) && !lockedCheckOkay)
				{
					Log.WriteWarning($"Row {docRowIX + 1} in document {document.DocumentInfo.Name} could not be edited, because it was locked and the unlock/lock option " +
						$"was disabled for the project/document.");
				}

				if (locked)
				{
					document.SetLocked(docRowIX, true, true); //needed to realy check for change tracking.
				}

				updatedDecoration |= this.updateDecorationForRow(document, docRowIX, updaterRow.__Decoration, false,
						false, documentChangeChecker);

				// A row counts as changed if any one of the four updates took effect. That one
				// flag drives the state reset, the change mark, the count and the last-modifier
				// copy.
				var rowChanged = targetChanged || commentsChanged || sourceChanged || updatedDecoration;

				if (rowChanged && this.makeChangedRowsEdited)
				{
					// The translation state is set back to not confirmed with value 2000, so the
					// changed row has to be confirmed again.
					document.SetTranslationStateNotConfirmed(docRowIX, 2000);
				}

				if (rowChanged && this.markChanges)
				{
					document.AddChangeMark(docRowIX, RentaZo.CoreStructures.RowDecorationImpl.RowChangeMarks.Changed);
				}

				if (rowChanged)
				{
					report.UpdatedRowCount++;
				}

				if (rowChanged && this.lastModifUserBehavior == LastModifierUserBehaviors.FromBilingualFile)
				{
					((IRowDecorationStorage)document[docRowIX].Decoration).SetLastModified(updaterRow.Decoration.LastModified, updaterRow.Decoration.LastModifyingUser);
				}
			}

			// proceed with split joined rows
			if (splitJoinedRegions.Count > 0)
			{
				// rowCountDrift is the total of (local rows − received rows) over the regions
				// replaced so far. Subtracting it turns an original local index into the current
				// one. Example: joining 3 rows into 1 makes the drift 2, so a later region that
				// started at 10 now starts at 8.
				int rowCountDrift = 0;
				foreach (var r in splitJoinedRegions)
				{
					var reg = r;
					var handled = false;
					if (this.useReceivedSegmentation)
					{
						var updaterRowsForRepl = Enumerable.Range(reg.ReceivedSegments.Start, reg.ReceivedSegments.Length).Select(i => updaterRows[i]).ToArray();
						// A region with received start 0 and length 1 is treated as dummy
						// segmentation and skips the structural-label check. Any other region is
						// skipped when a received row has both structural labels at 0.
						if (reg.ReceivedSegments.Start > 0 || reg.ReceivedSegments.Length > 1) // if not special "dummy segmentation" which can be used with split-joined regions in importer contexts
															 //which are undefined at source - e.g. layouts.
							if (updaterRowsForRepl.Any(row => row.Meta.FirstStructuralTagLabel == 0 && row.Meta.LastStructuralTagLabel == 0))
								continue;

						bool canSplitJoin = false;
						// One local row means a split. Several local rows mean a join.
						if (reg.LocalDocument.Length == 1)
						{
							// The split check, the join check and the replacement below all
							// subtract the drift.
							canSplitJoin = document.CanSplitSegment(reg.LocalDocument.Start - rowCountDrift, documentChangeChecker);
						}
						else
						{
							canSplitJoin = document.CanJoinSegments(
								reg.LocalDocument.Start - rowCountDrift,
								reg.LocalDocument.Length,
								lockSegmentChecker: documentChangeChecker);
						}
						if (canSplitJoin)
						{
							bool sourceChanged = false;
							try
							{
								// When the source may not be edited, a region whose source would
								// change is reverted, not replaced. The drift stays the same
								// because the row count does not change.
								if (documentChangeChecker?.CanEditSource() == false)
								{
									var emptyRowList = new List<TranslationRowImpl>();
									var emptyProtectedRowNumberInUpdaterRows = new List<int>();
									sourceChanged = RentaZo.Translation.Data.DocumentExtensions
										.DoSplitJoinRevertIfSourceChanged(document, updaterRows,
										reg, rowCountDrift, emptyRowList, emptyProtectedRowNumberInUpdaterRows);
									if (sourceChanged)
									{
										continue; // => will go to the next range, while we restore the original source => target pairing.
									}
								}
								document.ReplaceRowRange(reg.LocalDocument.Start - rowCountDrift,
										reg.LocalDocument.Length, updaterRowsForRepl);
								continue;
							}
							finally
							{
								if (document.DocumentInfo.IsView)
								{
									document.SaveViewDocumentRowsAtSplitJoin(reg.LocalDocument.Start - rowCountDrift,
											updaterRowsForRepl.Length, reg.LocalDocument.Length,
											new Storage.SavePreferences { KeepModifTimeAndUser = this.LastModifierUserBehavior == LastModifierUserBehaviors.FromBilingualFile });
								}
								else
								{
									document.SetFullSaveNeeded();
								}

								// Marks the rows at the current index range using the received row
								// count. In the revert case that count may differ from the number
								// of rows actually present.
								foreach (var i in Enumerable.Range(reg.LocalDocument.Start - rowCountDrift, updaterRowsForRepl.Length))
								{
									if (markChanges)
									{
										document.AddChangeMark(i, RentaZo.CoreStructures.RowDecorationImpl.RowChangeMarks.Changed);
									}

									if (this.makeChangedRowsEdited)
										document.SetTranslationStateNotConfirmed(i, 2000);
								}
								if (sourceChanged)
								{
									// drift stays the same as we did not add any rows here.
									report.UpdatedRowCount += reg.LocalDocument.Length;
								}
								else
								{
									rowCountDrift += reg.LocalDocument.Length - updaterRowsForRepl.Length;
									report.UpdatedRowCount += updaterRowsForRepl.Length;
								}
							}
						}
						// This point is reached only when the split or join was not allowed: the
						// successful paths all continue out of the try. The region is then counted
						// as skipped.
						handled = true;

						Log.WriteWarning(string.Format("Rows in the {0} - {1} range in document {2} could not be split/joined.",
								reg.LocalDocument.Start + 1, reg.LocalDocument.End, document.DocumentInfo.Name));
					}
					else
					{
						// Without useReceivedSegmentation, every divergent region is skipped and
						// keeps the local segmentation.
						handled = true;
					}
					// Skipped marks and the skipped count are recorded only when markChanges is
					// on.
					if (this.markChanges && handled)
					{
						foreach (var i in Enumerable.Range(reg.LocalDocument.Start - rowCountDrift, reg.LocalDocument.Length))
						{
							document.AddChangeMark(i, RentaZo.CoreStructures.RowDecorationImpl.RowChangeMarks.Skipped);
						}

						report.SkippedDivergentSplitJoin += reg.LocalDocument.Length;
					}
				}
			}

			// "do not check ExternalPreviewInfo for receiving field for now"
			if (!document.DocumentInfo.IsView && externalPreviewInfo != null && !externalPreviewInfo.IsEmpty)
			{
				// We need to call it anyway, to be able to take care of PreviewIdsByStructuralLabels,
				// which might be empty, if group partition tags do not matter.
				document.ExternalPreviewInfo[document.DocumentGuid].DocumentData = externalPreviewInfo.DocumentData;
				document.ExternalPreviewInfo[document.DocumentGuid].PreviewIdsByStructuralLabels = externalPreviewInfo.PreviewIdsByStructuralLabels;
			}


			return report;
		}

		/// <summary>
		/// Hook for subclasses. Returning false keeps the row from being updated except for its
		/// comments.
		/// </summary>
		protected virtual bool checkConditions(IDocumentAccessor document, int rowIdx, TranslationRowImpl updaterRow, BilingualUpdateReport report)
		{
			return true;
		}

		protected virtual bool checkIsReadonly(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow, BilingualUpdateReport report)
		{
			// Only the row's own read-only state counts here. Locked rows are handled separately
			// through the unlock and relock path.
			if (document.IsReadonlyWithoutLocking(docRowIX))
			{
				report.SkippedSegmentLocked++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the decoration for the specified row index.
		/// </summary>
		/// <param name="document">
		/// Document.
		/// </param>
		/// <param name="rowIndexInProjectDoc">
		/// Row index in the project document (might be different from the index in the updated document, if
		/// <i>document</i> is a view).
		/// </param>
		/// <param name="decoration">
		/// The new decoration for the row.
		/// </param>
		/// <param name="onlyUpdateComments">
		/// If set to <c>true</c>, then only comments will be updated.
		/// </param>
		/// <returns>
		/// <c>true</c> if the row's decoration was changed, <c>false</c> otherwise.
		/// </returns>
		protected virtual bool updateDecorationForRow(IDocumentAccessor document, int rowIndexInProjectDoc,
				RowDecorationImpl decoration, bool onlyUpdateComments, bool commentDeletionDisabled = false, ILockSegmentChecker lockSegmentChecker = null)
		{
			// Comments are handled by merge-comments stuff
			if (onlyUpdateComments)
			{
				return document.UpdateComments(rowIndexInProjectDoc, decoration, commentDeletionDisabled);
			}

			var result = false;
			// Both updates always run. The |= keeps the second call from being short-circuited.
			result |= document.UpdateDecoration(rowIndexInProjectDoc, decoration, commentDeletionDisabled, lockSegmentChecker);
			result |= document.UpdateErrorsAndWarnings(rowIndexInProjectDoc, decoration);
			return result;
		}
	}
}
