/*
 * Wraps one Segment for batch termbase lookup; the reference is fixed at construction.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Termbase.Common
{
    public class TBBatchLookupItem
    {
        public readonly Segment Segment;
        public TBBatchLookupItem(Segment segment)
        {
            Segment = segment;
        }
    }
}
