/*
 * Collects up to a fixed number of items, each optionally paired with an int index, filling slots
 * in order. Add throws once the batch is full. Clear only resets the count, so slots are reused
 * for the next batch.
 */
using System;

namespace RentaZo.Common
{
    public class ObjectBatchContainer<T>
    {
        readonly int batchSize;
        int itemCount;
        T[] objects;
        int[] objectIndices;

        public ObjectBatchContainer(int size)
        {
            batchSize = size;
            objects = new T[size];
            objectIndices = new int[size];
        }

        public void Add(T item, int index)
        {
            if (itemCount >= batchSize)
                throw new InvalidOperationException("Adding a new item to a full ObjectBatchContainer");

            objects[itemCount] = item;
            objectIndices[itemCount] = index;
            itemCount++;
        }

        /// <summary>
        /// This overload leaves the index slot unchanged, so it may still hold a value from an
        /// earlier batch.
        /// </summary>
        public void Add(T item)
        {
            if (itemCount >= batchSize)
                throw new InvalidOperationException("Adding a new item to a full ObjectBatchContainer");

            objects[itemCount] = item;
            itemCount++;
        }

        /// <summary>
        /// The old references stay in the arrays until new Adds overwrite them.
        /// </summary>
        public void Clear()
        {
            itemCount = 0;
        }

        public T[] Objects
        {
            get
            {
                // A full batch returns the backing array itself, which later Adds after Clear
                // overwrite. Otherwise the result is a trimmed copy: for size 4 holding 3 items,
                // it is a 3-element copy.
                if (itemCount == batchSize)
                    return objects;

                T[] result = new T[itemCount];
                Array.Copy(objects, result, itemCount);
                return result;
            }
        }

        /// <summary>
        /// Always the whole backing array of length batchSize; only the first Count entries belong
        /// to the current batch.
        /// </summary>
        public int[] Indices
        {
            get { return objectIndices; }
        }

        public int Count
        {
            get { return itemCount; }
        }

        public bool IsFull()
        {
            // True once itemCount reaches batchSize, e.g. at 10 items for size 10. Add succeeds
            // until then.
            return itemCount >= batchSize;
        }
    }
}
