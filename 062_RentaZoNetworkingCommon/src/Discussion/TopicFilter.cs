using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Which topics to list, and the page.</summary>
    [Serializable]
    public class TopicFilter : TopicFilterNameAndID
    {
        public string Keyword { get; set; }
        public List<Guid> Forums { get; set; }
        public List<Guid> Projects { get; set; }
        public List<Guid> TermBases { get; set; }
        public List<Guid> Documents { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
