namespace RentaZo.Common
{
    /// <summary>
    /// The lookup results kept with a segment's status (not serialized).
    /// </summary>
    public class LookupCache
    {
        public LookupCache Clone()
        {
            return (LookupCache)MemberwiseClone();
        }
    }
}
