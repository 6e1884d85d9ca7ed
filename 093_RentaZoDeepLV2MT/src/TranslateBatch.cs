using System.Collections.Generic;

namespace RentaZo.DeepLV2MT
{
    /// <summary>Contains a batch (subset) of the segments.</summary>
    internal class TranslateBatch
    {
        #region members

        private readonly int batchCountLimit;
        private readonly int batchLengthLimit;
        private readonly List<TranslateBatchUnit> texts = new List<TranslateBatchUnit>();
        private int sumLength;

        #endregion members

        #region ctor

        /// <summary>
        /// The limits apply per batch: a maximum number of units and a maximum total text length.
        /// </summary>
        public TranslateBatch(int batchCountLimit, int batchLengthLimit)
        {
            this.batchCountLimit = batchCountLimit;
            this.batchLengthLimit = batchLengthLimit;
        }

        #endregion ctor

        public IEnumerable<TranslateBatchUnit> Texts => texts;

        /// <summary>Adds new text to the batch. The text is not added when batch is full.</summary>
        /// <returns>true if text was added</returns>
        public bool TryAdd(TranslateBatchUnit batchUnit)
        {
            // Full by count: no more units can be added, whatever their length.
            if (texts.Count == batchCountLimit)
            {
                return false;
            }
            // The length limit is skipped for an empty batch, so one text longer than the limit
            // still gets its own batch. With limit 100, texts of 60 then 50 go into separate
            // batches.
            if (sumLength + batchUnit.Text.Length > batchLengthLimit && texts.Count != 0)
            {
                return false;
            }
            // sumLength counts only added texts, so a rejected text leaves the total unchanged.
            sumLength += batchUnit.Text.Length;
            texts.Add(batchUnit);
            return true;
        }
    }
}
