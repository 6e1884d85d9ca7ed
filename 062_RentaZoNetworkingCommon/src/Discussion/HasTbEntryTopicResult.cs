using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What HasTbEntryTopic returns.</summary>
    [Serializable]
    public class HasTbEntryTopicResult
    {
        // Registered with the protobuf model under these names (167).
        public bool EntryHasTopic { get; set; }
        public List<string> TermsWithTopic { get; set; }

    }
}
