namespace RentaZo.Common
{
    /// <summary>
    /// Written from its callers (242's CollectionAccessor Get/SetMTResult through LookupCache.MTResult;
    /// 183's older MTManager CheckCache): in no part. The machine translation kept for a segment: the
    /// source text it was made for, the plug-in that made it and the translation.
    /// </summary>
    public class MTCache
    {
        public string Source;
        public string PluginID;
        public Segment Target;
    }
}
