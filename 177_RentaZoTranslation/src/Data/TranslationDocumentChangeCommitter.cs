/*
 * Applies a server's changes to a local translation document through an accessor interface, and
 * applies image-document changes separately. CommitDocChanges gathers regions where rows were
 * split or joined, and stops early when such regions meet views or a filtered or sorted display.
 * Otherwise it updates plain rows in place by matching row IDs, then swaps each split or joined
 * region for its received rows. Its out parameters report the changed row IDs and why a commit
 * stopped.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Networking.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Translation.Data
{
    public static class TranslationDocumentChangeCommitter
    {
        /// <summary>
        /// updateRows collects the IDs of every local row that was rewritten or inserted, so
        /// callers can refresh only those rows.
        /// </summary>
        public static void CommitDocChanges(this IDocumentAccessorForChangeCommit docAccessor, RentaZo.Networking.Common.ServerProject.DocumentSync.ServerDocumentChanges externalChanges,
            out HashSet<Guid> updateRows, out bool problemWithViews, out bool problemFiteredSorted,
            out bool splitJoinHappened)
        {
            updateRows = new HashSet<Guid>();
            problemFiteredSorted = problemWithViews = false;
            List<SplitJoinRegion> splitJoinedRegions = new List<SplitJoinRegion>();
            if (docAccessor.AllowsSplitJoin)
            {
                splitJoinedRegions = docAccessor.FindSplitJoinedRegions(externalChanges.RowGuids);
                // Sorting by local start index keeps the offset arithmetic in the replacement loop
                // correct, because each replacement shifts only later rows.
                splitJoinedRegions.Sort((x, y) => x.LocalDocument.First.CompareTo(y.LocalDocument.First));
            }
            // This is set before the early returns, so callers still learn that a split or join
            // occurred when the commit was refused.
            splitJoinHappened = splitJoinedRegions.Count > 0;
            if (splitJoinedRegions.Count > 0 && docAccessor.HasViews)
            {
                problemWithViews = true;
                return;
            }
            if (splitJoinedRegions.Count > 0 && docAccessor.IsFilteredSorted)
            {
                problemFiteredSorted = true;
                return;
            }
            // Maps row ID to local index; if two rows share an ID, the later index wins.
            Dictionary<Guid, int> rowLookup = new Dictionary<Guid, int>();
            foreach (int i in Enumerable.Range(0, docAccessor.RowCount))
            {
                rowLookup[docAccessor.GetRow(i).RowID] = i;
            }
            for (int i = 0; i < externalChanges.ChangesIndexes.Count; i++)
            {
                int rowIndexFromChangelog = externalChanges.ChangesIndexes[i];
                // Changes inside a received split or join range are skipped here and applied later
                // as one block replacement.
                if (splitJoinedRegions.Count > 0 && splitJoinedRegions.Any(range => rowIndexFromChangelog >= range.ReceivedSegments.First && rowIndexFromChangelog <= range.ReceivedSegments.Last))
                {
                    continue;
                }
                Guid segmentGuid = externalChanges.ChangesRows[i].RowID;
                // Every change outside split or join ranges must match an existing local row ID,
                // or the dictionary lookup throws.
                int insertIndex = rowLookup[segmentGuid];
                docAccessor.SetDesktopDocumentContent(insertIndex, externalChanges.ChangesRows[i]);
                var assignmentRole = docAccessor.GetDocumentAssignmentRole(insertIndex);
                // Commit info is written for each of the four roles except the row's own
                // assignment role. For example, a row with role 2000 gets info for 1000, 3000 and
                // 127.
                if (assignmentRole != 1000)
                    docAccessor.SetDesktopDocumentCommitInfo(insertIndex, externalChanges.ChangesRows[i], 1000);
                if (assignmentRole != 2000)
                    docAccessor.SetDesktopDocumentCommitInfo(insertIndex, externalChanges.ChangesRows[i], 2000);
                if (assignmentRole != 3000)
                    docAccessor.SetDesktopDocumentCommitInfo(insertIndex, externalChanges.ChangesRows[i], 3000);
                if (assignmentRole != 127)
                    docAccessor.SetDesktopDocumentCommitInfo(insertIndex, externalChanges.ChangesRows[i], 127);
                docAccessor.SetDesktopDocumentComments(insertIndex, externalChanges.ChangesRows[i]);
                docAccessor.SetDesktopDocumentIgnoredWarning(insertIndex, externalChanges.ChangesRows[i]);
                docAccessor.SetDesktopDocumentWarnings(insertIndex, externalChanges.ChangesRows[i]);
                docAccessor.SetDesktopDocumentSegmentRanges(insertIndex, externalChanges.ChangesRows[i]);
                ((IRowDecorationStorage)docAccessor.GetRow(insertIndex).Decoration).ServerTimeStamp = ((IRowDecorationStorage)externalChanges.ChangesRows[i].Decoration).ServerTimeStamp;

                // The ID is read back from the local row after the content has been set.
                updateRows.Add(docAccessor.GetRow(insertIndex).RowID);
            }
            if (splitJoinedRegions.Count > 0)
            {
                int rowIndexOffset = 0;
                foreach (var range in splitJoinedRegions)
                {
                    List<TranslationRowImpl> newSegments = new List<TranslationRowImpl>();
                    for (int segIndex = range.ReceivedSegments.First; segIndex <= range.ReceivedSegments.Last; segIndex++)
                    {
                        // Every index in the received range must appear in ChangesIndexes; a
                        // missing one yields -1 and the indexer throws.
                        int index = externalChanges.ChangesIndexes.IndexOf(segIndex);
                        newSegments.Add(externalChanges.ChangesRows[index]);
                    }

                    // Earlier replacements change the row count, so the start is shifted back by
                    // the net shrink so far. Example: region at 5 of length 3 becomes 1 row, so
                    // the offset is 2 and a region at 10 now starts at 8.
                    docAccessor.ReplaceRowRange(range.LocalDocument.First - rowIndexOffset, range.LocalDocument.Length, newSegments.ToArray());
                    docAccessor.SetFullSaveNeeded();
                    for (int i = range.LocalDocument.First - rowIndexOffset; i < range.LocalDocument.First - rowIndexOffset + newSegments.Count; i++)
                    {
                        updateRows.Add(docAccessor.GetRow(i).RowID);
                    }
                    // A region that grows makes the offset negative, which moves later starts
                    // forward.
                    rowIndexOffset += range.LocalDocument.Length - newSegments.Count;
                }
            }
        }

        public static void CommitImageDocChanges(this DocumentInfo docInfo,
            Networking.Common.ServerProject.DocumentSync.ClientDocumentChanges changes, string projectDir)
        {
            // Non-image documents are left untouched.
            if (!docInfo.IsImage)
                return;

            if (changes.HasImagePropertiesChange())
            {
                //remote update
                ImageDocumentUpdater updater = new ImageDocumentUpdater(docInfo, changes.ImagePropertiesChanges, "");
                // Rewrites the image document's properties from the received changes.
                updater.FullUpdate(null);
            }

            if (changes.HasImageLocalizedFileChange())
            {
                //image update
                ImageDocumentImageWriter imageWriter = new ImageDocumentImageWriter(projectDir, docInfo, null);
                // Stores the received localized image file under the project directory.
                imageWriter.PutLocalizedImage(changes.ImageLocalizedFileData);
            }
        }
    }

    public interface IDocumentAccessorForChangeCommit
    {
        bool AllowsSplitJoin { get; }

        string DocumentName { get; }

        int RowCount { get; }

        bool IsFilteredSorted { get; }

        bool HasViews { get; }

        /// <summary>
        /// Returns the regions matching the given server row IDs; an empty list means no split or
        /// join.
        /// </summary>
        List<SplitJoinRegion> FindSplitJoinedRegions(List<Guid> guidsOfOtherSourceSegmentCollection);

        TranslationRow GetRow(int rowIndex);

        ushort GetDocumentAssignmentRole(int rowIndex);

        void SetDesktopDocumentContent(int row, TranslationRow r);

        void SetDesktopDocumentCommitInfo(int row, TranslationRow r, ushort userRole);

        void SetDesktopDocumentComments(int row, TranslationRow r);

        void SetDesktopDocumentIgnoredWarning(int row, TranslationRow r);

        void SetDesktopDocumentWarnings(int row, TranslationRow r);

        void SetDesktopDocumentSegmentRanges(int row, TranslationRow r);

        void SetFullSaveNeeded();

        /// <summary>
        /// Removes replaceLength rows starting at replaceFrom and inserts newRows there.
        /// </summary>
        void ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows);
    }
}
