using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Which topics to list, and the page.</summary>
    [Serializable]
    public class TopicFilter : TopicFilterNameAndID
    {
        // Registered with the protobuf model under these names (167).
        public Guid AssignedToUserSID { get; set; }
        public Guid CreatedByUserSID { get; set; }
        public bool PriorityForStarred { get; set; }
        public bool ShowOnlyStarredByMe { get; set; }
        public TopicStatus[] StatusHide { get; set; }
        public TopicStatus[] StatusShow { get; set; }
        public string SortColumn { get; set; }
        public int SortDirection { get; set; }

        public string Keyword { get; set; }
        public List<Guid> Forums { get; set; }
        public List<Guid> Projects { get; set; }
        public List<Guid> TermBases { get; set; }
        public List<Guid> Documents { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
