/*
 * Narrower document surface for reconciling a document with server data. It covers row reads by
 * logical index and split/join region lookup against another collection's segment Guids. It also
 * exposes timestamps of the last split/join, sync and LQA model change. Members apply server row
 * updates, change marks and range replacement, and save once the server response is processed.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.Translation.Storage;
using System;
using System.Collections.Generic;

namespace RentaZo.Translation
{
    public interface IDocumentAccessorForDocSynchronization
    {
        bool AllowsSplitJoin{get;}
        bool SegmentLockingAllowed{get;}
        bool IsFilteredSorted{get;}
        bool HasViews{get;}
        List<SplitJoinRegion> FindSplitJoinedRegions(List<Guid> guidsOfOtherSourceSegmentCollection);
        int RowCount{get;}//logical row count
        TranslationRow GetRow(int rowIndex);   
        Guid DocumentGuid { get; }
        TimeStamp LastSplitJoinServerTimestamp { get; }
        TimeStamp GetLastSyncServerTimeStamp();
        TimeStamp LastLQAModelChangeServerTimestamp { get; }
        void UpdateRowFromServerSynchInfo(int rowIdx, TranslationRow r);
        void AddChangeMark(int row, RowDecorationImpl.RowChangeMarks issue, TranslationRow rejectedRow = null);
        void ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows);
        void SetFullSaveNeeded();
        List<TranslationRowImpl> GetLocalCopyModifiedRows();
        SaveResult SaveDocumentAfterServerResponseProcessed();
    }
}
