using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using RentaZo.DocConverters;
using System.Security;

using RentaZo.Common;


namespace RentaZo.Translation
{
    /// <summary>
    /// Undo record for a single per-segment status value on one row. The old and new values are
    /// boxed as object, and each constructor fixes which Values member, and so which cast, applies.
    /// </summary>
    internal class URSetTraslationStateValueType : OneRowItem
    {
        public enum Values
        {
            TranslationState,
            Propagated,
            MatchRate,
            MultipleExactMatches,
            MachineTranslated,
            Comment
        }

        object before;
        object after;
        Values value;

        /// <summary>
        /// Only the boolean kinds are accepted here. Any other Values member throws, so a bool
        /// value can never be unboxed as another type later.
        /// </summary>
        internal URSetTraslationStateValueType(int rowIX, int origRowIX, bool before, bool after, Values value)
            : base(rowIX, origRowIX)
        {
            this.before = before;
            this.after = after;
            this.value = value;

            switch (value)
            {
                case Values.Propagated:
                case Values.MultipleExactMatches:
                case Values.MachineTranslated:
                    break;
                default:
                    throw new InvalidOperationException("Forgotten boolean value type");
            }
        }

        /// <summary>
        /// An int pair is always treated as a match rate, so Undo and Redo unbox it with (int).
        /// </summary>
        internal URSetTraslationStateValueType(int rowIX, int origRowIX, int before, int after)
            : base(rowIX, origRowIX)
        {
            this.before = before;
            this.after = after;
            value = Values.MatchRate;
        }

        /// <summary>
        /// A string pair is always recorded as a comment edit.
        /// </summary>
        internal URSetTraslationStateValueType(int rowIX, int origRowIX, string before, string after) : base(rowIX, origRowIX)
        {
            this.before = before;
            this.after = after;
            value = Values.Comment;
        }

        public override string DisplayText
        {
            get
            {
                string s = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                // RowIX is zero-based and the message is one-based. For example, RowIX 4 is shown
                // as row 5.
                s = string.Format(s, RowIX + 1);

                string s2;
                if (value == Values.TranslationState)
                {
                    s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.StatusChanged");
                }
                else if (value == Values.Propagated)
                {
                    s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.AutoPropChanged");
                }
                else if (value == Values.MatchRate)
                {
                    s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MatchRateChanged");
                }
                else if (value == Values.MultipleExactMatches)
                {
                    s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MultipleExactChanged");
                }
                else if (value == Values.MachineTranslated)
                {
                    s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MachineTranslated");
                }
                else if (value == Values.Comment)
                {
                    s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CommentEdited");
                }
                else
                {
                    s2 = "---";
                }

                s = s + " " + s2;
                return s;
            }
        }

        public override InfoProvisionType ProvidersToRun
        {
            get
            {
                return InfoProvisionType.None;
            }
        }

        /// <summary>
        /// Writes the stored value back to the status at OrigRowIX, which is the row's position in
        /// the document. needsUpdateOnView is indexed by RowIX, which is the row's position in the
        /// current view. These two differ when the view is filtered or sorted.
        /// </summary>
        internal override int Undo(
            SegmentCollection source, SegmentCollection target,
            TranslationStatusCollection stats,
            bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // The cast must match the type stored by the constructor. A mismatch throws
            // InvalidCastException.
            if (value == Values.TranslationState)
            {
                stats[OrigRowIX].TranslationState = (TranslationState)before;
            }
            else if (value == Values.Propagated)
            {
                stats[OrigRowIX].Propagated = (bool)before;
            }
            else if (value == Values.MatchRate)
            {
                stats[OrigRowIX].MatchRate = (int)before;
            }
            else if (value == Values.MultipleExactMatches)
            {
                stats[OrigRowIX].MultipleExactMatches = (bool)before;
            }
            else if (value == Values.MachineTranslated)
            {
                stats[OrigRowIX].MachineTranslated = (bool)before;
            }
            else if (value == Values.Comment)
            {
                stats[OrigRowIX].Note = (string)before;
            }
            else
            {
                throw new InvalidOperationException("Forgotten value type");
            }

            // These statuses will need to be re-sent to the server.
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;

            // Each row is counted once. Without this check, repeated changes to the same row would
            // push rowsInNeedOfUpdate higher than the number of flagged entries.
            if (needsUpdateOnView[RowIX] == false)
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }

            // The view row is returned so the caller can move to it.
            return RowIX;
        }

        /// <summary>
        /// This mirrors Undo but applies the after values. Both methods must handle the same set of
        /// Values members.
        /// </summary>
        internal override int Redo(
            SegmentCollection source, SegmentCollection target,
            TranslationStatusCollection stats,
            bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            if (value == Values.TranslationState)
            {
                stats[OrigRowIX].TranslationState = (TranslationState)after;
            }
            else if (value == Values.Propagated)
            {
                stats[OrigRowIX].Propagated = (bool)after;
            }
            else if (value == Values.MatchRate)
            {
                stats[OrigRowIX].MatchRate = (int)after;
            }
            else if (value == Values.MultipleExactMatches)
            {
                stats[OrigRowIX].MultipleExactMatches = (bool)after;
            }
            else if (value == Values.MachineTranslated)
            {
                stats[OrigRowIX].MachineTranslated = (bool)after;
            }
            else if (value == Values.Comment)
            {
                stats[OrigRowIX].Note = (string)after;
            }
            else
            {
                throw new InvalidOperationException("Forgotten value type");
            }

            // These statuses will need to be re-sent to the server.
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;

            if (needsUpdateOnView[RowIX] == false)
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }

            return RowIX;
        }

    }

    /// <summary>
    /// Undo record for a status change that replaces state, proofread, propagated and translator
    /// commit match rate together. It also records a commit timestamp and user name for exactly one
    /// role.
    /// </summary>
    internal class URSetTraslationStateComplex : OneRowItem
    {
        public enum RoleTypes
        {
            NotDefined,
            Translator,
            Reviewer1,
            Reviewer2
        }

        TranslationState stateBefore;
        TranslationState stateAfter;
        bool proofReadBefore;
        bool proofReadAfter;
        bool propagatedBefore;
        bool propagatedAfter;
        int translatorCommitMatchRateBefore;
        int translatorCommitMatchRateAfter;
        /// <summary>
        /// This selects which role's commit timestamp and user name are restored. With NotDefined,
        /// no commit fields are touched.
        /// </summary>
        RoleTypes roleType;
        DateTime tsBefore;
        DateTime tsAfter;
        string nameBefore;
        string nameAfter;

        internal URSetTraslationStateComplex(
            int rowIX, int origRowIX,
            TranslationState stateBefore, TranslationState stateAfter,
            bool proofReadBefore, bool proofReadAfter,
            bool propagatedBefore, bool propagatedAfter,
            int translatorCommitMatchRateBefore, int translatorCommitMatchRateAfter,
            RoleTypes roleType,
            DateTime tsBefore, DateTime tsAfter,
            string nameBefore, string nameAfter)
            : base(rowIX, origRowIX)
        {
            this.stateBefore = stateBefore;
            this.stateAfter = stateAfter;
            this.proofReadBefore = proofReadBefore;
            this.proofReadAfter = proofReadAfter;
            this.propagatedBefore = propagatedBefore;
            this.propagatedAfter = propagatedAfter;
            this.translatorCommitMatchRateBefore = translatorCommitMatchRateBefore;
            this.translatorCommitMatchRateAfter = translatorCommitMatchRateAfter;
            this.roleType = roleType;
            this.tsBefore = tsBefore;
            this.tsAfter = tsAfter;
            this.nameBefore = nameBefore;
            this.nameAfter = nameAfter;
        }

        public override string DisplayText
        {
            get
            {
                string s = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                s = string.Format(s, RowIX + 1);

                string s2 = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.StatusChanged");
                s = s + " " + s2;
                return s;
            }
        }

        public override InfoProvisionType ProvidersToRun
        {
            get
            {
                return InfoProvisionType.None;
            }
        }

        internal override int Undo(
            SegmentCollection source, SegmentCollection target,
            TranslationStatusCollection stats,
            bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            stats[OrigRowIX].TranslationState = stateBefore;
            stats[OrigRowIX].ProofRead = proofReadBefore;
            stats[OrigRowIX].Propagated = propagatedBefore;
            // The translator commit match rate is restored for every role, not only for
            // Translator.
            stats[OrigRowIX].TranslatorCommitMatchRate = translatorCommitMatchRateBefore;
            if (roleType == RoleTypes.Translator)
            {
                stats[OrigRowIX].TranslatorCommitTimestamp = tsBefore;
                stats[OrigRowIX].TranslatorCommitUserName = nameBefore;
            }
            else if(roleType == RoleTypes.Reviewer1)
            {
                stats[OrigRowIX].Reviewer1CommitTimestamp = tsBefore;
                stats[OrigRowIX].Reviewer1CommitUserName = nameBefore;
            }
            else if (roleType == RoleTypes.Reviewer2)
            {
                stats[OrigRowIX].Reviewer2CommitTimestamp = tsBefore;
                stats[OrigRowIX].Reviewer2CommitUserName = nameBefore;
            }

            // These statuses will need to be re-sent to the server.
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;

            if (needsUpdateOnView[RowIX] == false)
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }

            return RowIX;
        }

        internal override int Redo(
            SegmentCollection source, SegmentCollection target,
            TranslationStatusCollection stats,
            bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            stats[OrigRowIX].TranslationState = stateAfter;
            stats[OrigRowIX].ProofRead = proofReadAfter;
            stats[OrigRowIX].Propagated = propagatedAfter;
            stats[OrigRowIX].TranslatorCommitMatchRate = translatorCommitMatchRateAfter;
            if (roleType == RoleTypes.Translator)
            {
                stats[OrigRowIX].TranslatorCommitTimestamp = tsAfter;
                stats[OrigRowIX].TranslatorCommitUserName = nameAfter;
            }
            else if (roleType == RoleTypes.Reviewer1)
            {
                stats[OrigRowIX].Reviewer1CommitTimestamp = tsAfter;
                stats[OrigRowIX].Reviewer1CommitUserName = nameAfter;
            }
            else if (roleType == RoleTypes.Reviewer2)
            {
                stats[OrigRowIX].Reviewer2CommitTimestamp = tsAfter;
                stats[OrigRowIX].Reviewer2CommitUserName = nameAfter;
            }

            // These statuses will need to be re-sent to the server.
            stats[OrigRowIX].dirty = true;
            stats[OrigRowIX].ContentDirty = true;

            if (needsUpdateOnView[RowIX] == false)
            {
                rowsInNeedOfUpdate++;
                needsUpdateOnView[RowIX] = true;
            }

            return RowIX;
        }
    }

#if UNDO_REPEATS  // URFullCopy: repeat of 022's src/URFullCopy.cs (built)
    /// <summary>
    /// Undo record for a batch change, which swaps in a whole serialized document instead of
    /// restoring single rows.
    /// </summary>
    internal class URFullCopy : UndoRedoItem
    {
        string displayText;
        byte[] before;
        byte[] after;
        bool rowCountChanged;

        internal URFullCopy(
            string displayText,
            byte[] before, ByteBuffer after, bool rowCountChanged)
        {
            this.displayText = displayText;
            this.before = before;
            // after is copied to byte[] here because the ByteBuffer passed in may be disposed
            // later, while before is already a byte[] and is kept as given.
            this.after = after.GetRawBufferCopy();
            this.rowCountChanged = rowCountChanged;
        }

        public override string DisplayText
        {
            get
            {
                string s = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MultiRow");
                return s + " " + displayText;
            }
        }

        /// <summary>
        /// This tells the undo machinery that the change replaces the whole document rather than
        /// one row.
        /// </summary>
        public override bool BigChange
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When this is true, the row count before and after the change differs, so any per-row
        /// view arrays must be rebuilt rather than updated in place.
        /// </summary>
        public bool RowCountChanged
        {
            get
            {
                return rowCountChanged;
            }
        }

        public override InfoProvisionType ProvidersToRun
        {
            get
            {
                // After a full reload, only the fast info providers are rerun.
                return InfoProvisionType.OnlyFast;
            }
        }

        /// <summary>
        /// The whole document is reloaded from the stored snapshot. Every row is then flagged,
        /// because it is not known which rows actually changed.
        /// </summary>
        internal override void FullUndo(TranslationDocData data)
        {
            // The buffer we got in the constructor can and will
            // be disposed in DoOperation when the user applies a batch translation.
            // This is why we needed to copy it to byte[].
            data.CompactLoad(new ByteBuffer(before, before.Length));

            foreach (TranslationSegmentStatus tss in data.translationStatusCollection)
            {
                tss.dirty = true;
                tss.ContentDirty = true;
            }

            // The document-level status is recomputed only after every row has been loaded and
            // flagged.
            data.FillDocStatusInfo();
        }

        /// <summary>
        /// This mirrors FullUndo using the after snapshot.
        /// </summary>
        internal override void FullRedo(TranslationDocData data)
        {
            // The buffer we got in the constructor can and will
            // be disposed in DoOperation when the user applies a batch translation.
            // This is why we needed to copy it to byte[].
            data.CompactLoad(new ByteBuffer(after, after.Length));

            foreach (TranslationSegmentStatus tss in data.translationStatusCollection)
            {
                tss.dirty = true;
                tss.ContentDirty = true;
            }

            data.FillDocStatusInfo();
        }
    }
#endif


    /// <summary>
    /// Identifies a row in a merged view by document ID and by the row index within that document.
    /// </summary>
    [Serializable]
    public struct DocIndexTtpe : IEquatable<DocIndexTtpe>
    {
        public short docID;
        public int docIdx;
        public DocIndexTtpe(short newdocid, int newdocidx)
        {
            this.docID = newdocid;
            this.docIdx = newdocidx;
        }

        public bool Equals(DocIndexTtpe other)
        {
            return (other.docID == docID) && (other.docIdx == docIdx);
        }

        public override int GetHashCode()
        {
            return this.docID << 16 + this.docIdx;
        }

        /// <summary>
        /// Orders rows by document first and then by row index. For example, (1,9) sorts before
        /// (2,0).
        /// </summary>
        public class Comparer : IComparer<DocIndexTtpe>
        {
            public int Compare(DocIndexTtpe a, DocIndexTtpe b)
            {
                if (a.docID < b.docID)
                    return -1;
                if (a.docID > b.docID)
                    return 1;

                if (a.docIdx < b.docIdx)
                    return -1;
                if (a.docIdx > b.docIdx)
                    return 1;

                return 0;
            }
        }
    }

    /// <summary>
    /// Describes the source of a merged view: the contributing document names and the row list in
    /// view order.
    /// </summary>
    [Serializable]
    public class ViewSourceInfo
    {
        public List<string> documentNames;
        public List<DocIndexTtpe> rowIndexList;

        public ViewSourceInfo()
        {
            documentNames = new List<string>();
            rowIndexList = new List<DocIndexTtpe>();
        }

        /// <summary>
        /// The lists are new, but their elements are shared. This is harmless because strings are
        /// immutable and DocIndexTtpe is a value type.
        /// </summary>
        public ViewSourceInfo Clone()
        {
            ViewSourceInfo result = new ViewSourceInfo();
            foreach (string docname in this.documentNames)
                result.documentNames.Add(docname);
            foreach (DocIndexTtpe rowix in this.rowIndexList)
                result.rowIndexList.Add(rowix);
            return result;
        }

        /// <summary>
        /// Copies all document names but only the rows from from to from+len-1. An out-of-range
        /// span throws ArgumentOutOfRangeException. For example, from 10 with len 5 copies rows 10
        /// to 14.
        /// </summary>
        public ViewSourceInfo CloneRange(int from, int len)
        {
            ViewSourceInfo result = new ViewSourceInfo();
            foreach (string docname in this.documentNames)
                result.documentNames.Add(docname);
            for (int i = from; i < from + len; i++)
                result.rowIndexList.Add(this.rowIndexList[i]);
            return result;
        }
    }

#if UNDO_REPEATS  // CollectionInvariantException: repeat of 022's src/CollectionInvariantException.cs (built)
    /// <summary>
    /// Thrown when the undo, view and dirty bookkeeping disagree. The message includes a snapshot
    /// of that state for diagnosis.
    /// </summary>
    public class CollectionInvariantException : InvalidOperationException
    {
        private static string assembleMessage(
            string message,
            int rowIX, List<UndoRedoItem> undoList,
            bool isFiltered, bool isSorted,
            bool[] needsUpdateOnView,
            List<int> dirtyRows)
        {
            // A negative rowIX means the problem is not tied to a particular row, so the row
            // prefix is left out.
            string result = rowIX >= 0 ? "[Row " + rowIX + "] " : "";

            result = result + message + "\r\n";
            result += isFiltered ? "Filtered / " : "Not filtered / ";
            result += isSorted ? "sorted\r\n" : "not sorted\r\n";

            result += "NeedsUpdateOnView:";
            bool needsUpdate = false;
            for (int i = 0; i != needsUpdateOnView.Length; i++)
            {
                if (needsUpdateOnView[i])
                {
                    result = result + " " + i;
                    needsUpdate = true;
                }
            }
            if (!needsUpdate)
            {
                result += " none";
            }

            result += "\r\nDirty rows:";
            if (dirtyRows.Count == 0)
            {
                result += " none";
            }
            else
            {
                for (int i = 0; i < dirtyRows.Count; i++)
                {
                    result = result + " " + dirtyRows[i];
                }
            }

            if (undoList.Count == 0)
            {
                result += "\r\nUndo list is empty";
            }
            else
            {
                // Lists at most the five most recent undo entries, newest first.
                for (int i = 0, j = undoList.Count - 1; (j >= 0) && (i < 5); j--, i++)
                {
                    result += "\r\n";
                    result += undoList[j].DisplayText;
                }
            }

            return result;
        }

        public CollectionInvariantException(
            string message,
            int rowIX, List<UndoRedoItem> undoList,
            bool isFiltered, bool isSorted,
            bool[] needsUpdateOnView,
            List<int> dirtyRows)
            : base(assembleMessage(message, rowIX, undoList, isFiltered, isSorted, needsUpdateOnView, dirtyRows))
        {
        }

        /// <summary>
        /// Serialization constructor, so the exception can cross AppDomain or remoting boundaries.
        /// </summary>
        protected CollectionInvariantException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
#endif

#if UNDO_REPEATS  // DocumentFilteringOptions: repeat of 177's src/Document.cs's (built)
    /// <summary>
    /// Filter settings for a document view. A value type, so copies made by assignment do not share
    /// the string fields.
    /// </summary>
    [Serializable]
    public struct DocumentFilteringOptions
    {
        // Fields changed when the user makes a one time filter on a window.
        public string SourceContent;
        public string TargetContent;
        public bool CaseSensitiveContent;
        public RowFilterOptions StatusSettingsEx;
        public GoToNextSettings StatusSettings;

        public DocumentFilteringOptions Clone()
        {
            DocumentFilteringOptions result = new DocumentFilteringOptions(
                this.SourceContent,
                this.TargetContent,
                this.CaseSensitiveContent,
                this.StatusSettingsEx);
            result.StatusSettings = this.StatusSettings;

            return result;
        }

        /// <summary>
        /// Starts with no content or status filter. Note that IsNoFiltering still returns false
        /// here, because StatusSettingsEx is non-null.
        /// </summary>
        public DocumentFilteringOptions(bool CaseSensitive)
        {
            this.CaseSensitiveContent = CaseSensitive;
            this.SourceContent = null;
            this.TargetContent = null;
            this.StatusSettingsEx = new RowFilterOptions();
            this.StatusSettings = new GoToNextSettings();
        }

        public DocumentFilteringOptions(
            string sourceContent, string targetContent, bool caseSensitiveContent, RowFilterOptions statusSettings)
        {
            this.CaseSensitiveContent = caseSensitiveContent;
            this.SourceContent = sourceContent;
            this.TargetContent = targetContent;
            this.StatusSettingsEx = statusSettings;
            this.StatusSettings = new GoToNextSettings();
        }

        /// <summary>
        /// True only when both text filters are null or empty and StatusSettingsEx is null. The
        /// StatusSettings field is not considered.
        /// </summary>
        public bool IsNoFiltering()
        {
            return (((SourceContent == null) || (SourceContent == "")) &&
                ((TargetContent == null) || (TargetContent == "")) &&
                ((object)StatusSettingsEx == null));
        }
    }
#endif
}
