/*
 * Protobuf payload for server-delivery details, holding the old and new workflow statuses as raw
 * ushort values in fields 1 and 2.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
    [ProtoContract]
    public class MinorVersionDetailsServerDeliveryDto : MinorVersionDetailsBaseDto
    {
        [ProtoMember(1)]
        public ushort OldWorkflowStatus { get; set; }

        [ProtoMember(2)]
        public ushort NewWorkflowStatus { get; set; }

    }
}
