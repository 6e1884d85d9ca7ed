using System;
using RentaZo.Networking.Common.CMSGateway.Events;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// One logged content-gateway event. RelatedProject is null for events of no project.
    /// </summary>
    [Serializable]
    public class CGEventInfo
    {
        public int Id;
        public DateTime Timestamp;
        public byte Severity;
        public byte EventType;
        public CGEventProjectRelation RelatedProject;
        public CGEventConnectionRelation RelatedConnection;
        public CGEventItemRelation RelatedItem;
        public CGEventDetailsBase Details;
    }
}
