/*
 * Stores LegacyITag objects in the list inherited from CollectionBase, through a typed indexer and
 * Add, IndexOf and Insert methods that pass straight to that list. ToArray and Last read the list
 * back, and FromTags builds a new collection from an array.
 */
using System.Collections;
using RentaZo.Migration.Document;
using System;

namespace RentaZo.Migration.Document
{
    /// <summary>
    /// A collection of inline tags.
    /// </summary>
    [Serializable]
    internal class ITagCollection : CollectionBase
    {
        public LegacyITag this[int index]
        {
            get
            {
                return ((LegacyITag)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        public int Add(LegacyITag value)
        {
            return (List.Add(value));
        }
        public int IndexOf(LegacyITag value)
        {
            return (List.IndexOf(value));
        }
        public void Insert(int index, LegacyITag value)
        {
            List.Insert(index, value);
        }
        /// <summary>
        /// Copies the references into a new array, so reordering the array leaves the collection
        /// alone, while the tags themselves stay shared.
        /// </summary>
        public LegacyITag[] ToArray()
        {
            LegacyITag[] ret = new LegacyITag[List.Count];
            List.CopyTo(ret, 0);
            return ret;
        }
        /// <summary>
        /// Both accessors use index Count - 1, so on an empty collection they fail with the list's
        /// out-of-range exception.
        /// </summary>
        public LegacyITag Last
        {
            get
            {
                return this[this.Count - 1];
            }
            set
            {
                this[this.Count - 1] = value;
            }
        }

        /// <summary>
        /// Null entries are dropped, so { a, null, b } gives a at index 0 and b at index 1; a null
        /// array throws when Length is read.
        /// </summary>
        public static ITagCollection FromTags(LegacyITag[] ITags)
        {
            ITagCollection ret = new ITagCollection();
            for (int i = 0; i < ITags.Length; i++)
            {
                if (ITags[i] != null)
                {
                    ret.Add(ITags[i]);
                }

            }
            return ret;
        }
    }
}
