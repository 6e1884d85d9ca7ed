using RentaZo.Common;

namespace RentaZo.Translation
{
    // The undo of the older in-memory document (242's CollectionAccessor over TranslationDocData's three collections):
    // the items of that model (242's URSetTarget, URSetStatus, URSetTraslationStateValueType/Complex) override these,
    // an item of the current model does nothing there (written from 242's items and accessor; no part holds them on
    // this base).
    internal abstract partial class UndoRedoItem
    {
        internal virtual int Undo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            return -1;
        }

        internal virtual int Redo(SegmentCollection source, SegmentCollection target, TranslationStatusCollection stats, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            return -1;
        }

        // the whole-document undo of the older model (242's CollectionAccessor hands its TranslationDocData)
        internal virtual void FullUndo(TranslationDocData data)
        {
        }

        internal virtual void FullRedo(TranslationDocData data)
        {
        }
    }
}
