/*
 * Protobuf-net contract naming the target of a comment; the explicit values 0 to 5 are what gets
 * serialized, so they must keep their meaning.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    [ProtoContractAttribute()]
    public enum CommentAppliesToDto
    {

        [ProtoEnumAttribute()]
        Document = 0,

        [ProtoEnumAttribute()]
        Row = 1,

        [ProtoEnumAttribute()]
        Source = 2,

        [ProtoEnumAttribute()]
        Target = 3,

        [ProtoEnumAttribute()]
        SourceRange = 4,

        [ProtoEnumAttribute()]
        TargetRange = 5,
    }
}
