using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.Translation
{
    // The older in-memory document's use of the full copy (242's CollectionAccessor): it hands the snapshot
    // after the change as a buffer that it disposes later, and undoes/redoes on its TranslationDocData.
    // Written from 242's accessor (the older URFullCopy of 242's ViewUndoOperation.cs is the repeat kept out).
    internal partial class URFullCopy
    {
        internal URFullCopy(string displayText, byte[] before, ByteBuffer after, bool rowCountChanged)
            : this(displayText, before, after.GetRawBufferCopy(), rowCountChanged)
        {
        }

        internal override void FullUndo(TranslationDocData data)
        {
            reloadOlder(data, this.before);
        }

        internal override void FullRedo(TranslationDocData data)
        {
            reloadOlder(data, this.after);
        }

        // the document is read back from the snapshot; no row is known to be unchanged, so all are marked
        private static void reloadOlder(TranslationDocData data, byte[] snapshot)
        {
            data.CompactLoad(new ByteBuffer(snapshot, snapshot.Length));
            for (int i = 0; i < data.translationStatusCollection.Count; i++)
            {
                TranslationSegmentStatus status = data.translationStatusCollection[i];
                status.ContentDirty = true;
                status.dirty = true;
            }
            data.FillDocStatusInfo();
        }
    }
}
