using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>One page of topics and the count the filter matched.</summary>
    [Serializable]
    public class TopicsResult
    {
        public List<TopicEntry> Topics { get; set; }
        public int Total { get; set; }
    }
}
