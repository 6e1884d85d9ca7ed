using System;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    /// <summary>
    /// Written from 242's CollectionAccessor, which runs the row predicates over its rows of the older
    /// in-memory document (TranslationRowData: RentaZo.Common source, target and status), where the built
    /// predicate interfaces (242's TranslationGridTypes.cs) take the current rows. The sort and const-row
    /// predicates get the row as a current row (its texts, context, state and lock); the filter predicate
    /// (022's FilterPredicate) tests the older row itself.
    /// </summary>
    internal static class TranslationRowDataPredicates
    {
        public static int Compare(this ISortPredicate pred, TranslationRowData x, TranslationRowData y)
        {
            return pred.Compare(ToCurrentRow(x), ToCurrentRow(y));
        }

        public static void Visit(this IConstRowPredicate pred, TranslationRowData row)
        {
            pred.Visit(ToCurrentRow(row));
        }

        public static bool Visit(this IFilterPredicate pred, TranslationRowData row)
        {
            FilterPredicate filter = pred as FilterPredicate;
            if (filter == null)
                throw new NotSupportedException("The filter " + pred.GetType().Name + " runs only over the rows of a DocumentAccessor.");
            return filter.VisitOlderRow(row);
        }

        /// <summary>The older row as a current row: plain texts, the source's id and context, state and lock.</summary>
        public static TranslationRow ToCurrentRow(TranslationRowData row)
        {
            RentaZo.Common.Segment src = row.SourceSegment;
            RentaZo.Common.Segment trg = row.TargetSegment;
            RentaZo.CoreStructures.Segment source = SegmentBuilder.CreateFromString(src == null ? string.Empty : src.Text ?? string.Empty);
            RentaZo.CoreStructures.Segment target = SegmentBuilder.CreateFromString(trg == null ? string.Empty : trg.Text ?? string.Empty);
            RowMeta meta = new RowMeta(src == null ? Guid.Empty : src.Id, src == null ? null : src.Context, null, FormattedString.Empty, FormattedString.Empty);
            RowDecorationImpl decoration = new RowDecorationImpl();
            TranslationSegmentStatus status = row.Status;
            if (status != null)
            {
                decoration.TranslationState = currentState(status);
                decoration.Locked = status.Locked;
            }
            return new TranslationRowImpl(source, target, meta, decoration);
        }

        private static ushort currentState(TranslationSegmentStatus status)
        {
            if (status.ProofRead)
                return TranslationStates.Proofread;
            switch (status.TranslationState)
            {
                case TranslationState.ManuallyConfirmed: return TranslationStates.ManuallyConfirmed;
                case TranslationState.Reviewer1Confirmed: return TranslationStates.Reviewer1Confirmed;
                case TranslationState.Proofread: return TranslationStates.Proofread;
                case TranslationState.AssembledFromFragments: return TranslationStates.AssembledFromFragments;
                case TranslationState.MachineTranslated: return TranslationStates.MachineTranslated;
                case TranslationState.Rejected: return TranslationStates.Rejected;
                case TranslationState.PartiallyEdited: return TranslationStates.PartiallyEdited;
                case TranslationState.PreTranslated:
                case TranslationState.SplitByRules:
                case TranslationState.JoinedAndSplitByRules:
                    return status.MachineTranslated ? TranslationStates.MachineTranslated : TranslationStates.PreTranslated;
                default: return TranslationStates.NotStarted;
            }
        }
    }
}
