using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The terms of a termbase entry as a topic shows them.</summary>
    [Serializable]
    public class TBEntryExtract
    {
        public TBTermExtract[] Terms { get; set; }
    }
}
