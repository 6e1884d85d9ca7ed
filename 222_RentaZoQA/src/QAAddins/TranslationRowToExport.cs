using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;

namespace RentaZo.QA.QAAddins
{
    /// <summary>
    /// A document row together with its index in the unfiltered, unsorted document.
    /// </summary>
    public class TranslationRowToExport : TranslationRow
    {
        public readonly int OriginalIndex;
        private readonly TranslationRow row;

        public TranslationRowToExport(int originalIndex, TranslationRow row)
        {
            OriginalIndex = originalIndex;
            this.row = row;
        }

        public Segment Source => row.Source;
        public Segment Target => row.Target;
        public RowMeta Meta => row.Meta;
        public RowDecoration Decoration => row.Decoration;
        public Guid RowID => row.RowID;

        public void CompactSave(ByteBuffer buf) => row.CompactSave(buf);
    }
}
