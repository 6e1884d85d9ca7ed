using RentaZo.Common;

namespace RentaZo.Translation
{
    // The older in-memory document's source edit and source revert (242's CollectionAccessor: SetSource and
    // RevertSource over RentaZo.Common segments). Written from the accessor's calls; 242's older URSetSource
    // is the repeat kept out under UNDO_REPEATS. Without a value after the edit the step is a revert: redo
    // puts back the segment's original.
    internal partial class URSetSource
    {
        RentaZo.Common.Segment olderBefore;
        RentaZo.Common.Segment olderAfter;

        internal URSetSource(int rowIX, int origRowIX, RentaZo.Common.Segment before, RentaZo.Common.Segment after)
            : base(rowIX, origRowIX)
        {
            this.olderBefore = before;
            this.olderAfter = after;
        }

        internal URSetSource(int rowIX, int origRowIX, RentaZo.Common.Segment before)
            : this(rowIX, origRowIX, before, null)
        {
        }

        internal override int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            return putOlderSource(this.olderBefore, source, stats, needsUpdateOnView, ref rowsInNeedOfUpdate);
        }

        internal override int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            RentaZo.Common.Segment value = this.olderAfter ?? this.olderBefore.original;
            return putOlderSource(value, source, stats, needsUpdateOnView, ref rowsInNeedOfUpdate);
        }

        private int putOlderSource(RentaZo.Common.Segment value, SegmentCollection source, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            source[OrigRowIX] = value;
            TranslationSegmentStatus status = stats[OrigRowIX];
            status.ContentDirty = true;
            status.dirty = true;
            if (!needsUpdateOnView[RowIX])
            {
                needsUpdateOnView[RowIX] = true;
                rowsInNeedOfUpdate++;
            }
            return RowIX;
        }
    }
}
