using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A termbase entry a topic is about.</summary>
    [Serializable]
    public class TBEntryRelationData : PrimaryRelationData
    {
        public string TermbaseName { get; set; }
        public TBEntryExtract Entry { get; set; }
    }
}
