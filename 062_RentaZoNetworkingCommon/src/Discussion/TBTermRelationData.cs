using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A term of a termbase a topic is about.</summary>
    [Serializable]
    public class TBTermRelationData : PrimaryRelationData
    {
        public string TermbaseName { get; set; }
        public TBTermExtract Term { get; set; }
    }
}
