/*
 * Protobuf-net contract choosing how a document import treats the document; ImportAsNew is 0, so
 * an unset field means that choice.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using ProtoBuf;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
    [ProtoContractAttribute()]
    public enum DocumentImportActionDto
    {

        [ProtoEnumAttribute()]
        ImportAsNew = 0,

        [ProtoEnumAttribute()]
        Reimport = 1,

        [ProtoEnumAttribute()]
        Update = 2,
    }
}
