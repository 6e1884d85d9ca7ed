/*
 * Protobuf-net contract for where a comment came from; 0, 1 and 2 are the serialized values and
 * must not be reassigned.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    [ProtoContractAttribute()]
    public enum CommentOriginDto
    {

        [ProtoEnumAttribute()]
        SourceFile = 0,

        [ProtoEnumAttribute()]
        User = 1,

        [ProtoEnumAttribute()]
        Legacy = 2,
    }
}
