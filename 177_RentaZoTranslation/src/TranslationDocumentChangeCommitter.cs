using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.Translation;
using RentaZo.Translation.Data;
using RentaZo.Translation.Versioning;
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Networking.Common.ServerProject.DocumentSync;

namespace RentaZo.Translation
{
    public static class TranslationDocumentChangeCommitter
    {
        public static void CommitDocChanges(this IDocumentAccessorForDocSynchronization doc, ServerDocumentChanges externalChanges, out HashSet<Guid> updatedRows, out bool problemWithViews, out bool problemFiteredSorted, out bool splitJoinHappened)
        {
            updatedRows = new HashSet<Guid>();
            problemFiteredSorted = problemWithViews = false;
            var splitJoinedRanges = new List<SplitJoinRegion>();
            if (doc.AllowsSplitJoin)
            {
                splitJoinedRanges = doc.FindSplitJoinedRegions(externalChanges.RowGuids);
                splitJoinedRanges.Sort((x, y) => x.LocalDocument.Start.CompareTo(y.LocalDocument.Start));
            }
            splitJoinHappened = splitJoinedRanges.Count > 0;
            if (splitJoinedRanges.Count > 0 && doc.HasViews)
            {
                problemWithViews = true;
                return;
            }
            else if (splitJoinedRanges.Count > 0 && doc.IsFilteredSorted)
            {
                problemFiteredSorted = true;
                return;
            }

            // we shouldn't rely on Rows having the same order we do
            var guidToIndexMap = new Dictionary<Guid, Int32>();
            foreach (var localIndex in Enumerable.Range(0, doc.RowCount))
                guidToIndexMap[doc.GetRow(localIndex).RowID] = localIndex;

            for (int i = 0; i < externalChanges.ChangesIndexes.Count; i++)
            {
                // rows of split joined ranges aren't changed, they even can have dots, see them at the end of loop. that will overwrite it later, so we can skip now.
                var rowIndexFromChangelog = externalChanges.ChangesIndexes[i];
                if (splitJoinedRanges.Count > 0 && splitJoinedRanges.Any(range => range.ReceivedSegments.Start <= rowIndexFromChangelog && rowIndexFromChangelog < range.ReceivedSegments.End))
                    continue;

                var changeRow = externalChanges.ChangesRows[i];
                var guid = changeRow.RowID;
                var documentRowIndex = guidToIndexMap[guid];
                var thisLocalDocRow = doc.GetRow(documentRowIndex);
                var isUp2Date = true;

                //what if the packetfile is up2date but client has not saved since (lost lock). then the picked server version haven't got target
                if (((IRowDecorationVersionEdit)thisLocalDocRow.Decoration).LastSavedMinorVersionNumber != ((IRowDecorationVersionEdit)changeRow.Decoration).LastSavedMinorVersionNumber)
                {
                    MinorVersionComparator.Compare(thisLocalDocRow, changeRow, out var lastShouldBeKept, out _);
                    if (lastShouldBeKept) isUp2Date = false; //in this case a newer version is comeing from packet
                }

                doc.UpdateRowFromServerSynchInfo(documentRowIndex, changeRow);

                if (isUp2Date)
                    updatedRows.Add(guid);
            }

            if (splitJoinedRanges.Count > 0)
            {
                // if two segment joined, having more joins beetween the first and last, and the joined string does not fit in one segment, import turn one segment into many,
                // so we have to remove from doc the local rows, that are not in the receivedRows anymore, and put in the received ones
                int localRowToDropIndex = 0;
                foreach (var splitJoinRegion in splitJoinedRanges)
                {
                    List<TranslationRowImpl> receivedRows = new List<TranslationRowImpl>();
                    for (int rowIndex = splitJoinRegion.ReceivedSegments.Start; rowIndex < splitJoinRegion.ReceivedSegments.End; rowIndex++)
                    {
                        var rowIndexFromChangelog = externalChanges.ChangesIndexes.IndexOf(rowIndex);
                        ((IRowDecorationStorage)externalChanges.ChangesRows[rowIndexFromChangelog].Decoration).SetAllLocalCopyChangedFlags(false);
                        receivedRows.Add(externalChanges.ChangesRows[rowIndexFromChangelog]);
                    }

                    doc.ReplaceRowRange(splitJoinRegion.LocalDocument.Start - localRowToDropIndex, splitJoinRegion.LocalDocument.Length, receivedRows.ToArray());

                    doc.SetFullSaveNeeded();

                    // add the INSERTED row ids into the updated row list
                    for (int rowIndex = splitJoinRegion.LocalDocument.Start - localRowToDropIndex; rowIndex < splitJoinRegion.LocalDocument.Start - localRowToDropIndex + receivedRows.Count; rowIndex++)
                        updatedRows.Add(doc.GetRow(rowIndex).RowID);

                    localRowToDropIndex += splitJoinRegion.LocalDocument.Length - receivedRows.Count;
                }
            }
        }


        public static void CommitImageDocChanges(this DocumentInfo docInfo, ClientDocumentChanges changes, String projectDir)
        {
            if (!docInfo.IsImage)
            {
                return;
            }
            if (changes.HasImagePropertiesChange())
            {
                ImageDocumentUpdater imageUpdater = new ImageDocumentUpdater(docInfo, changes.ImagePropertiesChanges);
                imageUpdater.FullUpdate();
            }
            if (changes.HasImageLocalizedFileChange())
            {
                ImageDocumentImageWriter imageWriter = new ImageDocumentImageWriter(projectDir, docInfo, null);
                imageWriter.PutLocalizedImage(changes.ImageLocalizedFileData);
            }

        }
    }
}
