/*
 * Buffers the rows of one batch lookup. Add appends the lookup item and the row index in the same
 * order, so position i of BatchLookupItems and of RowIndices describe the same row, which the hit
 * merging relies on. Ready reports when the configured batch size is reached, and Clear empties
 * the buffer for the next batch.
 */
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Application;
using System.Collections.Generic;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    internal class TrackedChangesAnalysisLookupData
    {
        private List<BatchLookupBestItem> batchLookupItems;
        private int batchSize;
        private Dictionary<int, int> rowIndexArrayIndexMapping;
        private List<int> rowIndices;

        public TrackedChangesAnalysisLookupData()
        {
            this.batchSize = AppConfigData.BatchSize;
            // Max(0, …) keeps a negative configured batch size from causing an invalid capacity.
            this.batchLookupItems = new List<BatchLookupBestItem>(System.Math.Max(0, this.batchSize));
            this.rowIndexArrayIndexMapping = new Dictionary<int, int>(System.Math.Max(0, this.batchSize));
            this.rowIndices = new List<int>(System.Math.Max(0, this.batchSize));
        }

        public BatchLookupBestItem[] BatchLookupItems
        {
            // Returns a new array on each call, so later Add or Clear calls do not change an array
            // already handed out.
            get { return this.batchLookupItems.ToArray(); }
        }

        public int Count
        {
            get { return this.rowIndices.Count; }
        }

        public bool Ready
        {
            // With a batch size of zero or less, Ready is true even when the buffer is empty, so
            // every added row is flushed as a one-row batch.
            get { return this.rowIndices.Count >= this.batchSize; }
        }

        public int[] RowIndices
        {
            get { return this.rowIndices.ToArray(); }
        }

        public void Add(int rowIndex, BatchLookupBestItem batchLookupBestItem)
        {
            this.batchLookupItems.Add(batchLookupBestItem);
            // Dictionary.Add throws if the same row index is added twice to one batch.
            this.rowIndexArrayIndexMapping.Add(rowIndex, this.rowIndices.Count);
            this.rowIndices.Add(rowIndex);
        }

        public void Clear()
        {
            this.batchLookupItems.Clear();
            this.rowIndexArrayIndexMapping.Clear();
            this.rowIndices.Clear();
        }
    }
}
