/*
 * Bidding states as a protobuf-net contract; protobuf writes the number, so the explicit values 0
 * to 4 and 255 must stay fixed once data exists.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    [ProtoContractAttribute()]
    public enum BiddingStatusDto
    {

        [ProtoEnumAttribute()]
        NotStarted = 0,

        [ProtoEnumAttribute()]
        Pending = 1,

        [ProtoEnumAttribute()]
        DocTaken = 2,

        [ProtoEnumAttribute()]
        Failed = 3,

        [ProtoEnumAttribute()]
        TimedOut = 4,

        [ProtoEnumAttribute()]
        NotApplicable = 255,
    }
}
