namespace RentaZo.CoreStructures
{
    using System.Collections.Generic;

    /// <summary>
    /// This object should be created/deleted at places where the equality comparer changes (eg. when we start working with another TagDefinition)
    /// </summary>
    public class SegmentHashCache
    {
        /// <summary>
        /// Keys are matched with the dictionary's default equality, not with the comparer held
        /// here, so a cached hash belongs to one comparer only; create a new cache or call Clear
        /// when the comparer changes.
        /// </summary>
        Dictionary<Segment, int> cache;
        IEqualityComparer<Segment> equalityComparer;

        public SegmentHashCache(IEqualityComparer<Segment> equalityComparer)
        {
            this.equalityComparer = equalityComparer;
            cache = new Dictionary<Segment, int>();
        }

        public void Clear()
        {
            this.cache.Clear();
        }

        public int GetSegmentHash(Segment segment)
        {
            int hash;
            if (cache.TryGetValue(segment, out hash))
            {
                return hash;
            }
            // A miss computes the hash once with the comparer and stores it; later calls return
            // the stored value even if the segment has changed since.
            hash = equalityComparer.GetHashCode(segment);
            // Add throws on a duplicate key, which cannot happen here because TryGetValue has just
            // missed.
            cache.Add(segment, hash);
            return hash;
        }
    }
}
