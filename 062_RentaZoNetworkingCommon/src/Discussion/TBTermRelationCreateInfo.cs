using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about a term.</summary>
    [Serializable]
    public class TBTermRelationCreateInfo : PrimaryRelationCreateInfo
    {
        public TBTermRelationCreateInfo(TBTermReference reference)
        {
            Reference = reference;
        }

        public TBTermReference Reference { get; set; }
    }
}
