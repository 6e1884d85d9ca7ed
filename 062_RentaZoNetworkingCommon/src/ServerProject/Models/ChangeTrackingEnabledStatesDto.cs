/*
 * Change-tracking states sent via protobuf-net; the byte base type limits values to 0 to 255, and
 * 0 to 3 must stay stable on the wire.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    [ProtoContractAttribute()]
    public enum ChangeTrackingEnabledStatesDto : byte
    {

        [ProtoEnumAttribute()]
        Off = 0,

        [ProtoEnumAttribute()]
        On = 1,

        [ProtoEnumAttribute()]
        AlwaysOff = 2,

        [ProtoEnumAttribute()]
        AlwaysOn = 3,
    }
}
