using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A termbase a topic is about.</summary>
    [Serializable]
    public class TermbaseRelationData : PrimaryRelationData
    {
        public string TermbaseName { get; set; }
        public string[] Languages { get; set; }
    }
}
