/*
 * Protobuf-net contract for a user's bidding decision; the numbers 0 to 2 and 255 go on the wire
 * and must not be renumbered.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    [ProtoContractAttribute()]
    public enum BiddingUserStatusDto
    {

        [ProtoEnumAttribute()]
        NotDecided = 0,

        [ProtoEnumAttribute()]
        Rejected = 1,

        [ProtoEnumAttribute()]
        Accepted = 2,

        [ProtoEnumAttribute()]
        NotApplicable = 255,
    }
}
