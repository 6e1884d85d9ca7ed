using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about a termbase entry.</summary>
    [Serializable]
    public class TBEntryRelationCreateInfo : PrimaryRelationCreateInfo
    {
        public TBEntryRelationCreateInfo(TBEntryReference reference)
        {
            Reference = reference;
        }

        public TBEntryReference Reference { get; set; }
    }
}
