using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The row topics added and deleted since the client last asked, with the server time of the answer.</summary>
    [Serializable]
    public class DocumentDiscussionChanges
    {
        public List<Guid> NewRowTopics { get; set; }
        public List<Guid> DeletedRowTopics { get; set; }
        public DateTime CurrentServerTimeUtc { get; set; }
    }
}
