using System;
using System.Collections.Generic;

namespace RentaZo.MTInterfaces
{
    /// <summary>
    /// Request metadata handed to sessions that implement ISessionWithMetadata (filled by the host
    /// from its own request metadata).
    /// </summary>
    public class MTRequestMetadata
    {
        public string PorjectID { get; set; }
        public string Client { get; set; }
        public string Domain { get; set; }
        public string Subject { get; set; }
        public Guid DocumentID { get; set; }
        public Guid ProjectGuid { get; set; }
        public List<SegmentMetadata> SegmentLevelMetadata { get; set; }
    }
}
