/*
 * Reverts a split or join in the local document when the source text of the joined received rows
 * differs from the source of the joined local rows. The first local row of the region keeps its
 * own source but takes the received joined target, and the other local rows get empty targets.
 * Every touched row has its local-copy change flags cleared and its confirmation set to partially
 * edited. The touched rows can be reported through the optional output lists.
 */
using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Linq;

using RentaZo.CoreStructures;

namespace RentaZo.Translation.Data
{
	public static class DocumentExtensions
	{
		public static bool DoSplitJoinRevertIfSourceChanged(this IDocumentAccessor document,
			ReadOnlyCollection<TranslationRowImpl> clientAllRows, SplitJoinRegion range, int offset,
			List<TranslationRowImpl> changedRows = null, List<int> changedIndexes = null)
		{
			// Received rows are taken at the region's received range with no offset, while local
			// rows are shifted back by offset. Each range is joined into a single row so that
			// whole sources are compared.
			var beforeRows = clientAllRows.Skip(range.ReceivedSegments.Start).Take(range.ReceivedSegments.Length)
				.ToArray();
			var beforeRow = new ReadOnlyRowCollection(beforeRows).GetJoinedRows(0, beforeRows.Length);
			Segment beforeSource = beforeRow.Source;
			var lclRows = document.Rows
				.Skip(range.LocalDocument.Start - offset).Take(range.LocalDocument.Length).ToArray();
			var lclRow = new ReadOnlyRowCollection(lclRows).GetJoinedRows(0, lclRows.Length);
			Segment oldLocalSource = lclRow.Source;

			// Equal sources mean there is nothing to revert, so the document stays untouched and
			// false is returned.
			if (beforeSource.Equals(oldLocalSource))
			{
				return false;
			}

			// Pairs each local row index with its position inside the region, starting at 0.
			foreach (var (localRowIndex, receivedRowIndex) in Enumerable.Range(
					range.LocalDocument.Start - offset, range.LocalDocument.Length)
				.Select((rowIdx, i) => (rowIdx, i)))
			{
				if (receivedRowIndex == 0)
				{
					var newSource = document[localRowIndex].Source;
					var newTargetRow =
						new TranslationRowImpl(newSource, beforeRow.Target, document[localRowIndex].Meta, beforeRow.__Decoration);
					// With receivedRowIndex 0, Start + 0 - offset equals localRowIndex, so exactly
					// that one row is replaced.
					document.ReplaceRowRange(range.LocalDocument.Start + receivedRowIndex - offset, 1, new[] { newTargetRow });
				}
				else
				{
					// empty target rows
					document.SetTarget(localRowIndex, Segment.Empty);
				}

				((IRowDecorationStorage)document[localRowIndex].Decoration).SetAllLocalCopyChangedFlags(false);
				// Clears the confirmation (the edited state) because the target now sits on changed source.
				document.SetTranslationStateNotConfirmed(localRowIndex, TranslationStates.PartiallyEdited);

				// The row is read again after the edits, so callers get the replaced row and not
				// the one from before.
				changedRows?.Add((TranslationRowImpl)document[localRowIndex]);
				changedIndexes?.Add(localRowIndex);
			}

			return true;
		}
	}
}
