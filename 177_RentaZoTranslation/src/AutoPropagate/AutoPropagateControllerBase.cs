/*
 * Copies the target of given rows to every other row whose source is equal under the
 * auto-propagation comparer for the source language, and remaps inline tags to the receiving row's
 * own tags. Subclasses supply the document access: row lookup, view-index mapping, writing targets
 * and statuses, the repetition hash table, and the language and role values. ExecuteCore first
 * collects target and source pairs in parallel, reading rows only, and then applies each accepted
 * pair one after another. All writes therefore happen after all reads. The comparer field is set
 * at the start of each run and is read by ShouldPropagate.
 */
using RentaZo.CoreStructures;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.Translation.AutoPropagate
{
    public abstract class AutoPropagateControllerBase
    {
        /// <summary>
        /// Comes from the constructor argument, not from Settings.IsForwardOnly; when true, only
        /// rows after the source row in view order receive its target.
        /// </summary>
        private readonly bool _isForwardOnly;
        private IEqualityComparer<Segment> comparer;
        protected readonly AutoPropagateSettings Settings;
        /// <summary>
        /// Set to true once any row is propagated; nothing in this class resets it.
        /// </summary>
        protected bool ModificationIsMadeToDoc = false;

        protected abstract string SourceLangCode { get; }
        protected abstract string TargetLangCode { get; }
        protected abstract ushort Role { get; }
        protected abstract AutoPropagateHashTable RepetitionTable { get; }

        protected AutoPropagateControllerBase(AutoPropagateSettings settings, bool isForwardOnly)
        {
            _isForwardOnly = isForwardOnly;
            Settings = settings;
        }

        /// <summary>
        /// Maps a row index taken from the repetition table into the current filtered and sorted
        /// view, or returns -1 when the row is not visible there.
        /// </summary>
        protected abstract int GetFilteredSortedIndex(int index);
        protected abstract TranslationRow GetRow(int index);

        protected Segment GetSourceSegment(int index)
        {
            return GetRow(index).Source;
        }

        protected Segment GetTargetSegment(int index)
        {
            return GetRow(index).Target;
        }

        protected abstract void SetTarget(int index, Segment target);

        protected abstract void ChangeRowStatus(int index);
        

        protected abstract bool IsRowOutsideDivision(int index);

        protected void Execute(int[] indexes, int[] skipIndexes)
        {
            // Select is lazy, so each snapshot is taken while Parallel.ForEach enumerates; that
            // still comes before every write.
            ExecuteCore(indexes.Select(index => new AutoPropagatableRowWithIndex(GetAutoPropagatableRow(index), index)),
                skipIndexes);
        }

        protected void Execute(AutoPropagatableRow[] rows, int[] skipIndexes)
        {
            // Rows given directly carry a null index, so the self-skip and forward-only checks in
            // ExecuteOne never exclude a target, because comparing an int with a null int? yields
            // false.
            ExecuteCore(rows.Select(row => new AutoPropagatableRowWithIndex(row, null)), skipIndexes);
        }

        private void ExecuteCore(IEnumerable<AutoPropagatableRowWithIndex> rows, int[] skipIndexes)
        {
            // skipIndexes are view indexes, matched against the values GetFilteredSortedIndex
            // returns.
            var skipIndexSet = new HashSet<int>(skipIndexes);

            comparer = SegmentEqualityComparerFactory.AutoPropagation(SourceLangCode);

            // Keyed by target view index, so each target receives at most one source row. TryAdd
            // keeps whichever source adds it first, and under parallel execution that order is not
            // fixed.
            var rowsToChange = new ConcurrentDictionary<int, AutoPropagatableRow>();
            Parallel.ForEach(rows, row => ExecuteOne(row, rowsToChange, skipIndexSet));
            
            foreach (var row in rowsToChange)
            {
                PropagateSegmentToSegment(row.Value, row.Key);
            }
        }

        private void ExecuteOne(AutoPropagatableRowWithIndex sourceRow, ConcurrentDictionary<int, AutoPropagatableRow> rowsToChange, HashSet<int> skipIndexSet)
        {
            // Rows that share the hash are only candidates; ShouldPropagate confirms real equality
            // with the comparer.
            if (!RepetitionTable.TryGetSegmentIndexesWithSameHash(sourceRow.Row.Source, out IList<int> indices))
            {
                return;
            }

            foreach (int index in indices)
            {
                int idx = GetFilteredSortedIndex(index);
                if (idx == -1)
                    continue; //not found in filtered view
                if (idx == sourceRow.Index)
                    continue; //source row would propagated
                if (_isForwardOnly)
                {
                    // Example: a source at view index 4 skips candidates 2 and 4 but may propagate
                    // to 7.
                    if (idx <= sourceRow.Index)
                        continue; //only propagate forward
                }
                if (skipIndexSet.Contains(idx))
                    continue;

                if (ShouldPropagate(sourceRow.Row, idx))
                {
                    rowsToChange.TryAdd(idx, sourceRow.Row);
                }
            }
        }

        /// <summary>
        /// Cheap status and flag tests run before the segment comparison. Example: with
        /// OverwriteConfirmed false, a target in state 3200 is rejected before locks or equality
        /// are looked at. State 5000 with Role 1000 or 2000 is rejected even when
        /// OverwriteConfirmed is true.
        /// </summary>
        private bool ShouldPropagate(AutoPropagatableRow sourceRow, int target)
        {
            var targetRow = GetRow(target);
            if (!Settings.OverwriteConfirmed
                && (targetRow.Decoration.TranslationState == 3000
                    || targetRow.Decoration.TranslationState == 3200 
                    || targetRow.Decoration.TranslationState == 5000))
                return false;

            if (
                    TranslationRowSegmentCountsHelper.IsLockedForSegmentCounts(targetRow)
                    || targetRow.Decoration.AutoPropagateDisabled
                    || sourceRow.IsAutoPropagateDisabled
                    || IsRowOutsideDivision(target))
            {
                return false;
            }
            if (IsProofreadInHigherRole(targetRow.Decoration.TranslationState))
            {
                return false;
            }
            Segment rowSource = GetSourceSegment(target);
            return comparer.Equals(sourceRow.Source, rowSource);
        }
        private bool IsProofreadInHigherRole(ushort translationState)
        {
            return translationState == 5000 && (Role == 1000 || Role == 2000);
        }

        /// <summary>
        /// The target is written first, so the derived ChangeRowStatus and OnRowPropagated already
        /// see the new target.
        /// </summary>
        protected void PropagateSegmentToSegment(AutoPropagatableRow sourceRow, int target)
        {
            PropagateTarget(sourceRow, target);
            ChangeRowStatus(target);
            OnRowPropagated(target);
            ModificationIsMadeToDoc = true;
        }
        private void PropagateTarget(AutoPropagatableRow sourceRow, int targetRowIdx)
        {
            Segment sourceTarget = sourceRow.Target;
            Segment sourceSource = sourceRow.Source;
            Segment targetSource = GetSourceSegment(targetRowIdx);

            // When only the source row's source carries insertions or deletions, the copied target
            // is first reduced with GetFinalSegmentMarkup.
            if (sourceSource.HasInsertionsOrDeletions && !targetSource.HasInsertionsOrDeletions)
            {
                sourceTarget = sourceTarget.GetFinalSegmentMarkup();
            }

            if (sourceTarget.ITags.Length == 0)
            {
                SetTarget(targetRowIdx, sourceTarget);
                return;
            }

            // tagmap[i] holds the position of target tag i among the source row's final source
            // tags, or -1 when there is none. Example: target tags [A, B] against final source
            // tags [B, A] give [1, 0].
            var tagmap = new int[sourceTarget.ITags.Length];
            for (int tagidx = 0; tagidx < sourceTarget.ITags.Length; ++tagidx)
            {
                tagmap[tagidx] = -1;
                for (int sourcetagidx = 0; sourcetagidx < sourceSource.FinalITags.Length; sourcetagidx++)
                {
                    if (sourceSource.FinalITags[sourcetagidx].Equals(sourceTarget.ITags[tagidx]))
                    {
                        tagmap[tagidx] = sourcetagidx;
                        break;
                    }
                }
            }

            var positions = new List<CharIndex>();
            var availtags = new List<InlineTag>();
            int targetTagIdx = 0;
            // Relies on inline-tag characters appearing in the same order as ITags, so the counter
            // targetTagIdx names the tag at each position. Unmatched tags stay as they are.
            for (CharIndex charidx = CharIndex.Zero; charidx.Value < sourceTarget.Text.Length; charidx++)
            {
                if (sourceTarget[charidx].IsInlineTag)
                {
                    if (tagmap[targetTagIdx] != -1)
                    {
                        positions.Add(charidx);
                        // Uses the receiving row's tag at the same final-tag position; with tagmap
                        // [1, 0], the first tag character becomes targetSource.FinalITags[1].
                        availtags.Add(targetSource.FinalITags[tagmap[targetTagIdx]]);
                    }
                    targetTagIdx++;
                }
            }

            if (positions.Count > 0)
            {
                sourceTarget = SegmentBuilder.ReplaceInlineTags(sourceTarget, positions, availtags);
            }
            SetTarget(targetRowIdx, sourceTarget);
        }

        /// <summary>
        /// Hook for derived classes, called once per propagated row after its status change; the
        /// base class does nothing here.
        /// </summary>
        protected virtual void OnRowPropagated(int index)
        { }

        private AutoPropagatableRow GetAutoPropagatableRow(int index)
        {
            var row = GetRow(index);

            return new AutoPropagatableRow
            {
                Source = row.Source,
                Target = row.Target,
                IsAutoPropagateDisabled = row.Decoration.AutoPropagateDisabled
            };
        }
        
        /// <summary>
        /// Pairs a row snapshot with its view index, or with null when the caller passed rows
        /// without positions.
        /// </summary>
        private class AutoPropagatableRowWithIndex
        {
            public readonly AutoPropagatableRow Row;
            public readonly int? Index;

            public AutoPropagatableRowWithIndex(AutoPropagatableRow row, int? index)
            {
                Row = row;
                Index = index;
            }
        }
    }
}
