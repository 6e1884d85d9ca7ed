using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The topics of a termbase entry and of its terms.</summary>
    [Serializable]
    public class ListTbEntryTopicsResult
    {
        public List<TopicEntry> EntryTopics { get; set; }
        public List<TopicEntry> TermTopics { get; set; }
    }
}
