/*
 * Protobuf-net contract for the filter configuration kind; Default is 0, which is also what an
 * unset field of this type holds.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    [ProtoContractAttribute()]
    public enum FilterConfigTypeDto
    {

        [ProtoEnumAttribute()]
        Default = 0,

        [ProtoEnumAttribute()]
        Custom = 1,

        [ProtoEnumAttribute()]
        Stored = 2,
    }
}
