namespace RentaZo.Common
{
    /// <summary>
    /// The lookup results kept with a segment's status (not serialized).
    /// </summary>
    public class LookupCache
    {
        /// <summary>The machine translation kept for the segment (242's CollectionAccessor).</summary>
        public MTCache MTResult;

        public LookupCache Clone()
        {
            return (LookupCache)MemberwiseClone();
        }
    }
}
