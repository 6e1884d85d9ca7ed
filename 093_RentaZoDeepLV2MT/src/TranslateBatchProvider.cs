/*
 * Splits texts into consecutive TranslateBatch objects under shared count and length limits. Add
 * always fills the newest batch and starts a new one when TryAdd refuses, so order is kept and
 * earlier batches never change. Batches always holds at least one, possibly empty, batch.
 */
using RentaZo.Addins.Common.DataStructures;
using System.Collections.Generic;

namespace RentaZo.DeepLV2MT
{
    /// <summary>Contains all the batches for translation.</summary>
    internal class TranslateBatchProvider
    {
        #region members

        private readonly int batchCountLimit;
        private readonly int batchLengthLimit;
        private TranslateBatch currentBatch;
        private readonly List<TranslateBatch> batches = new List<TranslateBatch>();

        #endregion members

        #region ctor

        public TranslateBatchProvider(int batchCountLimit, int batchLengthLimit)
        {
            this.batchCountLimit = batchCountLimit;
            this.batchLengthLimit = batchLengthLimit;
            currentBatch = new TranslateBatch(batchCountLimit, batchLengthLimit);
            batches.Add(currentBatch);
        }

        #endregion ctor

        public IEnumerable<TranslateBatch> Batches => batches;

        /// <summary>Adds new text to be translated. A new batch is created when all batches are full.</summary>
        public void Add(string text, int originalIndex, Segment originalSegment)
        {
            // For example, with a length limit of 10, texts of lengths 6 and 6 give two batches,
            // because 6 + 6 exceeds the limit.
            bool added = currentBatch.TryAdd(new TranslateBatchUnit(text, originalSegment, originalIndex));
            if (!added)
            {
                currentBatch = new TranslateBatch(batchCountLimit, batchLengthLimit);
                batches.Add(currentBatch);
                // A fresh batch accepts any first text, even one longer than the length limit,
                // unless the count limit is zero.
                currentBatch.TryAdd(new TranslateBatchUnit(text, originalSegment, originalIndex));
            }
        }
    }
}
