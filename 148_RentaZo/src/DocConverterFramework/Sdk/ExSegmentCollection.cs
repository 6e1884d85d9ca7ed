/*
 * Keeps ExSegment objects in a typed list built on CollectionBase, with a bounds-checked indexer
 * and a Clone that builds a new collection from each segment's own Clone.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This collection class was inherited from legacy code and is for internal use of the Doc Converter modules
    /// </summary>
    public class ExSegmentCollection : System.Collections.CollectionBase
    {
        public ExSegment this[int index]
        {
            get
            {
                // An empty collection returns null for any index, even a negative or too large
                // one, instead of throwing; a non-empty one throws IndexOutOfRangeException
                // outside 0..Count-1.
                if (List.Count == 0)
                    return null;
                else if (index < 0)
                    throw new System.IndexOutOfRangeException("Negative index values are not allowed in segment collections");
                else if (index >= List.Count)
                    throw new System.IndexOutOfRangeException("Overindexing segment collections is not allowed ");

                return (ExSegment)List[index];
            }
            set { List[index] = value; }
        }
        public void Add(ExSegment segment) { List.Add(segment); }
        public void Insert(int index, ExSegment segment) { List.Insert(index, segment); }
        public int IndexOf(ExSegment s) { return List.IndexOf(s); }

        public ExSegmentCollection Clone()
        {
            ExSegmentCollection result = new ExSegmentCollection();
            // The order is kept, and each entry is the result of that segment's own Clone.
            foreach (ExSegment s in List)
                result.Add(s.Clone());

            return result;
        }
    }
}
