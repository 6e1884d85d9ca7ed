/*
 * Holds one numbered pair of source and target segments; the constructor only stores the three
 * values, with no checks.
 */
using System;

namespace RentaZo.CoreStructures
{
    [Serializable]
    public class SegmentPairData
    {
        public int ID;

        public Segment Source;

        public Segment Target;

        public SegmentPairData(
            int id,
            Segment source,
            Segment target
            )
        {
            ID = id;
            Source = source;
            Target = target;
        }
    }
}
